/*
 * Flattens Bézier paths into polylines and builds offset outlines from them, returning the offsets
 * in Bézier point layout. CreateOffsetLine drives the pipeline. ConvBezierPaths2BrokenLinePaths
 * flattens each path through ConvBezierPath2BrokenLinePath, which approximates every cubic segment
 * and then calls RemoveDuplicatePoints. Next, the paths are offset either as one closed region or
 * one open path at a time. Finally, each offset vertex is re-emitted as a straight Bézier segment.
 * The functions return 1 for success and 0 for failure, and CreateOffsetLine deletes the
 * intermediate point arrays it creates.
 */
using ScanCanvas.Structures;
using static ScanCanvas.Figure.UnionDivide.geoPointArray;

namespace ScanCanvas.Figure.UnionDivide
{
    public static class ArrangeRhinestone
    {
        /// <summary>
        /// Passed by CreateOffsetLine as the flattening tolerance dMaxDistance.
        /// </summary>
        public const int MAX_BLINE_BEZIER_DISTANCE = 5;

        /// <summary>
        /// Compares each axis separately with a strict less-than. With epsilon 10, (0,0) and
        /// (9.9,0) are equal, but (0,0) and (10,0) are not.
        /// </summary>
        internal static int IsPointEqual(geoFPoint pP1, geoFPoint pP2, float epsilon)
        {
            if (System.Math.Abs(pP2.fX - pP1.fX) < epsilon && System.Math.Abs(pP2.fY - pP1.fY) < epsilon)
            {
                return 1;
            }
            return 0;
        }


        /// <summary>
        /// Compacts the array in place, keeping a point only when it differs by at least 10 on some
        /// axis from the last kept point, then updates pnPnt. For x = 0, 5, 20, 21 on one line, 5
        /// and 21 are dropped, leaving 2 points. On a closed path, a last point within 1 of the
        /// first is then dropped.
        /// </summary>
        internal static void RemoveDuplicatePoints(geoFPoint[] pPnt, ref int pnPnt, int bClosed)
        {
            // Zero or one point leaves nothing to compare.
            if (pnPnt <= 1)
            {
                return;
            }
            int i, j;
            for (i = 1, j = 1; j < pnPnt; j++)
            {
                if (IsPointEqual(pPnt[i - 1], pPnt[j], 10) == 0)
                {
                    if (i != j)
                    {
                        pPnt[i].fX = pPnt[j].fX;
                        pPnt[i].fY = pPnt[j].fY;
                    }
                    i++;
                }
            }
            pnPnt = i;

            if (bClosed != 0 && IsPointEqual(pPnt[0], pPnt[pnPnt - 1], 1) != 0)
            {
                pnPnt--;
            }
        }

        /// <summary>
        /// Points are read in triples of anchor, first control point and second control point, and
        /// the next triple's anchor ends each segment. On a closed path the final segment wraps to
        /// pPnt[0]. The result is 0 only when an allocation fails. With fewer than 3 points, the
        /// result is an empty array with bClosed set and success returned.
        /// </summary>
        public static int ConvBezierPath2BrokenLinePath(geoFPoint[] pPnt, int nPnt, int bClosed, double dMaxDistance, ref geoFPointArray Points)
        {
            geoFPoint fP, fPC1, fPC2, fPNext;

            if (geoFPointArray_Initialize(ref Points, 100) == 0)
            {
                return 0;
            }
            Points.bClosed = bClosed;
            if (nPnt < 3)
            {
                return 1;
            }
            for(var i = 0; i + 2 < nPnt; i += 3)
            {
                fP = pPnt[i];
                fPC1 = pPnt[i + 1];
                fPC2 = pPnt[i + 2];

                if (bClosed != 0 && i + 3 == nPnt)
                {
                    fPNext = pPnt[0];
                }
                else
                {
                    fPNext = pPnt[i + 3];
                }
                // When both control points coincide with their anchors, the segment is straight,
                // so only its start point is added. Its end arrives with the next segment or the
                // final append.
                if (geoCore.geoIsPointEqual(fP, fPC1) != 0 && geoCore.geoIsPointEqual(fPC2, fPNext) != 0)
                {
                    if (geoFPointArray_Add(ref Points, fP) == 0)
                    {
                        return 0;
                    }
                    continue;
                }
                var nLSegs = 0;
                // The remaining capacity is passed so the approximation can report failure when
                // its points would not fit.
                var nFPointMaxLeft = Points.nAlloc - Points.nFPoint;
                if (geoCore.geoBezier2ApproxLSegs(fP, fPC1, fPC2, fPNext, dMaxDistance, ref Points.pFPoint, Points.nFPoint, ref nLSegs, nFPointMaxLeft) != 0)
                {
                    // On success, the points the approximation reports are counted into the array.
                    Points.nFPoint += nLSegs;
                    continue;
                }
                // On failure, capacity grows by 100. The decrement below cancels the loop's +3, so
                // the same segment is retried until it fits or reallocation fails.
                if (geoFPointArray_Realloc(ref Points, Points.nAlloc + 100) == 0)
                {
                    return 0;
                }
                i -= 3;
            }
            // An open path appends its last anchor explicitly, while a closed one wraps to its
            // start.
            if (bClosed == 0)
            {
                fP = pPnt[nPnt - 1];
                if (geoFPointArray_Add(ref Points, fP) == 0)
                {
                    return 0;
                }
            }
            RemoveDuplicatePoints(Points.pFPoint, ref Points.nFPoint, bClosed);
            // A too-short path still returns success; ConvBezierPaths2BrokenLinePaths filters it
            // out.
            if (bClosed != 0)
            {
                if (Points.nFPoint < 3)
                {
                    return 1;
                }
            }
            else
            {
                if (Points.nFPoint < 2)
                {
                    return 1;
                }
            }
            return 1;
        }

        /// <summary>
        /// Appends every usable flattened path to pBrokenLinePaths. It stops with 0 at the first
        /// conversion failure, leaving paths already added for the caller to delete.
        /// </summary>
        internal static int ConvBezierPaths2BrokenLinePaths(geoFPointArrayArray pBezierPaths, double dMaxDistance, ref geoFPointArrayArray pBrokenLinePaths)
        {
            for (var i = 0; i < pBezierPaths.nFPointArray; i++)
            {
                geoFPointArray Points = geoFPointArray_New(0);
                if (ConvBezierPath2BrokenLinePath(pBezierPaths.pFPointArray[i].pFPoint, pBezierPaths.pFPointArray[i].nFPoint, pBezierPaths.pFPointArray[i].bClosed, dMaxDistance, ref Points) == 0)
                {
                    geoFPointArray_Delete(ref Points);
                    return 0;
                }

                // 閉じたパスは頂点3個未満、それ以外は頂点2個未満なら無視
                if ((pBezierPaths.pFPointArray[i].bClosed != 0 && Points.nFPoint < 3) ||
                    (pBezierPaths.pFPointArray[i].bClosed == 0 && Points.nFPoint < 2))
                {
                    geoFPointArray_Delete(ref Points);
                    continue;
                }
                // The array now holds Points; CreateOffsetLine deletes it during cleanup.
                geoFPointArrayArray_Add(ref pBrokenLinePaths, Points);
            }
            return 1;
        }
        /// <summary>
        /// Offsets every path nOffsetCount times by the same dOffsetSpace. A Miter iJointStyle
        /// selects a miter junction, and any other value selects a round one. Returns 0 when
        /// flattening fails or no path survives; otherwise it returns the offset routine's result.
        /// </summary>
        public static int CreateOffsetLine(geoFPointArrayArray pBezierPaths, int bLargestOLineOnly, double dOffsetSpace, int nOffsetCount, int bOutward, int iJointStyle, ref geoFPointArrayArray pOffsetPaths)
        {
            int iReturn = 1, bClosed = 1;
            geoFPointArrayArray pBrokenLinePaths = new geoFPointArrayArray();
            geoFPointArrayArray pOffsetLinePaths = new geoFPointArrayArray();
            // nOffsetCount must not be negative, or allocating this array throws.
            double[] pdOffsetSpace = new double[nOffsetCount];

            for (var i = 0; i < nOffsetCount; i++)
            {
                pdOffsetSpace[i] = dOffsetSpace;
            }
            geoFPointArrayArray_Initialize(ref pBrokenLinePaths, 0);
            geoFPointArrayArray_Initialize(ref pOffsetLinePaths, 0);
            
            // ベジエパスを折れ線近似の折れ線パスへ変換
            if(ConvBezierPaths2BrokenLinePaths(pBezierPaths, MAX_BLINE_BEZIER_DISTANCE, ref pBrokenLinePaths) == 0)
            {
                iReturn = 0;
            }
            // 折れ線パスが取得できていなければ帰る
            else if(pBrokenLinePaths.nFPointArray == 0)
            {
                iReturn = 0;
            }
            else
            {
                // パスが閉じているかチェック
                for (var i = 0; i < pBrokenLinePaths.nFPointArray; i++)
                {
                    // A single open path makes the whole set be treated as open.
                    if (pBrokenLinePaths.pFPointArray[i].bClosed != (int)geoClosed.Closed)
                    {
                        bClosed = 0;
                    }
                }
                if (bClosed != 0)
                {
                    // Closed paths are offset together as one region into pOffsetLinePaths.
                    iReturn = geoOffsetLine.geoMakeOffsetLineForRegion(pBrokenLinePaths, bLargestOLineOnly, pdOffsetSpace, 0,
                                                                        nOffsetCount, bOutward, (iJointStyle == (int)geoJointStyle.Miter) ? (int)geoORHElem.MiterJunction :(int)geoORHElem.RoundJunction,
                                                                        ref pOffsetLinePaths);
                }
                else
                {
                    // Open paths are offset one at a time into the same output, stopping at the
                    // first result that is not a success.
                    for (var i = 0; i < pBrokenLinePaths.nFPointArray; i++)
                    {
                        iReturn = geoOffsetLine.geoMakeOffsetLineForOpenOutline(pBrokenLinePaths.pFPointArray[i],
                                                                                bLargestOLineOnly, pdOffsetSpace, 0, nOffsetCount, (iJointStyle == (int)geoJointStyle.Miter) ? (int)geoORHElem.MiterJunction : (int)geoORHElem.RoundJunction,
                                                                                ref pOffsetLinePaths);
                        if (iReturn != (int)geoReturn.Sucess)
                        {
                            break;
                        }
                    }
                }

                if (iReturn == (int)geoReturn.Sucess)
                {
                    // 折れ線の各頂点を制御点と重ねてベジエパスの形式で返す
                    pOffsetPaths.pFPointArray = new geoFPointArray[pOffsetLinePaths.nFPointArray];
                    pOffsetPaths.nFPointArray = pOffsetLinePaths.nFPointArray;
                    pOffsetPaths.nAlloc = pOffsetPaths.nFPointArray;
                    for (var i = 0; i < pOffsetLinePaths.nFPointArray; i++)
                    {
                        var source = pOffsetLinePaths.pFPointArray[i];
                        var path = new geoFPointArray();
                        pOffsetPaths.pFPointArray[i] = path;
                        // Each vertex becomes an anchor, a coincident first control point and a
                        // second control point placed on the next vertex. Vertices A, B, C give
                        // A,A,B, B,B,C, C,C,A, which matches the straight-segment test in
                        // ConvBezierPath2BrokenLinePath. The last vertex wraps to the first even
                        // on an open path.
                        path.nFPoint = 3 * source.nFPoint;
                        path.nAlloc = path.nFPoint;
                        path.pFPoint = new geoFPoint[path.nFPoint];
                        path.bClosed = source.bClosed;
                        for (var k = 0; k < source.nFPoint; k++)
                        {
                            path.pFPoint[3 * k] = source.pFPoint[k];
                            path.pFPoint[3 * k + 1] = source.pFPoint[k];
                            path.pFPoint[3 * k + 2] = (k == source.nFPoint - 1) ? source.pFPoint[0] : source.pFPoint[k + 1];
                        }
                    }
                }
            }

            // Cleanup runs whether the steps above succeeded or failed.
            for (var i = 0; i < pBrokenLinePaths.nFPointArray; i++)
            {
                geoFPointArray_Delete(ref pBrokenLinePaths.pFPointArray[i]);
            }
            geoFPointArrayArray_Finalize(ref pBrokenLinePaths);

            for (var i = 0; i < pOffsetLinePaths.nFPointArray; i++)
            {
                geoFPointArray_Delete(ref pOffsetLinePaths.pFPointArray[i]);
            }
            geoFPointArrayArray_Finalize(ref pOffsetLinePaths);

            return iReturn;
        }

    }
}
