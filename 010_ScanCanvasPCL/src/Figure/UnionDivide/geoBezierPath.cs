/*
 * Flattens cubic Bezier paths into polylines, and reverses or prunes such paths. A path is stored
 * as an anchor plus two control points per segment. The conversion flattens each segment through
 * geoCore into a growable geoFPointArray, then thins out near-duplicate points. BezierEdgeType
 * splits a curve into chords that LSegEdgeType classifies against a point, and it merges the
 * halves by parity for an even-odd crossing count. geoMatrix is a list of doubles that grows by
 * padding with zeros.
 */
using System;
using ScanCanvas.Figure.UnionDivide;

namespace ScanCanvas.Figure.UnionDivide
{
    public static class geoBezierPath
    {
        private const int EDGE_CROSSING = 0;
        private const int EDGE_ON_BORDER = 1;
        private const int EDGE_NO_CROSSING = 2;

        /// <summary>
        /// Returns 0 when an allocation or add fails, else 1. In a closed path the last segment
        /// ends at point 0, so 6 points give segments 0-3 and 3-5 then 0. An open path of 7 points
        /// gives segments 0-3 and 3-6, and point 6 is added after the loop.
        /// </summary>
        public static int geoBezierPathConv2BrokenLinePath(geoFPoint[] pPnt, int nPnt, int bClosed, double dMaxLineDistance, double dMinPointDistance, ref geoPointArray.geoFPointArray Points)
        {
            int i;
            int nRet = 1;
            if (geoPointArray.geoFPointArray_Initialize(ref Points, nPnt * 3 / 2) == 0)
            {
                nRet = 0;
                return nRet;
            }

            Points.bClosed = bClosed;
            if (nPnt < 3)
                return nRet;

            geoFPoint P0, P1, P2, P3;
            for (i = 0; i + 2 < nPnt; i += 3)
            {
                P0 = pPnt[i];
                P1 = pPnt[i + 1];
                P2 = pPnt[i + 2];

                if (bClosed != 0 && (i + 3) == nPnt)
                    P3 = pPnt[0];
                else
                    P3 = pPnt[i + 3];

                // When both control points sit on their anchors the segment is straight, so only
                // its start is added; its end comes in as the next segment's start.
                if (geoCore.geoIsPointEqual(P0, P1) != 0 && geoCore.geoIsPointEqual(P2, P3) != 0)
                {
                    if (geoPointArray.geoFPointArray_Add(ref Points, P0) == 0)
                    {
                        nRet = 0;
                        return nRet;
                    }
                    continue;
                }

                int nApprox = 0;
                int nMaxAdd = Points.nAlloc - Points.nFPoint;
                if (geoCore.geoBezier2ApproxLSegs(P0, P1, P2, P3, dMaxLineDistance, ref Points.pFPoint, Points.nFPoint, ref nApprox, nMaxAdd) != 0)
                    Points.nFPoint += nApprox;
                else
                {
                    // The buffer is out of room, so capacity grows by half again and the same
                    // segment is tried again.
                    if (geoPointArray.geoFPointArray_Realloc(ref Points, Points.nAlloc * 3 / 2) == 0)
                    {
                        nRet = 0;
                        return nRet;
                    }
                    i -= 3;              /* Retry this segment after realloc */
                    continue;
                }
            }
            // No segment adds the last anchor of an open path; a closed path ends back at point 0
            // instead.
            if (bClosed == 0)
            {
                P0 = pPnt[nPnt - 1];
                if (geoPointArray.geoFPointArray_Add(ref Points, P0) == 0)
                {
                    nRet = 0;
                    return nRet;
                }
            }
            RemoveDuplicatePoints(ref Points.pFPoint, ref Points.nFPoint, bClosed, dMinPointDistance);
            return nRet;
        }

        /// <summary>
        /// A count divisible by 3 is the closed layout, where point 0 must stay first:
        /// [A0,c1,c2,A3,c4,c5] becomes [A0,c5,c4,A3,c2,c1]. Other counts are reversed whole.
        /// </summary>
        public static void geoBezierPathReverse(ref geoFPoint[] pPnt, int nPnt)
        {
            if (nPnt % 3 == 0)
                geoCore.geoReversePoints(ref pPnt, 1, nPnt - 1);
            else
                geoCore.geoReversePoints(ref pPnt, nPnt);
        }

        /// <summary>
        /// Drops a segment only when both its control points and its end lie within
        /// dMinPointDistance of its start, and shifts the kept triples forward. The end of the last
        /// segment wraps to point 0. The new count is a multiple of 3.
        /// </summary>
        public static void geoBezierPathRemoveDuplicatePoints(ref geoFPoint[] pPnt, ref int nPnt, double dMinPointDistance)
        {
            if (nPnt <= 2)
                return;

            int i, j;
            geoFPoint P0, P1, P2, P3;
            for (i = j = 0; i + 3 <= nPnt; i += 3)
            {
                P0 = pPnt[i];
                P1 = pPnt[i + 1];
                P2 = pPnt[i + 2];
                P3 = pPnt[(i + 3) % nPnt];
                if (IsPointEqual(P0, P1, dMinPointDistance) == 0 ||
                    IsPointEqual(P2, P3, dMinPointDistance) == 0 ||
                    IsPointEqual(P0, P3, dMinPointDistance) == 0)
                {
                    if (i != j)
                    {
                        pPnt[j] = P0; pPnt[j + 1] = P1; pPnt[j + 2] = P2;
                    }
                    j += 3;
                }
            }

            nPnt = j;
        }
        
        /*
      * Internal Routines
      *
      */
        internal static int IsPointEqual(geoFPoint pP1, geoFPoint pP2, double epsilon)
        {
            // Each coordinate is checked on its own with a strict less-than, so the tolerance is a
            // square box and an epsilon of 0 matches nothing.
            if (Math.Abs(pP2.fX - pP1.fX) < epsilon && Math.Abs(pP2.fY - pP1.fY) < epsilon)
                return 1;
            else
                return 0;
        }

        internal static void RemoveDuplicatePoints(ref geoFPoint[] pPnt, ref int pnPnt, int bClosed, double fMinPointDistance)
        {
            RemoveDuplicatePoints(ref pPnt, 0, ref pnPnt, bClosed, fMinPointDistance);
        }

        /// <summary>
        /// Compares each point with the last kept point, not with its original neighbour. For x =
        /// 0, 0.3, 0.6, 1.2 with a tolerance of 0.5, it keeps 0, 0.6 and 1.2. The first point
        /// always stays, and a closed path also loses a last point that matches the first.
        /// </summary>
        internal static void RemoveDuplicatePoints(ref geoFPoint[] pPnt, int pPntIndex, ref int pnPnt, int bClosed, double fMinPointDistance)
        {
            if (pnPnt <= 1)
                return;

            int j = 1;
            for (int i = 1; i < pnPnt; ++i)
            {
                if (IsPointEqual(pPnt[pPntIndex + j - 1], pPnt[pPntIndex + i], fMinPointDistance) == 0)
                {
                    if (j != i)
                    {
                        pPnt[pPntIndex + j].fX = pPnt[pPntIndex + i].fX;
                        pPnt[pPntIndex + j].fY = pPnt[pPntIndex + i].fY;
                    }
                    j++;
                }
            }
            pnPnt = j;

            if (bClosed != 0)
            {
                if (IsPointEqual(pPnt[pPntIndex], pPnt[pPntIndex + pnPnt - 1], fMinPointDistance) != 0)
                    --pnPnt;
            }
        }

        /// <summary>
        /// An edge counts as crossed only when P's y lies in the half-open range from its lower end
        /// to its upper end. This way a vertex shared by two edges counts once, and horizontal
        /// edges never count. Points on the segment give EDGE_ON_BORDER.
        /// </summary>
        internal static int LSegEdgeType(geoFPoint pQ1, geoFPoint pQ2, geoFPoint pP)
        {
            switch (geoCore.geoClassifyPointPosForLSeg(pQ1, pQ2, pP))
            {
                case geoLSegType.LSEG_LEFT:
                    if (pQ1.fY < pP.fY && pP.fY <= pQ2.fY)
                        return EDGE_CROSSING;
                    return EDGE_NO_CROSSING;
                case geoLSegType.LSEG_RIGHT:
                    if (pQ2.fY < pP.fY && pP.fY <= pQ1.fY)
                        return EDGE_CROSSING;
                    return EDGE_NO_CROSSING;
                case geoLSegType.LSEG_BETWEEN:
                case geoLSegType.LSEG_ORIGIN:
                case geoLSegType.LSEG_DESTINATION:
                    return EDGE_ON_BORDER;
                default:
                    return EDGE_NO_CROSSING;
            }
        }

        internal static int BezierEdgeType(
            geoFPoint pBP0,
            geoFPoint pBP1,
            geoFPoint pBP2,
            geoFPoint pBP3,
            geoFPoint pP,
            double dMaxDistance
            )
        {
            double d1, d2, d0;
            geoFPoint A = new geoFPoint(), B = new geoFPoint(), C = new geoFPoint(), D = new geoFPoint(), E = new geoFPoint();

            if (dMaxDistance <= 0.0)
                dMaxDistance = 0.5;

            d0 = geoCore.hypot(pBP3.fX - pBP0.fX, pBP3.fY - pBP0.fY);
            if (d0 > 0.01)
            {
                // The cross product divided by the chord length is a control point's distance from
                // the chord line. With P0 (0,0), P3 (10,0) and P1 (3,2) this gives 20 / 10 = 2,
                // which is above the default 0.5, so the curve is split.
                d1 = Math.Abs((pBP3.fX - pBP0.fX) * (pBP1.fY - pBP0.fY) - (pBP3.fY - pBP0.fY) * (pBP1.fX - pBP0.fX)) / d0;
                d2 = Math.Abs((pBP3.fX - pBP0.fX) * (pBP2.fY - pBP0.fY) - (pBP3.fY - pBP0.fY) * (pBP2.fX - pBP0.fX)) / d0;
            }
            else
            {
                // A chord of 0.01 or less gives no usable line, so each control point is measured
                // from its own anchor instead.
                d1 = geoCore.hypot(pBP1.fX - pBP0.fX, pBP1.fY - pBP0.fY);
                d2 = geoCore.hypot(pBP2.fX - pBP3.fX, pBP2.fY - pBP3.fY);
            }

            if (d1 < dMaxDistance && d2 < dMaxDistance)
                return LSegEdgeType(pBP0, pBP3, pP);

            geoCore.geoDivideBezier(pBP0, pBP1, pBP2, pBP3, 0.5, ref A, ref B, ref C, ref D, ref E);

            int result1 = BezierEdgeType(pBP0, A, B, C, pP, dMaxDistance);
            if (result1 == EDGE_ON_BORDER)
                return EDGE_ON_BORDER;

            int result2 = BezierEdgeType(C, D, E, pBP3, pP, dMaxDistance);
            if (result2 == EDGE_ON_BORDER)
                return EDGE_ON_BORDER;
            // Halves combine by parity: exactly one crossing half makes a crossing, and two
            // crossing halves cancel like two crossings of the same ray.
            if (result1 == EDGE_NO_CROSSING)
            {
                if (result2 == EDGE_NO_CROSSING)
                    return EDGE_NO_CROSSING;
                return EDGE_CROSSING;
            }
            else
            {
                if (result2 == EDGE_NO_CROSSING)
                    return EDGE_CROSSING;
                return EDGE_NO_CROSSING;
            }
        }
    }
    #region geoMatrix
    /// <summary>
    /// Resize only appends zeros. A list of Count 2 resized to 5 gains three zeros, and a smaller
    /// size changes nothing.
    /// </summary>
    public class geoMatrix : System.Collections.Generic.List<double>
    {
        #region Constructor

        public geoMatrix()
            : base()
        {

        }


        public geoMatrix(System.Collections.Generic.IEnumerable<double> collection)
            : base(collection)
        {

        }
        #endregion

        public void Resize(int size)
        {
            for (int i = this.Count; i < size; i++)
            {
                this.Add(0);
            }
        }
    }
    #endregion
}
