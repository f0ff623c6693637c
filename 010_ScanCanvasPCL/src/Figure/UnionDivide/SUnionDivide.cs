/*
 * Computes union, overlap removal, intersection and division of shapes whose boundaries are closed
 * cubic Bézier paths. Each path is stored as repeated triples of anchor, first control and second
 * control, and each segment ends at the next triple's anchor. A region holds one outside path and
 * a list of hole paths. The public CreateUDPaths* entry points turn each input UDPaths into
 * regions with ConvUDPaths2UDRegions, combine the regions inside each set (CreateMulti*), and then
 * combine across sets (Create*From2Regions). Every pairwise operation splits both shapes into
 * UDPolygon line lists, cuts lines at their mutual crossings, tags each piece with a LINE_POS_*
 * code relative to the other shape, and stitches the kept pieces back into closed loops by
 * matching endpoint ids. The static g_point_unique_id and g_union_divide_err_value are reset by
 * each pairwise Create* call and shared by the helpers it calls, so those calls must run one at a
 * time.
 */
namespace ScanCanvas.Figure.UnionDivide
{
    using System;
    using geoFPolygonArray = geoPointArray.geoFPointArray;
    using geoFPointLongArray = geoPointArray.geoLongArray;

    public static class SUnionDivide
    {
        /// <summary>
        /// Comparison signature that DoubleComparer adapts, so Array.Sort in Polygon_AddCrossPoint
        /// can take the static param_less method.
        /// </summary>
        private delegate int DoubleCompare(double x, double y);

        /// <summary>
        /// Wraps a DoubleCompare delegate as an IComparer&lt;double&gt;; Compare forwards both
        /// values, so the ordering is whatever the wrapped method returns.
        /// </summary>
        private class DoubleComparer : System.Collections.Generic.IComparer<double>
        {
            private DoubleCompare fnc = null;
            public DoubleComparer(DoubleCompare cmp)
            {
                fnc = cmp;
            }
            public int Compare(double x, double y)
            {
                return fnc(x, y);
            }
        }

        /// <summary>
        /// Signature of the region comparisons AreaCompare and OutsiedPathOrderComp, which AddHole
        /// passes to Array.Sort through UDRegionComparer.
        /// </summary>
        private delegate int UDRegionCompare(UDRegion x, UDRegion y);
        /// <summary>
        /// IComparer adapter that forwards each comparison to the wrapped UDRegionCompare delegate.
        /// </summary>
        private class UDRegionComparer : System.Collections.Generic.IComparer<UDRegion>
        {
            private UDRegionCompare fnc = null;
            public UDRegionComparer(UDRegionCompare cmp)
            {
                fnc = cmp;
            }
            public int Compare(UDRegion x, UDRegion y)
            {
                return fnc(x, y);
            }
        }

        /// <summary>
        /// Signature of InsidePathOrderComp, which AddHole uses through UDPathComparer to sort a
        /// region's hole paths.
        /// </summary>
        private delegate int UDPathCompare(UDPath x, UDPath y);
        /// <summary>
        /// IComparer adapter that forwards each comparison to the wrapped UDPathCompare delegate.
        /// </summary>
        private class UDPathComparer : System.Collections.Generic.IComparer<UDPath>
        {
            private UDPathCompare fnc = null;
            public UDPathComparer(UDPathCompare cmp)
            {
                fnc = cmp;
            }
            public int Compare(UDPath x, UDPath y)
            {
                return fnc(x, y);
            }
        }

        /// <summary>
        /// General tolerance. It bounds squared chord lengths, distances of parameters from 0 and
        /// 1, duplicate crossing parameters, and the smallest area a hole or union result may have
        /// before it is dropped.
        /// </summary>
        public const double FLOATERROR                  = 0.00001;
        /// <summary>
        /// Passed as a flattening limit when paths are turned into broken lines. UDLine_IsSameLine
        /// also uses it as the per-axis gap under which a Bézier's two ends count as one point.
        /// </summary>
        public const int MAX_BLINE_BEZIER_DISTANCE      = 5;
        /// <summary>
        /// Second limit passed to geoBezierPathConv2BrokenLinePath when a path's cached broken line
        /// is built.
        /// </summary>
        public const int MIN_BLINE_PPOINT_DISTANCE      = 5;
        /// <summary>
        /// Tolerance handed to geoBezierPathRemoveDuplicatePoints for every input path before a
        /// pairwise operation splits it into lines.
        /// </summary>
        public const int MIN_BEZIER_CTLPOINT_DISTANCE   = 5;
        /// <summary>
        /// Capacity of the per-pair parameter and id arrays in InsertCrossPointToPolygon and
        /// Polygon_AddCrossPoint, so one pair of segments can record at most this many crossings.
        /// </summary>
        public const int MAX_CROSS_POINT_NUM            = 9;
        /// <summary>
        /// Distance limit for treating a cubic as straight. It is compared squared, against 0.01,
        /// with squared control-point distances or with squared area over squared chord length.
        /// </summary>
        public const double BEZIER_STRAIGHT_LINE_THRESHOLD = 0.1;

        /// <summary>
        /// Position codes kept in the low four bits of UDLine.lp (LINE_POS_MASK) by
        /// SetLineProperty. Each code says where a split line lies relative to the other shape:
        /// outside its outer path, inside it, inside one of its holes, or on its outer or hole
        /// edge. The value 0 means not yet classified.
        /// </summary>
        public const int LINE_POS_Unsigned = 0;
        public const int LINE_POS_Outer = 1;
        public const int LINE_POS_Inner = 2;
        public const int LINE_POS_Hole = 3;
        public const int LINE_POS_OnOutEdge = 4;
        public const int LINE_POS_OnHoleEdge = 5;
        public const int LINE_POS_MASK = 0xF;
        /// <summary>
        /// The line type is a separate bit (0x40) in the same lp field, so type and position can
        /// change independently. A clear bit means a straight line and a set bit a Bézier.
        /// </summary>
        public const int LINE_TYPE_SLINE = 0x00;
        public const int LINE_TYPE_BEZIER = 0x40;
        public const int LINE_TYPE_MASK = 0x40;

        /// <summary>
        /// Last error of the current operation. Pairwise Create* calls reset it and helpers set it
        /// when they fail. After a 0 result, callers read it to choose between skipping the pair
        /// and aborting.
        /// </summary>
        public static eUNION_DIVIDE_ERR g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;
        /// <summary>
        /// Source of endpoint partition ids. Each pairwise Create* call resets it to 1,
        /// UDPolygon_FromUDPath advances it past every id it hands a path, and
        /// InsertCrossPointToPolygon takes two per crossing. Lines join during stitching only when
        /// ids match, so ids must not repeat within one operation.
        /// </summary>
        internal static int g_point_unique_id = 1;

        /// <summary>
        /// create internal structure array
        /// </summary>
        internal static UDLine[] UDLine_New(int nSize)
        {
            // Each line gets its own four zeroed point objects, plus lp 0 (straight, unclassified)
            // and ids 0. Separate objects matter because UDLine_SetSEPoint writes straight-line
            // control points into c1p and c2p in place.
            UDLine[] arrayLine = new UDLine[nSize];
            for (int i = 0; i < nSize; i++)
            {
                arrayLine[i] = new UDLine();
                arrayLine[i].sp = new geoFPoint();
                arrayLine[i].c1p = new geoFPoint();
                arrayLine[i].c2p = new geoFPoint();
                arrayLine[i].ep = new geoFPoint();
                arrayLine[i].sp.fX = arrayLine[i].sp.fY = 0;
                arrayLine[i].c1p.fX = arrayLine[i].c1p.fY = 0;
                arrayLine[i].c2p.fX = arrayLine[i].c2p.fY = 0;
                arrayLine[i].ep.fX = arrayLine[i].ep.fY = 0;
                arrayLine[i].lp = 0;
                arrayLine[i].sid = arrayLine[i].eid = 0;
            }

            return arrayLine;
        }

        /// <summary>
        /// delete internal structure array
        /// </summary>
        internal static void UDLine_Delete(ref UDLine[] pLine)
        {
            // Only the caller's reference is cleared; the array itself is left to the garbage
            // collector.
            if (pLine == null)
            {
                return;
            }

            pLine = null;
        }

        /// <summary>
        /// Does nothing; the delete loops in the Create* methods call it per line with no effect on
        /// the lines.
        /// </summary>
        internal static void UDLine_Delete(ref UDLine pLine)
        {}

        /// <summary>
        /// Squared Euclidean distance; callers compare it with squared thresholds, so no square
        /// root is needed.
        /// </summary>
        internal static double DistanceSquare(geoFPoint pP1, geoFPoint pP2)
        {
            return (pP1.fX - pP2.fX) * (pP1.fX - pP2.fX) + (pP1.fY - pP2.fY) * (pP1.fY - pP2.fY);
        }

        /// <summary>
        /// Squares the GEO_AREA_SPAN3 value for the pairs (P1,P2) and (P1,P). IsStraightLine and
        /// BezierEdgeType divide the result by the squared chord length to measure how far P sits
        /// from the chord.
        /// </summary>
        internal static double AreaSquare(geoFPoint pP1, geoFPoint pP2, geoFPoint pP)
        {
            double v1 = geoCore.GEO_AREA_SPAN3(pP1, pP2, pP1, pP);
            return (v1 * v1);
        }

        /// <summary>
        /// determine whether bezier curve type is a straight line which can reduce calculation
        /// </summary>
        internal static int IsStraightLine(geoFPoint pBP0, geoFPoint pCP1, geoFPoint pCP2, geoFPoint pBP3)
        {
            // A chord shorter than the square root of FLOATERROR gives no usable direction, so
            // each control is then measured against its own anchor instead. Example: start and end
            // both at (0,0), first control (0.05,0) and second control (0,0.08) give val1 0.0025
            // and val2 0.0064, both within 0.01, so the curve counts as straight.
            double dis = DistanceSquare(pBP0, pBP3), val1 = 0.0f, val2 = 0.0f;
            if (dis < FLOATERROR)
            {
                val1 = DistanceSquare(pBP0, pCP1);
                val2 = DistanceSquare(pBP3, pCP2);
            }
            else
            {
                double areaX = AreaSquare(pBP0, pBP3, pCP1);
                double areaY = AreaSquare(pBP0, pBP3, pCP2);
                val1 = areaX / dis;
                val2 = areaY / dis;
            }
            // Both controls must pass. The bound is inclusive here, while BezierEdgeType uses a
            // strict bound for the same test.
            if (val1 <= BEZIER_STRAIGHT_LINE_THRESHOLD * BEZIER_STRAIGHT_LINE_THRESHOLD && val2 <= BEZIER_STRAIGHT_LINE_THRESHOLD * BEZIER_STRAIGHT_LINE_THRESHOLD)
                return 1;
            else
                return 0;
        }

        internal static void UDLine_SetSEPoint(ref UDLine line, geoFPoint sp, geoFPoint c1p, geoFPoint c2p,
            geoFPoint ep, int sid, int eid)
        {
            // Start and end are cloned, so the line never shares its anchors with the caller's
            // points.
            line.sp = sp.Clone(); //start point
            line.ep = ep.Clone(); //end point
            // When both controls are given, the curve is tested for straightness; a straight
            // result only clears the type bit and still keeps the real controls. Only the type bit
            // of lp is rewritten, so position bits set by SetLineProperty survive.
            if (c1p != null && c2p != null)
            {
                if (IsStraightLine(sp, c1p, c2p, ep) != 0)
                {
                    line.lp = (line.lp & ~LINE_TYPE_BEZIER) | LINE_TYPE_SLINE;
                }
                else
                {
                    line.lp = (line.lp & ~LINE_TYPE_BEZIER) | LINE_TYPE_BEZIER;
                }
                line.c1p = c1p.Clone(); //control 1 point
                line.c2p = c2p.Clone(); //control 2 point
            }
            else
            {
                // Without controls the line is straight, and its controls are placed on its
                // anchors by writing into the existing c1p and c2p objects. Those objects must
                // already exist, as UDLine_New guarantees.
                line.lp = (line.lp & ~LINE_TYPE_BEZIER) | LINE_TYPE_SLINE;
                line.c1p.fX = line.sp.fX;
                line.c1p.fY = line.sp.fY;
                line.c2p.fX = line.ep.fX;
                line.c2p.fY = line.ep.fY;
            }
            line.sid = sid; //partition id of start point
            line.eid = eid; //partition id of end point
        }

        internal static void UDLine_Reverse(ref UDLine line)
        {
            // Swaps the anchors, the controls and the two ids. Swapping the controls keeps a
            // Bézier's shape when it runs backwards, and swapping the ids keeps id matching
            // consistent with the new direction. Values are copied into the existing point
            // objects, so the stitching code reverses a clone of a line rather than the line held
            // in its working polygon.
            geoFPoint tmpPtn = new geoFPoint();
            int lTmp;

            tmpPtn.CopyFrom(line.sp);
            line.sp.CopyFrom(line.ep);
            line.ep.CopyFrom(tmpPtn);

            tmpPtn.CopyFrom(line.c1p);
            line.c1p.CopyFrom(line.c2p);
            line.c2p.CopyFrom(tmpPtn);

            lTmp = line.sid;
            line.sid = line.eid;
            line.eid = lTmp;
        }

        internal static int IsUDPointEqual(geoFPoint pP1, geoFPoint pP2, double epsilon)
        {
            // Per-axis test with a strict bound, so it checks a square, not a circle. With epsilon
            // 1.0, (0,0) and (0.9,0.99) are equal but (0,0) and (1,0) are not.
            if (System.Math.Abs(pP2.fX - pP1.fX) < epsilon && System.Math.Abs(pP2.fY - pP1.fY) < epsilon)
                return 1;
            else
                return 0;
        }

        internal static int UDLine_IsSameLine(UDLine pLine1, UDLine pLine2)
        {
            // Two straight lines match when their ends agree within 1.0 in either direction. A
            // straight line never matches a Bézier.
            if ((pLine1.lp & LINE_TYPE_BEZIER) == 0 && (pLine2.lp & LINE_TYPE_BEZIER) == 0)
            {
                if ((IsUDPointEqual(pLine1.sp, pLine2.sp, 1.0f) != 0 && IsUDPointEqual(pLine1.ep, pLine2.ep, 1.0f) != 0)
                    || (IsUDPointEqual(pLine1.sp, pLine2.ep, 1.0f) != 0 && IsUDPointEqual(pLine1.ep, pLine2.sp, 1.0f) != 0))
                    return 1;
            }
            else if ((pLine1.lp & LINE_TYPE_BEZIER) == LINE_TYPE_BEZIER && (pLine2.lp & LINE_TYPE_BEZIER) == LINE_TYPE_BEZIER)
            {
                // Bézier lines must agree on all four points, either in order or fully reversed
                // with the controls swapped. pLine1's own ends must also differ by at least
                // MAX_BLINE_BEZIER_DISTANCE on some axis, so a curve that returns to its start is
                // never treated as a shared edge.
                if ((IsUDPointEqual(pLine1.sp, pLine2.sp, 1.0f) != 0 && IsUDPointEqual(pLine1.c1p, pLine2.c1p, 1.0f) != 0
                    && IsUDPointEqual(pLine1.c2p, pLine2.c2p, 1.0f) != 0 && IsUDPointEqual(pLine1.ep, pLine2.ep, 1.0f) != 0 && IsUDPointEqual(pLine1.sp, pLine1.ep, MAX_BLINE_BEZIER_DISTANCE) == 0)
                    || (IsUDPointEqual(pLine1.sp, pLine2.ep, 1.0f) != 0 && IsUDPointEqual(pLine1.c1p, pLine2.c2p, 1.0f) != 0
                    && IsUDPointEqual(pLine1.c2p, pLine2.c1p, 1.0f) != 0 && IsUDPointEqual(pLine1.ep, pLine2.sp, 1.0f) != 0 && IsUDPointEqual(pLine1.sp, pLine1.ep, MAX_BLINE_BEZIER_DISTANCE) == 0))
                    return 1;
            }
            return 0;
        }

        internal static int UDPolygon_Alloc(ref UDPolygon polygon, int nAlloc)
        {
            // Returns 1 on success and also for a null polygon; it returns 0 only if the array is
            // missing. Any existing lines are discarded, and nAlloc 0 leaves pLine null so the
            // first UDPolygon_AddLine allocates.
            if (polygon == null)
                return 1;

            if (nAlloc == 0)
            {
                polygon.nAlloc = 0;
                polygon.nLine = 0;
                polygon.pLine = null;
                return 1;
            }

            polygon.nAlloc = nAlloc;
            polygon.nLine = 0;
            polygon.pLine = new UDLine[nAlloc];

            if (polygon.pLine == null)
                return 0;

            return 1;
        }

        internal static void UDPolygon_Free(ref UDPolygon polygon)
        {
            if (polygon == null)
                return;

            // Drops the line array and zeroes both counters; the lines themselves are not touched.
            if (polygon.pLine != null)
            {
                polygon.pLine = null;
            }
            polygon.nLine = 0;
            polygon.nAlloc = 0;
        }

        internal static int UDPolygon_Initialize(ref UDPolygon polygon, int nAlloc)
        {
            if (polygon == null)
                return 1;

            return UDPolygon_Alloc(ref polygon, nAlloc);
        }

        internal static void UDPolygon_Finalize(ref UDPolygon polygon)
        {
            if (polygon == null)
                return;

            UDPolygon_Free(ref polygon);
        }

        /// <summary>
        /// Returns an empty polygon with no array; lines are allocated on the first add.
        /// </summary>
        internal static UDPolygon UDPolygon_New()
        {
            UDPolygon polygon = new UDPolygon();
            UDPolygon_Initialize(ref polygon, 0);
            return polygon;
        }

        internal static void UDPolygon_Delete(ref UDPolygon polygon)
        {
            if (polygon == null)
            {
                return;
            }

            UDPolygon_Finalize(ref polygon);
        }

        internal static void UDPolygon_RemoveAll(ref UDPolygon polygon)
        {
            if (polygon == null)
                return;
            // Only the count is reset. The array and its stale entries stay and are overwritten by
            // later adds, which is how the stitching loops reuse their scratch polygons.
            polygon.nLine = 0;
        }

        internal static void UDPolygon_RemoveAt(ref UDPolygon polygon, int iDel)
        {
            if (polygon == null)
                return;
            if (iDel >= polygon.nLine)
                return;

            // Shifts later lines down by one. The old last slot keeps its reference but lies
            // beyond nLine.
            for (int i = iDel + 1; i < polygon.nLine; ++i)
            {
                polygon.pLine[i - 1] = polygon.pLine[i];
            }
            polygon.nLine--;
        }

        /// <summary>
        /// insert a line to polygon
        /// </summary>
        internal static int UDPolygon_InsertAt(ref UDPolygon polygon, int iIns, UDLine pLine)
        {
            // iIns may equal nLine, which appends. Null input and an out-of-range index also
            // return 1, so a 1 does not prove that an insert happened.
            if (polygon == null)
                return 1;
            if (iIns > polygon.nLine)
                return 1;

            // When full, the array grows by 50 and the lines are copied across with a one-slot gap
            // at iIns. Example: [A,B,C] with X inserted at 1 becomes [A,X,B,C].
            if (polygon.nLine >= polygon.nAlloc)
            {
                UDPolygon pTmpPolygon = new UDPolygon();
                if (UDPolygon_Alloc(ref pTmpPolygon, polygon.nAlloc + 50) == 0)
                {
                    return 0;
                }

                for (int i = 0; i < iIns; i++)
                {
                    pTmpPolygon.pLine[i] = polygon.pLine[i];
                }
                for (int i = iIns; i < polygon.nLine; i++)
                {
                    pTmpPolygon.pLine[i + 1] = polygon.pLine[i];
                }

                polygon.pLine = null;
                polygon.nAlloc = pTmpPolygon.nAlloc;
                polygon.pLine = pTmpPolygon.pLine;
            }
            else
            {
                // Shifts from the end downward so no line is overwritten before it moves.
                for (int i = polygon.nLine - 1; i >= iIns; --i)
                {
                    polygon.pLine[i + 1] = polygon.pLine[i];
                }
            }
            // The line reference is stored, not a copy.
            polygon.pLine[iIns] = pLine;
            polygon.nLine++;
            return 1;
        }

        /// <summary>
        /// add a line to polygon
        /// </summary>
        internal static int UDPolygon_AddLine(ref UDPolygon polygon, UDLine pLine)
        {
            if (polygon == null)
                return 1;

            // The first add allocates 50 slots, and after that the array grows by 50 whenever it
            // is full. Adding the 51st line therefore copies 50 lines into a 100-slot array.
            if (polygon.pLine == null)
            {
                if (UDPolygon_Alloc(ref polygon, 50) == 0)
                {
                    return 0;
                }
                if (polygon.pLine == null)
                {
                    return 0;
                }
            }
            else if (polygon.nLine >= polygon.nAlloc)
            {
                UDPolygon pTmpPolygon = new UDPolygon();
                if (UDPolygon_Alloc(ref pTmpPolygon, polygon.nAlloc + 50) == 0)
                {
                    return 0;
                }

                for (int i = 0; i < polygon.nAlloc; i++)
                {
                    pTmpPolygon.pLine[i] = polygon.pLine[i];
                }

                polygon.pLine = null;
                polygon.nAlloc = pTmpPolygon.nAlloc;
                polygon.pLine = pTmpPolygon.pLine;
            }

            // Stores the reference, so the line stays shared with whatever list it came from; the
            // stitching code relies on this when it moves lines between polygons.
            polygon.pLine[polygon.nLine] = pLine;
            polygon.nLine++;

            return 1;
        }

        /// <summary>
        /// add a line to polygon by points
        /// </summary>
        internal static int UDPolygon_AddSEPoint(UDPolygon polygon, geoFPoint LineS, geoFPoint LineC1, geoFPoint LineC2, geoFPoint LineE, int sid, int eid)
        {
            if (polygon == null)
                return 1;

            // A fresh line from UDLine_New supplies the point objects that UDLine_SetSEPoint may
            // write into; null controls make a straight line.
            UDLine[] line = UDLine_New(1);
            if (line == null)
                return 0;

            UDLine_SetSEPoint(ref line[0], LineS, LineC1, LineC2, LineE, sid, eid);

            return UDPolygon_AddLine(ref polygon, line[0]);
        }

        /// <summary>
        /// classify bezier type
        /// </summary>
        internal static int ClassifyLine(geoFPoint pt1, geoFPoint pt2, geoFPoint pt3, geoFPoint pt4)
        {
            // Returns 0 when the segment starts and ends at the same point per geoIsPointEqual,
            // whatever its controls. UDPolygon_FromUDPath skips such segments.
            if (geoCore.geoIsPointEqual(pt1, pt4) != 0)
                return 0; //all zero
            if (IsStraightLine(pt1, pt2, pt3, pt4) != 0)
                return 1; //straghtLine
            return 2; // bezier
        }

        /// <summary>
        /// create polygon from UDPath.
        /// </summary>
        internal static int UDPolygon_FromUDPath(UDPolygon polygon, UDPath path)
        {
            if (polygon == null)
                return 1;

            geoFPoint pt1 = new geoFPoint();
            geoFPoint pt2 = new geoFPoint();
            geoFPoint pt3 = new geoFPoint();
            geoFPoint pt4 = new geoFPoint();

            // Points are read in triples: anchor, first control, second control. Each segment ends
            // at the next triple's anchor and the last wraps to anchor 0, so the path is handled
            // as closed. Fewer than 3 points give no segment and an error.
            int cnt = path.BezPath.nFPoint / 3;
            if (cnt < 1)
            {
                g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                return 0;
            }

            // The extra 20 slots leave room for crossing pieces before the array must grow.
            if (UDPolygon_Alloc(ref polygon, cnt + 20) == 0)
            {
                return 0;
            }

            //create internal structure polygon
            int pcnt = 0;
            for (int i = 0; i < cnt; ++i)
            {
                pt1 = path.BezPath.pFPoint[i * 3 + 0].Clone();
                pt2 = path.BezPath.pFPoint[i * 3 + 1].Clone();
                pt3 = path.BezPath.pFPoint[i * 3 + 2].Clone();
                // ((i + 1) % cnt) wraps the final segment back to the first anchor.
                pt4 = path.BezPath.pFPoint[((i + 1) % cnt) * 3 + 0].Clone();
                int type = ClassifyLine(pt1, pt2, pt3, pt4);
                if (type == 0) //zero line
                    continue;
                if (type == 1) //straight line, adjust control point
                {
                    // Straight segments pass null controls, so their controls are moved onto the
                    // anchors. Ids run from base+pcnt to base+pcnt+1, and pcnt counts only kept
                    // segments, so consecutive kept lines share an id.
                    UDPolygon_AddSEPoint(polygon, pt1, null, null, pt4, g_point_unique_id + pcnt, g_point_unique_id + (pcnt + 1));
                }
                else //bezier line
                {
                    UDPolygon_AddSEPoint(polygon, pt1, pt2, pt3, pt4, g_point_unique_id + pcnt, g_point_unique_id + (pcnt + 1));
                }
                pcnt++;
            }
            // Closes the loop by giving the last line's end the first line's start id. Example
            // with base 1 and three kept segments: ids (1,2),(2,3),(3,4) become (1,2),(2,3),(3,1),
            // and the counter moves to 5.
            if (polygon.nLine > 0)
                polygon.pLine[polygon.nLine - 1].eid = polygon.pLine[0].sid;
            g_point_unique_id += pcnt;
            g_point_unique_id++;
            return 1;
        }

        internal static int UDPolygon_IsSameLineProperty(UDPolygon polygon, int lp)
        {
            // Returns 1 only when every line carries the position code of lp; an empty polygon
            // gives 0.
            if (polygon.nLine == 0)
                return 0;

            for (int i = 0; i < polygon.nLine; i++)
            {
                if ((polygon.pLine[i].lp & LINE_POS_MASK) != (lp & LINE_POS_MASK))
                    return 0;
            }
            return 1;
        }

        internal static SegEdgeType LSegEdgeType(geoFPoint pQ1, geoFPoint pQ2, geoFPoint pP)
        {
            // Crossing test for one straight edge against a horizontal ray from P. The y bounds
            // are half-open, so a vertex shared by two edges is counted once. A point on the edge
            // or at either end is TOUCHING.
            switch (geoCore.geoClassifyPointPosForLSeg(pQ1, pQ2, pP))
            {
                case geoLSegType.LSEG_LEFT:
                    {
                        // The point is to the left of a line
                        if ((pQ1.fY < pP.fY) && (pP.fY <= pQ2.fY))
                        {
                            return SegEdgeType.CROSSING;
                        }
                        else
                        {
                            return SegEdgeType.INESSENTIAL;
                        }
                    }

                case geoLSegType.LSEG_RIGHT:
                    {
                        // The point is to the right of a line
                        if ((pQ2.fY < pP.fY) && (pP.fY <= pQ1.fY))
                        {
                            return SegEdgeType.CROSSING;
                        }
                        else
                        {
                            return SegEdgeType.INESSENTIAL;
                        }
                    }

                case geoLSegType.LSEG_BETWEEN:
                case geoLSegType.LSEG_ORIGIN:
                case geoLSegType.LSEG_DESTINATION:
                    {
                        // The point is between a line or one of the line point
                        return SegEdgeType.TOUCHING;
                    }

                default:
                    {
                        return SegEdgeType.INESSENTIAL;
                    }
            }
        }

        /// <summary>
        /// Recursively halves the curve at t = 0.5 until each piece passes the straightness test,
        /// then classifies P against that piece's chord with LSegEdgeType.
        /// </summary>
        internal static SegEdgeType BezierEdgeType(geoFPoint pBP0, geoFPoint pBP1, geoFPoint pBP2, geoFPoint pBP3, geoFPoint pP)
        {
            double dist1, dist2, dist3;
            geoFPoint pBL0 = new geoFPoint();
            geoFPoint pBL1 = new geoFPoint();
            geoFPoint pBL2 = new geoFPoint();
            geoFPoint pBL3 = new geoFPoint();
            geoFPoint pBL4 = new geoFPoint();

            dist3 = DistanceSquare(pBP0, pBP3);
            // A near-zero chord falls back to control-to-anchor distances, as IsStraightLine does.
            if (dist3 >= FLOATERROR)
            {
                dist1 = AreaSquare(pBP0, pBP3, pBP1) / dist3;
                dist2 = AreaSquare(pBP0, pBP3, pBP2) / dist3;
            }
            else
            {
                dist1 = DistanceSquare(pBP0, pBP1);
                dist2 = DistanceSquare(pBP3, pBP2);
            }
            if (dist1 < BEZIER_STRAIGHT_LINE_THRESHOLD * BEZIER_STRAIGHT_LINE_THRESHOLD && dist2 < BEZIER_STRAIGHT_LINE_THRESHOLD * BEZIER_STRAIGHT_LINE_THRESHOLD) //straight line
            {
                return LSegEdgeType(pBP0, pBP3, pP);
            }
            // geoDivideBezier returns the left half's controls, the split point and the right
            // half's controls, in the order the two recursive calls below use them.
            geoCore.geoDivideBezier(pBP0, pBP1, pBP2, pBP3, 0.5, ref pBL0, ref pBL1, ref pBL3, ref pBL2, ref pBL4);
            SegEdgeType edgelft = BezierEdgeType(pBP0, pBL0, pBL1, pBL3, pP);
            // A touching result from either half is returned at once, since the point then lies on
            // the boundary.
            if (edgelft == SegEdgeType.TOUCHING)
                return SegEdgeType.TOUCHING;
            SegEdgeType edgert = BezierEdgeType(pBL3, pBL2, pBL4, pBP3, pP);
            if (edgert == SegEdgeType.TOUCHING)
                return SegEdgeType.TOUCHING;
            // Otherwise the halves combine by parity: exactly one crossing half gives CROSSING,
            // and none or two give INESSENTIAL, because two crossings cancel in the caller's
            // toggle.
            if (edgelft == SegEdgeType.INESSENTIAL)
            {
                if (edgert == SegEdgeType.INESSENTIAL)
                    return SegEdgeType.INESSENTIAL;
                else
                    return SegEdgeType.CROSSING;
            }
            else if (edgert == SegEdgeType.INESSENTIAL)
            {
                return SegEdgeType.CROSSING;
            }
            else
            {
                return SegEdgeType.INESSENTIAL;
            }
        }

        internal static int UDPolygon_ChkPointIn(UDPolygon pPolygon, geoFPoint p)
        {
            // cn toggles between 0 and 1 instead of counting, so it holds the parity of crossings.
            int cn = 0;// the crossing number counter
            double ymax, ymin;
            for (int i = 0; i < pPolygon.nLine; ++i)
            {
                SegEdgeType res;
                double ymin1, ymax1, ymin2, ymax2;
                UDLine pLine = pPolygon.pLine[i];
                // A Bézier's y range is taken from its anchors and controls. The curve lies in the
                // hull of these four points, so a ray outside that range cannot cross it.
                if ((pLine.lp & LINE_TYPE_BEZIER) == 0)
                {
                    ymax = geoCore.MAXMIN(pLine.sp.fY, pLine.ep.fY, out ymin);
                }
                else
                {
                    double temp = geoCore.MAXMIN(pLine.sp.fY, pLine.c1p.fY, out ymin1);
                    ymax2 = geoCore.MAXMIN(pLine.ep.fY, pLine.c2p.fY, out ymin2);
                    ymax = Math.Max(temp, ymax2);
                    ymin = Math.Min(ymin1, ymin2);
                }

                //eliminate sections that do not cross
                if (p.fY < ymin || p.fY > ymax)
                {
                    // Skipping here saves the recursive Bézier test for edges the ray cannot
                    // reach.
                    continue;
                }
                if ((pLine.lp & LINE_TYPE_BEZIER) == 0) //line
                {
                    res = LSegEdgeType(pLine.sp, pLine.ep, p);
                }
                else // bezier
                {
                    res = BezierEdgeType(pLine.sp, pLine.c1p, pLine.c2p, pLine.ep, p);
                }
                // A point on any edge returns 0 at once. Otherwise the result is 1 inside (odd
                // crossings) or -1 outside, so callers treat only 1 as inside.
                if (res == SegEdgeType.TOUCHING)
                    return 0;
                if (res == SegEdgeType.CROSSING)
                    cn = 1 - cn;
            }
            if (cn != 0)
                return 1;
            else
                return -1;
        }

        internal static void UDPath_CleanAuxInfo(ref UDPath pUDPath)
        {
            // Drops the cached broken line and box. This must run after a path's points change, or
            // the cached outline stays stale.
            if (pUDPath.pAuxInfo == null)
            {
                return;
            }
            geoPointArray.geoFPointArray_Finalize(ref pUDPath.pAuxInfo.BrokenLine);
            pUDPath.pAuxInfo = null;
        }

        internal static int UDPath_BuildAuxInfo(ref UDPath pUDPath)
        {
            // Rebuilds the cache from scratch. The path is flattened to a broken line, treated as
            // closed when its point count is a multiple of 3, and its bounding box is taken from
            // that broken line.
            UDPath_CleanAuxInfo(ref pUDPath);
            pUDPath.pAuxInfo = new UDPathAuxInfo();

            if (pUDPath.pAuxInfo == null)
                return 0;

            geoFPoint[] pStPointArray = pUDPath.BezPath.pFPoint;
            int nStPointNum = pUDPath.BezPath.nFPoint;

            int flg;
            if ((pUDPath.BezPath.nFPoint % 3) != 0)
            {
                flg = 0;
            }
            else
            {
                flg = 1;
            }

            // If flattening fails, 0 is returned while pAuxInfo stays set, so later getters return
            // whatever BrokenLine holds rather than retrying.
            if (geoBezierPath.geoBezierPathConv2BrokenLinePath(pStPointArray, nStPointNum, flg,
                MAX_BLINE_BEZIER_DISTANCE, MIN_BLINE_PPOINT_DISTANCE, ref pUDPath.pAuxInfo.BrokenLine) == 0)
                return 0;

            geoCore.geoGetPointsMinRect(pUDPath.pAuxInfo.BrokenLine.pFPoint, pUDPath.pAuxInfo.BrokenLine.nFPoint, ref pUDPath.pAuxInfo.BBox);

            return 1;
        }

        /// <summary>
        /// Builds the cache on first use. The returned broken line is the cached object itself, so
        /// callers that set its bClosed (ClassifyInSideOutSide, AddHole) are tagging the path's
        /// cache.
        /// </summary>
        internal static geoFPolygonArray UDPath_GetBrokenLine(ref UDPath pUDPath)
        {
            if (pUDPath.pAuxInfo == null)
            {
                UDPath_BuildAuxInfo(ref pUDPath);
            }

            if (pUDPath.pAuxInfo != null)
            {
                return pUDPath.pAuxInfo.BrokenLine;
            }
            else
            {
                return null;
            }
        }

        internal static int UDPath_IsClosed(UDPath pUDPath)
        {
            // A closed path of n segments stores 3n points, while an open one has one extra anchor
            // at the end. Example: 12 points is closed and 13 is open.
            if ((pUDPath.BezPath.nFPoint % 3) != 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }

        internal static geoFRect UDPath_GetBBox(ref UDPath pUDPath)
        {
            if (pUDPath.pAuxInfo == null)
            {
                UDPath_BuildAuxInfo(ref pUDPath);
            }

            if (pUDPath.pAuxInfo != null)
            {
                return pUDPath.pAuxInfo.BBox;
            }
            else
            {
                // If no cache could be made, an all-zero rectangle is returned.
                double value = 0.0f;
                geoFRect BBox = new geoFRect() { r = value, l = value, t = value, b = value };

                return BBox;
            }
        }

        internal static int UDPath_Alloc(ref UDPath pPath, int nAlloc)
        {
            // Returns 1 for a null path or when geoFPointArray_Initialize returns nonzero,
            // otherwise 0. UDPath_SetSize treats 0 as failure.
            if (pPath == null)
                return 1;

            if (geoPointArray.geoFPointArray_Initialize(ref pPath.BezPath, nAlloc) != 0)
                return 1;

            return 0;
        }

        internal static void UDPath_Free(ref UDPath pPath)
        {
            if (pPath == null)
                return;

            // Releases the points, then the cache that was built from them.
            geoPointArray.geoFPointArray_Free(ref pPath.BezPath);
            UDPath_CleanAuxInfo(ref pPath);
        }

        public static int UDPath_Initialize(ref UDPath pPath, int nAlloc)
        {
            // Returns 1 for a null path or when geoFPointArray_Initialize returns nonzero,
            // matching UDPath_Alloc.
            if (pPath == null)
                return 1;

            // Clearing the cache first means a reused path never keeps an outline of its old
            // points.
            pPath.pAuxInfo = null;

            if (geoPointArray.geoFPointArray_Initialize(ref pPath.BezPath, nAlloc) != 0)
                return 1;

            return 0;
        }

        public static void UDPath_Finalize(ref UDPath pPath)
        {
            if (pPath == null)
                return;

            UDPath_Free(ref pPath);
        }

        internal static int UDPath_SetSize(ref UDPath pPath, int nSize)
        {
            if (pPath == null)
            {
                return 1;
            }

            // A path with no array gets one of exactly nSize. A larger size allocates anew and
            // copies the old slots across by reference. The count is set to nSize in every case,
            // so shrinking only hides points.
            if (pPath.BezPath.pFPoint == null)
            {
                if (UDPath_Alloc(ref pPath, nSize) == 0)
                {
                    return 0;
                }
            }
            else if (nSize > pPath.BezPath.nAlloc)
            {
                int i;
                UDPath tmpPath = new UDPath();
                if (UDPath_Alloc(ref tmpPath, nSize) == 0)
                {
                    return 0;
                }

                for (i = 0; i < pPath.BezPath.nAlloc; i++)
                {
                    tmpPath.BezPath.pFPoint[i] = pPath.BezPath.pFPoint[i];
                }

                pPath.BezPath.pFPoint = null;
                pPath.BezPath.nAlloc = tmpPath.BezPath.nAlloc;
                pPath.BezPath.pFPoint = tmpPath.BezPath.pFPoint;
            }

            pPath.BezPath.nFPoint = nSize;
            return 1;
        }

        public static UDPath UDPath_New()
        {
            UDPath path = new UDPath();

            UDPath_Initialize(ref path, 0);

            return path;
        }

        public static UDPath UDPath_New2(geoFPoint[] pPoint, int nPoint)
        {
            UDPath path = new UDPath();

            UDPath_Initialize(ref path, nPoint);

            // Array.Copy copies the point references, so the new path shares point objects with
            // the source array.
            if ((pPoint != null) && (nPoint > 0))
            {
                Array.Copy(pPoint, path.BezPath.pFPoint, nPoint);
                path.BezPath.nFPoint = nPoint;
            }

            return path;
        }

        public static UDPath UDPath_New2(geoFPoint[] pPoint, int index, int nPoint)
        {
            UDPath path = new UDPath();

            UDPath_Initialize(ref path, nPoint);

            // Copies nPoint references starting at index in the source; GetInR1OutR2 uses this to
            // cut a sub-loop out of a path.
            if ((pPoint != null) && (nPoint > 0))
            {
                Array.Copy(pPoint, index, path.BezPath.pFPoint, 0, nPoint);
                path.BezPath.nFPoint = nPoint;
            }

            return path;
        }

        internal static UDPath UDPath_New3(ref UDLine[] pLine, int nLine)
        {
            UDPath path = new UDPath();

            UDPath_Initialize(ref path, 3 * nLine);

            // Turns a stitched loop of lines back into anchor triples: line i becomes triple i,
            // and the last line wraps to the first.
            if ((pLine != null) && (nLine > 0))
            {
                for (int i = 0; i < nLine; i++)
                {
                    // A straight line is stored with its first control on its own start and its
                    // second on the next line's start. This is a straight cubic that
                    // UDPath_RemoveUselessPoint can later recognise.
                    if ((pLine[i].lp & LINE_TYPE_BEZIER) == 0)
                    {
                        path.BezPath.pFPoint[3 * i] = pLine[i].sp;
                        path.BezPath.pFPoint[3 * i + 1] = pLine[i].sp;
                        path.BezPath.pFPoint[3 * i + 2] = pLine[(i + 1) % nLine].sp;
                    }
                    else
                    {
                        // For a Bézier the anchor is the midpoint of this line's start and the
                        // previous line's end, which averages any small gap at the join. Example:
                        // a start of (10,0) after a line ending at (10,0.4) gives the anchor
                        // (10,0.2).
                        path.BezPath.pFPoint[3 * i].fX = (pLine[i].sp.fX + pLine[(i + nLine - 1) % nLine].ep.fX) / 2.0;
                        path.BezPath.pFPoint[3 * i].fY = (pLine[i].sp.fY + pLine[(i + nLine - 1) % nLine].ep.fY) / 2.0;
                        path.BezPath.pFPoint[3 * i + 1] = pLine[i].c1p;
                        path.BezPath.pFPoint[3 * i + 2] = pLine[i].c2p;
                    }
                }
                path.BezPath.nFPoint = 3 * nLine;
            }

            return path;
        }

        public static void UDPath_Delete(ref UDPath pPath)
        {
            if (pPath == null)
                return;

            UDPath_Finalize(ref pPath);
        }

        /// <summary>
        /// Remove one point from UDPath
        /// </summary>
        internal static void UDPath_RemoveAt(ref UDPath pPath, int iDel)
        {
            geoPointArray.geoFPointArray_RemoveAt(ref pPath.BezPath, iDel);
        }

        /// <summary>
        /// Delete all points
        /// </summary>
        internal static void UDPath__RemoveAll(ref UDPath pPath)
        {
            geoPointArray.geoFPointArray_RemoveAll(ref pPath.BezPath);
        }

        /// <summary>
        /// Two straight segments p0→p1→p2 can merge when the span test is near zero, meaning
        /// collinear within FLOATERROR, and GEO_DOT_PRODUCT3 is positive, so the path keeps its
        /// direction through p1 instead of turning back.
        /// </summary>
        internal static int IsStraightLineEnableMerge(geoFPoint p0, geoFPoint p1, geoFPoint p2)
        {
            if (Math.Abs(geoCore.GEO_AREA_SPAN3(p0, p1, p1, p2)) < FLOATERROR
                && geoCore.GEO_DOT_PRODUCT3(p0, p1, p1, p2) > 0)
            {
                return 1;
            }
            return 0;
        }

        internal static int IsBezierLineEnableMerge(geoFPoint p0, geoFPoint p1, geoFPoint p2, geoFPoint p3, geoFPoint p4, geoFPoint p5, geoFPoint p6,
            ref geoFPoint cp1, ref geoFPoint cp2)
        {
            // Two cubics p0..p3 and p3..p6 can merge only if the join p3 lies on the line from its
            // incoming control p2 to its outgoing control p4. The span test allows at most 1.0,
            // and the two lengths must add to the p2–p4 length within 0.01, which also puts p3
            // between them.
            if (Math.Abs(geoCore.GEO_AREA_SPAN3(p2, p3, p3, p4)) > 1.0)
            {
                return 0;
            }

            double d1, d2, dist, scale;
            geoFPoint ptmp = new geoFPoint();

            d1 = geoCore.geoLSegLength(p2, p3);
            d2 = geoCore.geoLSegLength(p3, p4);
            dist = geoCore.geoLSegLength(p2, p4);
            if (Math.Abs(dist - d1 - d2) >= 0.01)
            {
                return 0;
            }

            // scale is p3's fraction along p2→p4 and serves as the split parameter of the merged
            // curve.
            scale = d1 / dist;
            // When p3 sits on p2, merging works only if the first segment is a single point (p0 at
            // p3); the merged controls are then the second segment's p4 and p5.
            if (Math.Abs(scale) < FLOATERROR)
            {
                if (Math.Abs(p0.fX - p3.fX) < 0.01 && Math.Abs(p0.fY - p3.fY) < 0.01)
                {
                    cp1 = p4;
                    cp2 = p5;
                    return 1;
                }
                else
                    return 0;
            }

            // When p3 sits on p4, the mirror case applies: p6 must be at p3, and the first
            // segment's controls p1 and p2 are kept.
            if (Math.Abs(scale - 1.0) < FLOATERROR)
            {
                if (Math.Abs(p6.fX - p3.fX) < 0.01 && Math.Abs(p6.fY - p3.fY) < 0.01)
                {
                    cp1 = p1;
                    cp2 = p2;
                    return 1;
                }
                else
                    return 0;
            }

            // Undoes a split at t = scale. A half's first control is p0 + t(cp1 − p0), so cp1 = p0
            // + (p1 − p0)/t, and likewise from the other end with 1 − t. Example: d1 3 and d2 1
            // give t 0.75, so cp1 = p0 + (p1 − p0)/0.75 and cp2 = p6 + 4(p5 − p6).
            scale = 1.0 / scale;
            // cp1 and cp2 are written field by field, so the caller must pass objects it does not
            // share with the path.
            cp1.fX = p0.fX + scale * (p1.fX - p0.fX);
            cp1.fY = p0.fY + scale * (p1.fY - p0.fY);
            scale = 1.0 / (1 - d1 / dist);
            cp2.fX = p6.fX + scale * (p5.fX - p6.fX);
            cp2.fY = p6.fY + scale * (p5.fY - p6.fY);
            // The guess is accepted only if the merged curve at t lands within 0.01 of p3 on both
            // axes.
            geoCore.geoGetPointOnBezierByParam(p0, cp1, cp2, p6, d1 / dist, ref ptmp);
            if (Math.Abs(ptmp.fX - p3.fX) < 0.01 && Math.Abs(ptmp.fY - p3.fY) < 0.01)
            {
                return 1;
            }

            return 0;
        }

        internal static void UDPath_RemoveUselessPoint(ref UDPath pPath)
        {
            geoFPoint p1;
            geoFPoint p2;
            geoFPoint p3;
            geoFPoint p12 = new geoFPoint();
            geoFPoint p31 = new geoFPoint();
            int idx_num;
            int idx = 0;
            int pre = 0;
            int nxt = 0;
            int i;
            int flag;
            int is_changed;

            // With fewer than one triple there is no anchor to remove.
            if (pPath.BezPath.nFPoint < 3)
                return;

            // Each pass looks for the first anchor whose two neighbouring segments can merge,
            // removes it, and starts over. The loop ends after a pass that changes nothing.
            do
            {
                idx_num = pPath.BezPath.nFPoint / 3;
                flag = 0;
                for (i = 0; i < idx_num; i++)
                {
                    idx = 3 * i;
                    p2 = pPath.BezPath.pFPoint[idx];
                    // pre and nxt are the indices of the previous and next anchors, wrapping
                    // around the closed path.
                    pre = (i == 0) ? 3 * (idx_num - 1) : 3 * (i - 1);
                    p1 = pPath.BezPath.pFPoint[pre];
                    nxt = (i == idx_num - 1) ? 0 : 3 * (i + 1);
                    p3 = pPath.BezPath.pFPoint[nxt];
                    // All four checks mean both segments use the straight encoding written by
                    // UDPath_New3, with controls sitting on anchors.
                    if (geoCore.geoIsPointEqual(p1, pPath.BezPath.pFPoint[pre + 1]) != 0
                        && geoCore.geoIsPointEqual(pPath.BezPath.pFPoint[pre + 2], p2) != 0
                        && geoCore.geoIsPointEqual(p2, pPath.BezPath.pFPoint[idx + 1]) != 0
                        && geoCore.geoIsPointEqual(pPath.BezPath.pFPoint[idx + 2], p3) != 0
                    )
                    {
                        //it is a straight line
                        if (IsStraightLineEnableMerge(p1, p2, p3) == 0)
                        {
                            // These straight segments fail the merge test, so this anchor stays
                            // and the scan moves on.
                            continue;
                        }
                        // A straight merge needs no control changes: pre+1 still equals p1 and
                        // idx+2 equals p3, so the joined segment keeps the straight encoding.
                        flag = 1;
                        break;
                    }
                    else if (IsBezierLineEnableMerge(p1, pPath.BezPath.pFPoint[pre + 1],
                        pPath.BezPath.pFPoint[pre + 2], p2, pPath.BezPath.pFPoint[idx + 1],
                        pPath.BezPath.pFPoint[idx + 2], p3, ref p12, ref p31) != 0)
                    {
                        // The merged controls overwrite the previous anchor's outgoing control and
                        // this anchor's incoming-side control, which are the two controls that
                        // survive the removal.
                        pPath.BezPath.pFPoint[pre + 1] = p12;
                        pPath.BezPath.pFPoint[idx + 2] = p31;
                        // Fresh objects are needed for the next test, because the old ones now
                        // belong to the path and IsBezierLineEnableMerge writes into its outputs.
                        p12 = new geoFPoint();
                        p31 = new geoFPoint();
                        flag = 1;
                        break;
                    }
                }
                is_changed = 0;
                if (flag != 0)
                {
                    is_changed = 1;
                    // Anchor 0's incoming control is the path's last point, so it is removed from
                    // the end. After points 1 and 0 are removed, the control left at the front is
                    // moved to the end to restore the anchor-first layout. Example:
                    // [A0,a,b,A1,…,An,c,d] becomes [A1,…,An,c,b].
                    if (idx < 1) //the first point..
                    {
                        UDPath_RemoveAt(ref pPath, pre + 2);
                        UDPath_RemoveAt(ref pPath, idx + 1);
                        UDPath_RemoveAt(ref pPath, idx);
                        geoFPoint ctl = pPath.BezPath.pFPoint[0];
                        UDPath_RemoveAt(ref pPath, 0);
                        geoPointArray.geoFPointArray_Add(ref pPath.BezPath, ctl);
                    }
                    else
                    {
                        // Otherwise the anchor and its two adjacent controls are removed, highest
                        // index first, so the lower indices stay valid.
                        UDPath_RemoveAt(ref pPath, idx + 1);
                        UDPath_RemoveAt(ref pPath, idx);
                        UDPath_RemoveAt(ref pPath, idx - 1);
                    }
                }
            }
            while (is_changed != 0);
        }

        internal static int UDPath_Copy(ref UDPath pDstPath, UDPath pSrcPath)
        {
            // The destination array is re-initialized to the source size, dropping its earlier
            // points; the points are then added one by one in order.
            if (geoPointArray.geoFPointArray_Initialize(ref pDstPath.BezPath, pSrcPath.BezPath.nFPoint) == 0)
            {
                return 0;
            }

            for (int i = 0; i < pSrcPath.BezPath.nFPoint; i++)
            {
                geoPointArray.geoFPointArray_Add(ref pDstPath.BezPath, pSrcPath.BezPath.pFPoint[i]);
            }

            return 1;
        }

        internal static int UDPaths_Alloc(ref UDPaths pPaths, int nAlloc)
        {
            // Unlike the other allocators, this one fills every slot with an empty initialized
            // UDPath, so UDPaths_Copy can write into pPath[i] directly after UDPaths_SetSize.
            if (nAlloc == 0)
            {
                pPaths.nAlloc = 0;
                pPaths.nPath = 0;
                pPaths.pPath = null;

                return 1;
            }

            pPaths.nAlloc = nAlloc;
            pPaths.nPath = 0;
            pPaths.pPath = new UDPath[nAlloc];
            if (pPaths.pPath == null)
                return 0;

            for (int i = 0; i < pPaths.nAlloc; i++)
            {
                pPaths.pPath[i] = new UDPath();
                UDPath_Initialize(ref pPaths.pPath[i], 0);
            }

            return 1;
        }

        internal static void UDPaths_Free(ref UDPaths pPaths)
        {
            // Finalizes all nAlloc slots, not only the nPath in use, since UDPaths_Alloc filled
            // every slot.
            if (pPaths.pPath != null)
            {
                for (int i = 0; i < pPaths.nAlloc; i++)
                {
                    UDPath_Finalize(ref pPaths.pPath[i]);
                }
                pPaths.pPath = null;
            }

            pPaths.nPath = 0;
            pPaths.nAlloc = 0;
        }

        public static int UDPaths_Initialize(ref UDPaths pPaths, int nAlloc)
        {
            if (nAlloc > 0)
            {
                return UDPaths_Alloc(ref pPaths, nAlloc);
            }

            pPaths.pPath = null;
            pPaths.nPath = 0;
            pPaths.nAlloc = 0;

            return 1;
        }

        public static void UDPaths_Finalize(ref UDPaths pPaths)
        {
            UDPaths_Free(ref pPaths);
        }

        internal static int UDPaths_SetSize(ref UDPaths pPaths, int nSize)
        {
            // Grows to exactly nSize. Slots past the old capacity are the empty paths
            // UDPaths_Alloc creates, and old slots are moved by reference.
            if (pPaths.pPath == null)
            {
                if (UDPaths_Alloc(ref pPaths, nSize) == 0)
                {
                    return 0;
                }
            }
            else if (nSize > pPaths.nAlloc)
            {
                int i;
                UDPaths tmpPaths = new UDPaths();
                if (UDPaths_Alloc(ref tmpPaths, nSize) == 0)
                {
                    return 0;
                }

                for (i = 0; i < pPaths.nAlloc; i++)
                {
                    tmpPaths.pPath[i] = pPaths.pPath[i];
                }

                pPaths.pPath = null;
                pPaths.nAlloc = tmpPaths.nAlloc;
                pPaths.pPath = tmpPaths.pPath;
            }

            pPaths.nPath = nSize;
            return 1;
        }

        /// <summary>
        /// Add a new UDPath to paths
        /// </summary>
        internal static int UDPaths_Add(ref UDPaths paths, UDPath pPath)
        {
            // Starts with 10 slots and grows by 10.
            if (paths.pPath == null)
            {
                if (UDPaths_Alloc(ref paths, 10) == 0)
                {
                    return 0;
                }
                if (paths.pPath == null)
                {
                    return 0;
                }
            }
            else if (paths.nPath >= paths.nAlloc)
            {
                UDPaths newpaths = new UDPaths();
                if (UDPaths_Alloc(ref newpaths, paths.nAlloc + 10) == 0)
                {
                    return 0;
                }

                for (int i = 0; i < paths.nAlloc; i++)
                {
                    newpaths.pPath[i] = paths.pPath[i];
                }

                paths.pPath = null;
                paths.nAlloc = newpaths.nAlloc;
                paths.pPath = newpaths.pPath;
            }

            // A clone is stored, so the caller keeps its own path object.
            paths.pPath[paths.nPath] = pPath.Clone();

            paths.nPath++;

            return 1;
        }

        /// <summary>
        /// Remove one UDPath line from paths
        /// </summary>
        internal static void UDPaths_RemoveAt(ref UDPaths pPaths, int iDel)
        {
            // After the removed path is finalized, later paths shift down as clones and the unused
            // last slot is reset to an empty path, so no live data sits beyond nPath.
            if (iDel >= pPaths.nPath)
                return; //index error
            //path free
            UDPath_Finalize(ref pPaths.pPath[iDel]);

            for (int i = iDel + 1; i < pPaths.nPath; i++)
            {
                pPaths.pPath[i - 1] = pPaths.pPath[i].Clone();
            }
            UDPath_Initialize(ref pPaths.pPath[pPaths.nPath - 1], 0);
            pPaths.nPath--;
        }

        internal static void UDPaths_RemoveUselessPoint(ref UDPaths pPaths)
        {
            for (int i = 0; i < pPaths.nPath; i++)
            {
                UDPath_RemoveUselessPoint(ref pPaths.pPath[i]);
            }
        }

        public static UDPaths UDPaths_New()
        {
            UDPaths paths = new UDPaths();
            UDPaths_Initialize(ref paths, 0);
            return paths;
        }

        public static void UDPaths_Delete(ref UDPaths pPaths)
        {
            UDPaths_Finalize(ref pPaths);
        }

        internal static int UDPaths_Copy(ref UDPaths pDstPaths, UDPaths pSrcPaths)
        {
            if (UDPaths_SetSize(ref pDstPaths, pSrcPaths.nPath) == 0)
            {
                return 0;
            }

            for (int i = 0; i < pSrcPaths.nPath; i++)
            {
                if (UDPath_Copy(ref pDstPaths.pPath[i], pSrcPaths.pPath[i]) == 0)
                {
                    return 0;
                }
            }

            return 1;
        }

        internal static void UDPaths_BuildAuxInfo(ref UDPaths pPaths)
        {
            for (int i = 0; i < pPaths.nPath; i++)
            {
                UDPath_BuildAuxInfo(ref pPaths.pPath[i]);
            }
        }

        /// <summary>
        /// The output path will remove the path with smaller than 2
        /// </summary>
        internal static void UDPaths_RemoveSmallPath(ref UDPaths pPaths)
        {
            // A closed path whose broken line has fewer than 3 points, or an open one with fewer
            // than 2, encloses nothing. The i-- rechecks the path that shifted into slot i.
            for (int i = 0; i < pPaths.nPath; i++)
            {
                geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pPaths.pPath[i]);
                if ((pPaths.pPath[i].BezPath.bClosed != 0 && polygon.nFPoint < 3)
                    || (pPaths.pPath[i].BezPath.bClosed == 0 && polygon.nFPoint < 2))
                {
                    UDPath_Finalize(ref pPaths.pPath[i]);
                    UDPaths_RemoveAt(ref pPaths, i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Return 1 if no UDPath crosses itself
        /// </summary>
        internal static int UDPaths_CheckSelfCrossing(UDPaths pPaths)
        {
            // Stops at the first path whose broken line crosses itself.
            for (int i = 0; i < pPaths.nPath; i++)
            {
                geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pPaths.pPath[i]);
                if (geoCore.geoChkPolygonSelfCross(polygon.pFPoint, polygon.nFPoint) != 0)
                {
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Return 1 if all UDPath is closed
        /// </summary>
        internal static int UDPaths_IsClosed(UDPaths pPaths)
        {
            // An empty list counts as closed.
            for (int i = 0; i < pPaths.nPath; i++)
            {
                if (UDPath_IsClosed(pPaths.pPath[i]) == 0)
                {
                    return 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Return the index of the biggest area path in a UDPaths
        /// </summary>
        internal static int UDPaths_FindMaxAreaId(UDPaths pPaths)
        {
            // Returns 0 for fewer than two paths without computing any area. On ties the earliest
            // path wins, because only a strictly larger area replaces it.
            int id = 0;

            if (pPaths.nPath >= 2)
            {
                int i;
                double maxArea = -1.0f;
                for (i = 0; i < pPaths.nPath; i++)
                {
                    geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pPaths.pPath[i]);
                    double area = geoCore.geoGetPolygonArea(polygon.pFPoint, polygon.nFPoint);
                    if (maxArea < area)
                    {
                        maxArea = area;
                        id = i;
                    }
                }
            }

            return id;
        }

        /// <summary>
        /// Revert order of points in all of path to make sure it is correct
        /// </summary>
        internal static void UDPaths_CheckAndRepairOrientation(UDPaths pPaths)
        {
            // The largest path's orientation decides for all paths. If geoChkPolygonOrientation
            // reports 1 for it, every path is reversed and recached, which flips the whole set
            // while keeping outer and hole paths opposite to each other.
            int id = UDPaths_FindMaxAreaId(pPaths);
            geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pPaths.pPath[id]);

            if (geoCore.geoChkPolygonOrientation(polygon.pFPoint, polygon.nFPoint) == 1)
            {
                for (int i = 0; i < pPaths.nPath; i++)
                {
                    UDPath pPath = pPaths.pPath[i];
                    geoBezierPath.geoBezierPathReverse(ref pPath.BezPath.pFPoint, pPath.BezPath.nFPoint);
                    UDPath_BuildAuxInfo(ref pPath);
                }
            }
        }

        /// <summary>
        /// Mark closed paths as outer or inner by their direction, return the number of outer paths
        /// </summary>
        internal static int UDPaths_ClassifyInSideOutSide(UDPaths pPaths)
        {
            // The cached broken line's bClosed doubles as a tag: a closed outline reporting
            // orientation 0 becomes 1 (outer), and any other closed outline becomes 2 (hole). Open
            // outlines keep 0 and are not counted. ConvUDPaths2UDRegions reads these tags back.
            int i;
            int outsideNum = 0;
            for (i = 0; i < pPaths.nPath; i++)
            {
                int direction;
                geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pPaths.pPath[i]);
                direction = geoCore.geoChkPolygonOrientation(polygon.pFPoint, polygon.nFPoint);
                if (polygon.bClosed != 0)
                {
                    if (direction == 0) //outer
                        polygon.bClosed = 1;
                    else
                        polygon.bClosed = 2; // inner
                }
                if (polygon.bClosed == 1)
                    outsideNum++;
            }

            return outsideNum;
        }

        public static void UDPathsSet_FreeAllMem(ref UDPathsSet pPathsSet)
        {
            // Finalizes the first nPaths path lists of the set; the set's own array is left as it
            // is.
            for (int i = 0; i < pPathsSet.nPaths; ++i)
            {
                UDPaths pPaths = pPathsSet.pPaths[i];

                UDPaths_Finalize(ref pPaths);
            }
        }

        public static void UDRegion_Initialize(ref UDRegion pRegion)
        {
            if (pRegion == null)
                return;

            // A region starts with an empty outside path, no holes and id 0.
            UDPath_Initialize(ref pRegion.OutsidePath, 0);
            UDPaths_Initialize(ref pRegion.InsidePaths, 0);
            pRegion.id = 0;
        }

        public static void UDRegion_Finalize(ref UDRegion pRegion)
        {
            if (pRegion == null)
                return;

            UDPath_Finalize(ref pRegion.OutsidePath);
            UDPaths_Finalize(ref pRegion.InsidePaths);
        }

        public static UDRegion UDRegion_New()
        {
            UDRegion region = new UDRegion();
            UDRegion_Initialize(ref region);

            return region;
        }

        public static void UDRegion_Delete(ref UDRegion pRegion)
        {
            if (pRegion == null)
                return;

            UDRegion_Finalize(ref pRegion);
        }

        internal static UDRegion UDRegion_Copy(UDRegion pOrg)
        {
            // Copies through UDPath_Copy and UDPaths_Copy; if either fails, the partial copy is
            // discarded and null is returned.
            UDRegion pNew = UDRegion_New();
            pNew.id = pOrg.id;

            if (UDPath_Copy(ref pNew.OutsidePath, pOrg.OutsidePath) == 0)
            {
                UDRegion_Delete(ref pNew);
                return null;
            }

            if (UDPaths_Copy(ref pNew.InsidePaths, pOrg.InsidePaths) == 0)
            {
                UDRegion_Delete(ref pNew);
                return null;
            }

            return pNew;
        }

        internal static void UDRegion_RemoveUselessPoint(UDRegion pRegion)
        {
            UDPath_RemoveUselessPoint(ref pRegion.OutsidePath);
            UDPaths_RemoveUselessPoint(ref pRegion.InsidePaths);
        }

        /// <summary>
        /// remove the holes of UDRegion which have no area
        /// </summary>
        internal static void UDRegion_CorrectChildren(ref UDRegion pRegion)
        {
            // Removes holes whose broken-line area is below FLOATERROR. The i-- rechecks the hole
            // that shifted into slot i.
            for (int i = 0; i < pRegion.InsidePaths.nPath; i++)
            {
                geoFPolygonArray polygon = UDPath_GetBrokenLine(ref pRegion.InsidePaths.pPath[i]);
                if (geoCore.geoGetPolygonArea(polygon.pFPoint, polygon.nFPoint) < FLOATERROR)
                {
                    UDPath_Finalize(ref pRegion.InsidePaths.pPath[i]);
                    UDPaths_RemoveAt(ref pRegion.InsidePaths, i);
                    i--;
                }
            }
        }

        internal static void UDRegion_BuildAuxInfo(ref UDRegion pRegion)
        {
            UDPath_BuildAuxInfo(ref pRegion.OutsidePath);
            for (int i = 0; i < pRegion.InsidePaths.nPath; i++)
            {
                UDPath_BuildAuxInfo(ref pRegion.InsidePaths.pPath[i]);
            }
        }

        internal static void UDRegion_CleanAuxInfo(ref UDRegion pRegion)
        {
            UDPath_CleanAuxInfo(ref pRegion.OutsidePath);
            for (int i = 0; i < pRegion.InsidePaths.nPath; i++)
            {
                UDPath_CleanAuxInfo(ref pRegion.InsidePaths.pPath[i]);
            }
        }

        /// <summary>
        /// A region's box is its outside path's box, since the holes lie within it.
        /// </summary>
        internal static geoFRect UDRegion_GetBBox(ref UDRegion pRegion)
        {
            return UDPath_GetBBox(ref pRegion.OutsidePath);
        }

        /// <summary>
        /// Puts the outside path and the holes in opposite directions: the outside path is reversed
        /// when the orientation check reports 1, and each hole when it reports 0. Each reversed
        /// path's cache is cleared, so the next getter rebuilds it from the new point order.
        /// </summary>
        internal static void UDRegion_SetPathOrientation(ref UDRegion pRegion)
        {
            int i;
            UDPath pPath = pRegion.OutsidePath;
            geoFPolygonArray pPolygon = UDPath_GetBrokenLine(ref pPath);

            if (1 == geoCore.geoChkPolygonOrientation(pPolygon.pFPoint, pPolygon.nFPoint))
            {
                geoBezierPath.geoBezierPathReverse(ref pPath.BezPath.pFPoint, pPath.BezPath.nFPoint);
                UDPath_CleanAuxInfo(ref pPath);
            }

            for (i = 0; i < pRegion.InsidePaths.nPath; i++)
            {
                pPath = pRegion.InsidePaths.pPath[i];
                pPolygon = UDPath_GetBrokenLine(ref pPath);
                if (geoCore.geoChkPolygonOrientation(pPolygon.pFPoint, pPolygon.nFPoint) == 0)
                {
                    geoBezierPath.geoBezierPathReverse(ref pPath.BezPath.pFPoint, pPath.BezPath.nFPoint);
                    UDPath_CleanAuxInfo(ref pPath);
                }
            }
        }

        /// <summary>
        /// Allocates empty slots only. Unlike UDPaths_Alloc it creates no regions, so callers must
        /// fill every slot they count.
        /// </summary>
        internal static int UDRegions_Alloc(UDRegions pRegions, int nAlloc)
        {
            if (pRegions == null)
            {
                return 1;
            }

            if (nAlloc == 0)
            {
                pRegions.nAlloc = 0;
                pRegions.nRegion = 0;
                pRegions.pRegion = null;

                return 1;
            }

            pRegions.nAlloc = nAlloc;
            pRegions.nRegion = 0;
            pRegions.pRegion = new UDRegion[nAlloc];
            if (pRegions.pRegion == null)
                return 0;

            return 1;

        }

        internal static void UDRegions_Free(ref UDRegions pRegions)
        {
            if (pRegions == null)
            {
                return;
            }

            // Drops the array only; the regions are not finalized here, which is
            // UDRegions_FreeAllMem's job.
            if (pRegions.pRegion != null)
            {
                pRegions.pRegion = null;
            }
            pRegions.nRegion = 0;
            pRegions.nAlloc = 0;
        }

        public static int UDRegions_Initialize(ref UDRegions pRegions, int nAlloc)
        {
            if (pRegions == null)
            {
                return 1;
            }

            // The list id is reset as well; callers that need an id set it after initializing.
            pRegions.id = 0;
            if (nAlloc > 0)
            {
                return UDRegions_Alloc(pRegions, nAlloc);
            }

            pRegions.pRegion = null;
            pRegions.nRegion = 0;
            pRegions.nAlloc = 0;

            return 1;
        }

        public static void UDRegions_Finalize(ref UDRegions pRegions)
        {
            if (pRegions == null)
            {
                return;
            }

            UDRegions_Free(ref pRegions);
        }

        internal static int UDRegions_SetSize(ref UDRegions pRegions, int nSize)
        {
            if (pRegions == null)
            {
                return 1;
            }

            // Grows to exactly nSize when needed. New slots are null and the count is set to
            // nSize, so callers must fill each new slot before use.
            if (pRegions.pRegion == null)
            {
                if (UDRegions_Alloc(pRegions, nSize) == 0)
                {
                    return 0;
                }
            }
            else if (nSize > pRegions.nAlloc)
            {
                int i;

                UDRegions tmpRegions = new UDRegions();
                if (UDRegions_Alloc(tmpRegions, nSize) == 0)
                {
                    return 0;
                }

                for (i = 0; i < pRegions.nAlloc; i++)
                {
                    tmpRegions.pRegion[i] = pRegions.pRegion[i];
                }

                pRegions.pRegion = null;
                pRegions.nAlloc = tmpRegions.nAlloc;
                pRegions.pRegion = tmpRegions.pRegion;
            }

            pRegions.nRegion = nSize;
            return 1;
        }

        public static int UDRegions_Add(ref UDRegions regions, UDRegion pRegion)
        {
            if (regions == null)
                return 1;

            // A clone of the region is stored, so the caller's object stays separate from the
            // list. The list starts at 10 slots and grows by 10.
            if (regions.pRegion == null)
            {
                if (UDRegions_Alloc(regions, 10) == 0)
                    return 0;
                if (regions.pRegion == null)
                    return 0;
            }
            else if (regions.nRegion >= regions.nAlloc)
            {
                UDRegions newregions = new UDRegions();
                if (UDRegions_Alloc(newregions, regions.nAlloc + 10) == 0)
                {
                    return 0;
                }
                for (int i = 0; i < regions.nAlloc; ++i)
                {
                    newregions.pRegion[i] = regions.pRegion[i];
                }

                regions.pRegion = null;
                regions.nAlloc = newregions.nAlloc;
                regions.pRegion = newregions.pRegion;
            }

            regions.pRegion[regions.nRegion] = pRegion.Clone();
            regions.nRegion++;
            return 1;

        }

        internal static int UDRegions_InsertAt(ref UDRegions pRegions, int iIns, UDRegion pRegion)
        {
            if (pRegions == null)
                return 1;

            // Grows by 50 when full. Inserting at nRegion appends, and the region is stored as a
            // clone.
            if (iIns > pRegions.nRegion)
                return 1;

            if (pRegions.nRegion >= pRegions.nAlloc)
            {
                UDRegions pTmpRegions = new UDRegions();
                if (UDRegions_Alloc(pTmpRegions, pRegions.nAlloc + 50) == 0)
                {
                    return 0;
                }

                int i = 0;
                for (; i < iIns; ++i)
                {
                    pTmpRegions.pRegion[i] = pRegions.pRegion[i];
                }

                for (i = iIns; i < pRegions.nRegion; ++i)
                {
                    pTmpRegions.pRegion[i + 1] = pRegions.pRegion[i];
                }

                pRegions.pRegion = null;
                pRegions.nAlloc = pTmpRegions.nAlloc;
                pRegions.pRegion = pTmpRegions.pRegion;
            }
            else
            {
                for (int i = pRegions.nRegion - 1; i >= iIns; --i)
                {
                    pRegions.pRegion[i + 1] = pRegions.pRegion[i];
                }
            }

            pRegions.pRegion[iIns] = pRegion.Clone();

            pRegions.nRegion++;
            return 1;
        }

        internal static void UDRegions_RemoveAt(ref UDRegions pRegions, int iDel)
        {
            if (pRegions == null)
                return;

            // The removed region is not deleted; callers delete it themselves when they own it.
            if (iDel >= pRegions.nRegion)
                return;

            for (int i = iDel + 1; i < pRegions.nRegion; ++i)
            {
                pRegions.pRegion[i - 1] = pRegions.pRegion[i];
            }
            pRegions.nRegion--;
        }

        internal static void UDRegions_RemoveAll(ref UDRegions pRegions)
        {
            if (pRegions == null)
                return;
            // Only the count is reset. The array keeps its references, which lets callers hand
            // regions on to an output list without them being freed.
            pRegions.nRegion = 0;
        }

        public static UDRegions UDRegions_New()
        {
            UDRegions regions = new UDRegions();
            if (regions == null)
                return null;

            UDRegions_Initialize(ref regions, 0);

            return regions;
        }

        public static void UDRegions_Delete(ref UDRegions pRegions)
        {
            if (pRegions == null)
                return;

            UDRegions_Finalize(ref pRegions);
        }

        internal static void UDRegions_RemoveUselessPoint(UDRegions pRegions)
        {
            for (int i = 0; i < pRegions.nRegion; i++)
            {
                UDRegion_RemoveUselessPoint(pRegions.pRegion[i]);
            }
        }

        /// <summary>
        /// remove the holes which have no area from every region
        /// </summary>
        internal static void UDRegions_CorrectChildren(ref UDRegions pRegions)
        {
            for (int i = 0; i < pRegions.nRegion; i++)
            {
                UDRegion_CorrectChildren(ref pRegions.pRegion[i]);
            }
        }

        internal static geoFRect UDRegions_GetBBox(UDRegions pRegions)
        {
            geoFRect BBox = new geoFRect();
            geoFRect tmpBBox = new geoFRect();
            geoFRect nowBBox = new geoFRect();
            // Unites the outside-path boxes of all regions. Region 0 is read first, so the list
            // must not be empty.
            BBox = UDRegion_GetBBox(ref pRegions.pRegion[0]);
            for (int i = 1; i < pRegions.nRegion; i++)
            {
                tmpBBox = UDRegion_GetBBox(ref pRegions.pRegion[i]);
                geoCore.geoUnionRect(BBox, tmpBBox, ref nowBBox);
                BBox = nowBBox;
            }
            return BBox;
        }

        public static void UDRegions_FreeAllMem(ref UDRegions pRegions)
        {
            // Deletes the first nRegion regions, then drops the array. Callers that have passed
            // regions on set nRegion to 0 beforehand, so those regions are left alone.
            for (int i = 0; i < pRegions.nRegion; ++i)
            {
                UDRegion pRegion = pRegions.pRegion[i];

                UDRegion_Delete(ref pRegion);
            }
            UDRegions_Finalize(ref pRegions);
        }

        public static int UDRegionsSet_Alloc(ref UDRegionsSet pRegionsSet, int nAlloc)
        {
            if (pRegionsSet == null)
            {
                return 1;
            }

            // Same allocation pattern as UDRegions_Alloc: empty slots, and a return of 1 also for
            // null input.
            if (nAlloc == 0)
            {
                pRegionsSet.nAlloc = 0;
                pRegionsSet.nRegions = 0;
                pRegionsSet.pRegions = null;
                return 1;
            }

            pRegionsSet.nAlloc = nAlloc;
            pRegionsSet.nRegions = 0;
            pRegionsSet.pRegions = new UDRegions[nAlloc];
            if (pRegionsSet.pRegions == null)
            {
                return 0;
            }

            return 1;
        }

        public static void UDRegionsSet_Free(ref UDRegionsSet pRegionsSet)
        {
            if (pRegionsSet == null)
            {
                return;
            }

            if (pRegionsSet.pRegions != null)
            {
                pRegionsSet.pRegions = null;
            }
            pRegionsSet.nRegions = 0;
            pRegionsSet.nAlloc = 0;
        }

        public static int UDRegionsSet_Initialize(ref UDRegionsSet pRegionsSet, int nAlloc)
        {
            if (pRegionsSet == null)
            {
                return 1;
            }

            return UDRegionsSet_Alloc(ref pRegionsSet, nAlloc);
        }

        public static void UDRegionsSet_Finalize(ref UDRegionsSet pRegionsSet)
        {
            if (pRegionsSet == null)
            {
                return;
            }

            UDRegionsSet_Free(ref pRegionsSet);
        }

        public static int UDRegionsSet_SetSize(ref UDRegionsSet pRegionsSet, int nSize)
        {
            if (pRegionsSet == null)
            {
                return 1;
            }

            if (pRegionsSet.pRegions == null)
            {
                if (UDRegionsSet_Alloc(ref pRegionsSet, nSize) == 0)
                {
                    return 0;
                }
            }
            else if (nSize > pRegionsSet.nAlloc)
            {
                int i;
                UDRegionsSet tmpRegionsSet = new UDRegionsSet();
                if (UDRegionsSet_Alloc(ref tmpRegionsSet, nSize) == 0)
                {
                    return 0;
                }

                for (i = 0; i < pRegionsSet.nAlloc; i++)
                {
                    tmpRegionsSet.pRegions[i] = pRegionsSet.pRegions[i];
                }

                pRegionsSet.pRegions = null;
                pRegionsSet.nAlloc = tmpRegionsSet.nAlloc;
                pRegionsSet.pRegions = tmpRegionsSet.pRegions;
            }

            pRegionsSet.nRegions = nSize;

            return 1;
        }

        public static int UDRegionsSet_Add(ref UDRegionsSet regionsSet, UDRegions pRegions)
        {
            if (regionsSet == null)
                return 1;

            // Stores a clone of the region list; the set starts at 10 slots and grows by 10.
            if (regionsSet.pRegions == null)
            {
                if (UDRegionsSet_Alloc(ref regionsSet, 10) == 0)
                    return 0;
                if (regionsSet.pRegions == null)
                    return 0;
            }
            else if (regionsSet.nRegions >= regionsSet.nAlloc)
            {
                UDRegionsSet newRegionsSet = new UDRegionsSet();
                if (UDRegionsSet_Alloc(ref newRegionsSet, regionsSet.nAlloc + 10) == 0)
                {
                    return 0;
                }
                for (int i = 0; i < regionsSet.nAlloc; ++i)
                {
                    newRegionsSet.pRegions[i] = regionsSet.pRegions[i];
                }

                regionsSet.pRegions = null;
                regionsSet.nAlloc = newRegionsSet.nAlloc;
                regionsSet.pRegions = newRegionsSet.pRegions;
            }

            regionsSet.pRegions[regionsSet.nRegions] = pRegions.Clone();
            regionsSet.nRegions++;
            return 1;
        }

        public static int UDRegionsSet_InsertAt(ref UDRegionsSet pRegionsSet, int iIns, UDRegions pRegions)
        {
            if (pRegionsSet == null)
                return 1;

            if (iIns > pRegionsSet.nRegions)
                return 1;

            // Grows by 50 when full; the list is stored as a clone.
            if (pRegionsSet.nRegions >= pRegionsSet.nAlloc)
            {
                UDRegionsSet pTmpRegionsSet = new UDRegionsSet();
                if (UDRegionsSet_Alloc(ref pTmpRegionsSet, pRegionsSet.nAlloc + 50) == 0)
                {
                    return 0;
                }

                int i = 0;
                for (; i < iIns; ++i)
                {
                    pTmpRegionsSet.pRegions[i] = pRegionsSet.pRegions[i];
                }

                for (i = iIns; i < pRegionsSet.nRegions; ++i)
                {
                    pTmpRegionsSet.pRegions[i + 1] = pRegionsSet.pRegions[i];
                }

                pRegionsSet.pRegions = null;
                pRegionsSet.nAlloc = pTmpRegionsSet.nAlloc;
                pRegionsSet.pRegions = pTmpRegionsSet.pRegions;
            }
            else
            {
                for (int i = pRegionsSet.nRegions - 1; i >= iIns; --i)
                {
                    pRegionsSet.pRegions[i + 1] = pRegionsSet.pRegions[i];
                }
            }

            pRegionsSet.pRegions[iIns] = pRegions.Clone();

            pRegionsSet.nRegions++;

            return 1;
        }

        public static void UDRegionsSet_RemoveAt(ref UDRegionsSet pRegionsSet, int iDel)
        {
            if (pRegionsSet == null)
                return;

            if (iDel >= pRegionsSet.nRegions)
                return;

            for (int i = iDel + 1; i < pRegionsSet.nRegions; ++i)
            {
                pRegionsSet.pRegions[i - 1] = pRegionsSet.pRegions[i];
            }

            pRegionsSet.nRegions--;
        }

        public static void UDRegionsSet_RemoveAll(ref UDRegionsSet pRegionsSet)
        {
            if (pRegionsSet == null)
            {
                return;
            }

            pRegionsSet.nRegions = 0;
        }

        public static UDRegionsSet UDRegionsSet_New()
        {
            UDRegionsSet regionsSet = new UDRegionsSet();
            if (regionsSet == null)
            {
                return null;
            }

            UDRegionsSet_Initialize(ref regionsSet, 0);

            return regionsSet;
        }

        public static void UDRegionsSet_Delete(ref UDRegionsSet pRegionsSet)
        {
            if (pRegionsSet == null)
            {
                return;
            }

            UDRegionsSet_Finalize(ref pRegionsSet);
        }

        public static void UDRegionsSet_FreeAllMem(ref UDRegionsSet pRegionSet)
        {
            // Deletes every region of every list, then each list, then the set's array.
            for (int i = 0; i < pRegionSet.nRegions; ++i)
            {
                UDRegions pRegions = pRegionSet.pRegions[i];

                for (int j = 0; j < pRegions.nRegion; ++j)
                {
                    UDRegion pRegion = pRegions.pRegion[j];

                    UDRegion_Delete(ref pRegion);
                }

                UDRegions_Delete(ref pRegions);
            }

            UDRegionsSet_Finalize(ref pRegionSet);
        }

        internal static int UDPathList_Alloc(ref UDPathList pathlist, int nAlloc)
        {
            if (pathlist == null)
            {
                return 1;
            }

            // Same pattern as the other allocators; slots start out null.
            if (nAlloc == 0)
            {
                pathlist.nAlloc = nAlloc;
                pathlist.nPath = 0;
                pathlist.pPath = null;
                return 1;
            }

            pathlist.nAlloc = nAlloc;
            pathlist.nPath = 0;

            pathlist.pPath = new UDPath[nAlloc];
            if (pathlist.pPath == null)
            {
                return 0;
            }
            return 1;
        }

        internal static void UDPathList_Free(ref UDPathList pathlist)
        {
            if (pathlist == null)
            {
                return;
            }

            if (pathlist.pPath != null)
            {
                pathlist.pPath = null;
            }
            pathlist.nPath = 0;
            pathlist.nAlloc = 0;
        }

        internal static int UDPathList_Initialize(ref UDPathList pathlist, int nAlloc)
        {
            if (pathlist == null)
            {
                return 1;
            }

            if (nAlloc > 0)
            {
                return UDPathList_Alloc(ref pathlist, nAlloc);
            }

            pathlist.nAlloc = 0;
            pathlist.nPath = 0;
            pathlist.pPath = null;

            return 1;
        }

        internal static void UDPathList_Finalize(ref UDPathList pathlist)
        {
            if (pathlist == null)
            {
                return;
            }

            UDPathList_Free(ref pathlist);
        }

        internal static void UDPathList_RemoveAll(ref UDPathList pathlist)
        {
            if (pathlist == null)
            {
                return;
            }
            pathlist.nPath = 0;
        }

        internal static void UDPathList_RemoveAt(ref UDPathList pathlist, int iDel)
        {
            if (pathlist == null)
            {
                return;
            }


            if (iDel >= pathlist.nPath)
            {
                return;
            }

            for (int i = iDel + 1; i < pathlist.nPath; i++)
            {
                pathlist.pPath[i - 1] = pathlist.pPath[i];
            }
            pathlist.nPath--;
        }

        internal static int UDPathList_Add(ref UDPathList pathlist, UDPath pPath)
        {
            if (pathlist == null)
            {
                return 1;
            }

            if (pathlist.pPath == null)
            {
                if (UDPathList_Alloc(ref pathlist, 10) == 0)
                {
                    return 0;
                }
                if (pathlist.pPath == null)
                { return 0; }
            }
            else if (pathlist.nPath >= pathlist.nAlloc)
            {
                UDPathList newlist = new UDPathList();
                if (UDPathList_Alloc(ref newlist, pathlist.nAlloc + 10) == 0)
                {
                    return 0;
                }

                for (int i = 0; i < pathlist.nAlloc; i++)
                {
                    newlist.pPath[i] = pathlist.pPath[i];
                }

                pathlist.pPath = null;
                pathlist.nAlloc = newlist.nAlloc;
                pathlist.pPath = newlist.pPath;
            }

            // A clone is stored; the stitching code deletes its own path-list entries when it
            // finishes.
            pathlist.pPath[pathlist.nPath] = pPath.Clone();
            pathlist.nPath++;
            return 1;
        }
        internal static void UDPathList_RemoveEmptyPath(ref UDPathList pathlist)
        {
            // Drops paths whose broken line has fewer than 2 points. The i-- rechecks the slot
            // after the shift.
            for (int i = 0; i < pathlist.nPath; i++)
            {
                UDPath path = pathlist.pPath[i];
                if (UDPath_GetBrokenLine(ref path).nFPoint < 2)
                {
                    UDPath_Delete(ref path);
                    UDPathList_RemoveAt(ref pathlist, i);
                    i--;
                }
            }
        }

        /// <summary>
        /// determine whether each line of a path is inner or outer of another path
        /// </summary>
        internal static void SetLineProperty(ref UDPolygon[] pl1, int nSize1, UDPolygon[] pl2, UDPath[] path2, int nSize2)
        {
            int i, j, k;
            int lp;
            UDLine pLin, p1;
            int result_cnt;
            geoFPoint pt = new geoFPoint();

            // Gives each line of every polygon in pl1 a position code relative to the shape in
            // pl2, where pl2[0] is the outer path and the rest are holes. Each pl1 polygon is
            // walked from its last line backwards.
            for (i = 0; i < nSize1; i++)
            {
                lp = 0;
                for (k = pl1[i].nLine - 1; k >= 0; --k)
                {
                    pLin = pl1[i].pLine[k];
                    // Lines whose ids are consecutive skip the coinciding-edge search and keep the
                    // lp found for the line after them, unless lp is still 0. For an unsplit
                    // segment from UDPolygon_FromUDPath, that line is the one sharing its end
                    // vertex.
                    if (pLin.sid + 1 != pLin.eid)
                    {
                        lp = 0;
                        result_cnt = 0;
                        for (j = 0; j < nSize2 && result_cnt == 0; j++)
                        {
                            for (int n = 0; n < pl2[j].nLine; n++)
                            {
                                p1 = pl2[j].pLine[n];
                                if (UDLine_IsSameLine(pLin, p1) != 0)
                                {
                                    // A match in pl2[0] marks the line as on the other shape's
                                    // outer edge, and a match in any later polygon marks it as on
                                    // a hole edge. result_cnt stops the search at the first match.
                                    if (j == 0)
                                    {
                                        lp = LINE_POS_OnOutEdge;
                                        result_cnt = 1;
                                        break;
                                    }
                                    else
                                    {
                                        lp = LINE_POS_OnHoleEdge;
                                        result_cnt = 1;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Otherwise the line's midpoint decides. A piece split at every crossing does
                    // not cross the other boundary inside itself, so one sample classifies the
                    // whole piece.
                    if (lp == 0)
                    {
                        if ((pLin.lp & LINE_TYPE_BEZIER) == 0) //straight line
                        {
                            geoCore.geoGetPointOnLineByParam(pLin.sp, pLin.ep, 0.5, ref pt);
                        }
                        else //bezier line
                        {
                            geoCore.geoGetPointOnBezierByParam(pLin.sp, pLin.c1p, pLin.c2p, pLin.ep, 0.5, ref pt);
                        }
                        int res = UDPolygon_ChkPointIn(pl2[0], pt); //res==1 in outer polygon
                        // Any error set during the point test stops classification at once.
                        if (g_union_divide_err_value != 0)
                            return;
                        // A point outside or on the other outer boundary (result 0 or -1) counts
                        // as Outer. A point inside it makes the line Inner, unless the midpoint is
                        // inside one of the other shape's holes.
                        if (res != 1) //outer polygon
                        {
                            lp = LINE_POS_Outer;
                        }
                        else
                        {
                            lp = LINE_POS_Inner;
                            j = 1;
                            for (; j < nSize2; ++j)
                            {
                                res = UDPolygon_ChkPointIn(pl2[j], pt);
                                if (g_union_divide_err_value != 0)
                                    return;
                                if (res == 1)
                                {
                                    lp = LINE_POS_Hole;
                                    break;
                                }
                            }
                        }
                    }
                    // Only the position bits change; the type bit is kept.
                    pl1[i].pLine[k].lp = (pLin.lp & (~LINE_POS_MASK)) | lp;
                }
            }
        }

        internal static int AddCrossPoint(ref UDPolygon pPolygon, int iIns, double[] t, int[] id, int nCross)
        {
            UDLine pSLin = new UDLine();
            UDLine pILin = new UDLine();
            double d1 = 0.0;

            // Splits line iIns at nCross ascending parameters, giving each crossing its id.
            // Returns 0 when nothing needed splitting.
            if (nCross < 1)
            {
                return 0;
            }

            pSLin = pPolygon.pLine[iIns];
            int i;
            // A crossing at the start is not a split. The start vertex, and the previous line's
            // end (wrapping to the last line), take the crossing id, and the parameter is dropped.
            if (Math.Abs(t[0]) < FLOATERROR)
            {
                if (iIns > 0)
                {
                    pPolygon.pLine[iIns - 1].eid = id[0];
                }
                else
                {
                    pPolygon.pLine[pPolygon.nLine - 1].eid = id[0];
                }
                pPolygon.pLine[iIns].sid = id[0];
                for (i = 1; i < nCross; ++i)
                {
                    t[i - 1] = t[i];
                    id[i - 1] = id[i];
                }
                nCross--;

                if (nCross < 1)
                {
                    return 0;
                }
            }
            if (Math.Abs(t[nCross - 1] - 1.0) < FLOATERROR)
            {
                if (iIns + 1 < pPolygon.nLine)
                {
                    pPolygon.pLine[iIns + 1].sid = id[nCross - 1];
                }
                else
                {
                    pPolygon.pLine[0].sid = id[nCross - 1];
                }
                pPolygon.pLine[iIns].eid = id[nCross - 1];
                nCross--;
                if (nCross < 1)
                {
                    return 0;
                }
            }
            int cur_id, next_id;
            // Pieces are inserted before the original line, which ends up as the last piece. Each
            // parameter is rescaled to the part still unsplit as (a − d1)/(1 − d1).
            if ((pSLin.lp & LINE_TYPE_BEZIER) == 0) //straight line
            {
                geoFPoint s = new geoFPoint();
                geoFPoint r = new geoFPoint();
                s = pSLin.sp;
                // Example on (0,0)→(8,0) with t 0.25 and 0.5. The first cut at 0.25 gives (2,0).
                // The second uses (0.5 − 0.25)/0.75 = 1/3 of (2,0)→(8,0), giving (4,0). The pieces
                // are (0,0)→(2,0) and (2,0)→(4,0), and the original becomes (4,0)→(8,0).
                for (i = 0; i < nCross; ++i)
                {
                    cur_id = (i == 0) ? pSLin.sid : id[i - 1];
                    next_id = id[i];
                    // Equal neighbouring ids would give a zero-length piece, so that parameter is
                    // skipped.
                    if (cur_id == next_id) //invalid..
                        continue;
                    UDLine[] pline = UDLine_New(1);
                    if (pline == null)
                    {
                        return 0;
                    }
                    pILin = pline[0];
                    double a = t[i];
                    geoCore.geoGetPointOnLineByParam(s, pSLin.ep, (a - d1) / (1 - d1), ref r);
                    UDLine_SetSEPoint(ref pILin, s, null, null, r, cur_id, next_id);
                    // Inserting at iIns + i keeps the pieces in order and pushes the original line
                    // one slot right each time.
                    UDPolygon_InsertAt(ref pPolygon, iIns + i, pILin);

                    s = r.Clone();
                    d1 = a;
                }
                // The original line becomes the last piece, running from the last cut to its old
                // end and keeping its end id.
                UDLine_SetSEPoint(ref pSLin, s, null, null, pSLin.ep, id[nCross - 1], pSLin.eid);
            }
            else //bezier line
            {
                geoFPoint bp0 = new geoFPoint();
                geoFPoint bc1 = new geoFPoint();
                geoFPoint bc2 = new geoFPoint();
                geoFPoint bp1 = new geoFPoint();
                geoFPoint bc3 = new geoFPoint();
                geoFPoint bc4 = new geoFPoint();
                geoFPoint bp2 = new geoFPoint();
                geoFPoint bc5 = new geoFPoint();
                bp0 = pSLin.sp;
                bc1 = pSLin.c1p;
                bc2 = pSLin.c2p;
                for (i = 0; i < nCross; ++i)
                {
                    cur_id = (i == 0) ? pSLin.sid : id[i - 1];
                    next_id = id[i];
                    if (cur_id == next_id) //invalid..
                        continue;
                    UDLine[] pline = UDLine_New(1);
                    if (pline == null)
                    {
                        return 0;
                    }
                    pILin = pline[0];
                    double a = t[i];
                    // geoDivideBezier returns the left piece's controls, the cut point and the
                    // remaining curve's controls. The remaining curve is the one cut next.
                    geoCore.geoDivideBezier(bp0, bc1, bc2, pSLin.ep, (a - d1) / (1 - d1), ref bc3, ref bc4, ref bp1, ref bc5, ref bp2);
                    UDLine_SetSEPoint(ref pILin, bp0, bc3, bc4, bp1, cur_id, next_id);
                    UDPolygon_InsertAt(ref pPolygon, iIns + i, pILin);

                    bp0 = bp1.Clone();
                    bc1 = bc5.Clone();
                    bc2 = bp2.Clone();
                    d1 = a;
                }
                UDLine_SetSEPoint(ref pSLin, bp0, bc1, bc2, pSLin.ep, id[nCross - 1], pSLin.eid);
            }
            return 1;
        }

        /// <summary>
        /// Plain ascending order for crossing parameters.
        /// </summary>
        internal static int param_less(double s1, double s2)
        {
            if (s1 < s2)
                return -1;
            if (s1 > s2)
                return 1;
            return 0;
        } // end of param_less().

        internal static int Polygon_AddCrossPoint(ref UDPolygon pPolygon, int iIns, double[] s, int[] id, int nCross)
        {
            double[] ps = new double[MAX_CROSS_POINT_NUM];
            int[] pid = new int[MAX_CROSS_POINT_NUM];

            int i, j;

            // Parameters are copied and sorted ascending. Each id is then found by locating its
            // parameter in the unsorted array, so ids follow their crossings; equal parameters
            // take the first matching id.
            for (i = 0; i < nCross; ++i)
                ps[i] = s[i];

            Array.Sort(ps, 0, nCross, new DoubleComparer(new DoubleCompare(param_less)));

            // adjust partition id.
            for (i = 0; i < nCross; ++i)
            {
                for (j = 0; j < nCross; ++j)
                {
                    if (geoCore.FLOAT_EQUAL(ps[i], s[j]) != 0)
                    {
                        pid[i] = id[j];
                        break;
                    }
                }
            }

            return AddCrossPoint(ref pPolygon, iIns, ps, pid, nCross);
        }

        internal static int InsertCrossPointToPolygon(UDPolygon pPolygon1, UDPolygon pPolygon2, int iLineIdx1, int iLineIdx2)
        {
            double[] s = new double[MAX_CROSS_POINT_NUM];
            double[] t = new double[MAX_CROSS_POINT_NUM];
            int[] id = new int[MAX_CROSS_POINT_NUM];
            int result;

            geoFPoint pt = new geoFPoint();
            geoFPoint pt1 = new geoFPoint();
            int i;

            UDLine pl1 = pPolygon1.pLine[iLineIdx1];
            UDLine pl2 = pPolygon2.pLine[iLineIdx2];
            // Lines that already share an endpoint id meet at a vertex or crossing both polygons
            // know, so they are not intersected again. This also keeps a pair from being split
            // twice at the same crossing.
            if (pl1.sid == pl2.sid || pl1.sid == pl2.eid || pl1.eid == pl2.sid || pl1.eid == pl2.eid)
            {
                return 0;
            }

            if ((pl1.lp & LINE_TYPE_BEZIER) == 0)
            {
                if ((pl2.lp & LINE_TYPE_BEZIER) == 0)
                {
                    result = geoCore.geoGetLSegLSegCrossParam(pl1.sp, pl1.ep,
                        pl2.sp, pl2.ep, ref s, ref t);
                }
                else
                {
                    // The Bézier–line routine takes the curve first, so the output arrays are
                    // swapped to keep s on pl1 and t on pl2.
                    result = geoCore.geoGetBezierLSegCrossParam(pl2.sp, pl2.c1p, pl2.c2p, pl2.ep,
                        pl1.sp, pl1.ep, ref t, ref s);
                }
            }
            else
            {
                if ((pl2.lp & LINE_TYPE_BEZIER) == 0)
                {
                    result = geoCore.geoGetBezierLSegCrossParam(pl1.sp, pl1.c1p, pl1.c2p, pl1.ep,
                        pl2.sp, pl2.ep, ref s, ref t);
                }
                else
                {
                    result = geoBezierIntersect.geoGetBezierBezierCrossParam(pl1.sp, pl1.c1p, pl1.c2p, pl1.ep,
                        pl2.sp, pl2.c1p, pl2.c2p, pl2.ep, ref s, ref t);
                }
            }

            if (result == 0)
            {
                return 0;
            }

            // Crossings whose points round to an end of either line are snapped to parameter 0 or
            // 1, so AddCrossPoint renames that vertex instead of cutting a tiny piece.
            for (i = 0; i < result; ++i)
            {
                if ((pl1.lp & LINE_TYPE_BEZIER) == 0)
                {
                    if ((pl2.lp & LINE_TYPE_BEZIER) == 0)
                    {
                        geoCore.geoGetPointOnLineByParam(pl1.sp, pl1.ep, s[i], ref pt);
                        geoCore.geoGetPointOnLineByParam(pl2.sp, pl2.ep, t[i], ref pt1);
                    }
                    else
                    {
                        geoCore.geoGetPointOnLineByParam(pl1.sp, pl1.ep, s[i], ref pt);
                        geoCore.geoGetPointOnBezierByParam(pl2.sp, pl2.c1p, pl2.c2p, pl2.ep, t[i], ref pt1);
                    }
                }
                else
                {
                    if ((pl2.lp & LINE_TYPE_BEZIER) == 0)
                    {
                        geoCore.geoGetPointOnBezierByParam(pl1.sp, pl1.c1p, pl1.c2p, pl1.ep, s[i], ref pt);
                        geoCore.geoGetPointOnLineByParam(pl2.sp, pl2.ep, t[i], ref pt1);
                    }
                    else
                    {
                        geoCore.geoGetPointOnBezierByParam(pl1.sp, pl1.c1p, pl1.c2p, pl1.ep, s[i], ref pt);
                        geoCore.geoGetPointOnBezierByParam(pl2.sp, pl2.c1p, pl2.c2p, pl2.ep, t[i], ref pt1);
                    }
                }
                if (geoCore.GEO_ROUND(pt.fX) == geoCore.GEO_ROUND(pl1.sp.fX)
                    && geoCore.GEO_ROUND(pt.fY) == geoCore.GEO_ROUND(pl1.sp.fY))
                {
                    s[i] = 0; //set closest point
                }
                else if (geoCore.GEO_ROUND(pt.fX) == geoCore.GEO_ROUND(pl1.ep.fX)
                    && geoCore.GEO_ROUND(pt.fY) == geoCore.GEO_ROUND(pl1.ep.fY))
                {
                    s[i] = 1;
                }

                if (geoCore.GEO_ROUND(pt1.fX) == geoCore.GEO_ROUND(pl2.sp.fX)
                    && geoCore.GEO_ROUND(pt1.fY) == geoCore.GEO_ROUND(pl2.sp.fY))
                {
                    t[i] = 0;
                }
                else if (geoCore.GEO_ROUND(pt1.fX) == geoCore.GEO_ROUND(pl2.ep.fX)
                    && geoCore.GEO_ROUND(pt1.fY) == geoCore.GEO_ROUND(pl2.ep.fY))
                {
                    t[i] = 1;
                }
            }
            // Removes crossings whose s and t both repeat within FLOATERROR, shifting later ones
            // down; the j-- rechecks the shifted entry. Example: s values 0.3 and 0.3000001 with t
            // values 0.6 and 0.6 leave one crossing.
            for (i = 0; i < result; ++i)
            {
                for (int j = i + 1; j < result; ++j)
                {
                    if (Math.Abs(s[i] - s[j]) <= FLOATERROR && Math.Abs(t[i] - t[j]) <= FLOATERROR)
                    {
                        for (int k = j; k + 1 < result; ++k)
                        {
                            s[k] = s[k + 1];
                            t[k] = t[k + 1];
                        }
                        result--;
                        j--;
                    }
                }
            }

            // Each crossing gets a fresh id, stepping by 2. The same id goes to both polygons, so
            // their pieces connect at it during stitching.
            for (i = 0; i < result; ++i)
            {
                id[i] = g_point_unique_id;
                g_point_unique_id += 2;
            }
            int res1 = Polygon_AddCrossPoint(ref pPolygon1, iLineIdx1, s, id, result);
            int res2 = Polygon_AddCrossPoint(ref pPolygon2, iLineIdx2, t, id, result);
            // Returns 0 only when neither polygon was split or renamed.
            if (res1 == 0 && res2 == 0)
            {
                return 0;
            }

            return 1;
        }

        internal static int Seperate2Polygons(UDPath[] path1, UDPath[] path2, ref UDPolygon[] pl1, ref  UDPolygon[] pl2
            , int nSize1, int nSize2)
        {
            int i;
            // Index 0 of each array is built from the outside path and the rest from the holes, in
            // the same order as the path arrays.
            pl1[0] = UDPolygon_New();
            UDPolygon_FromUDPath(pl1[0], path1[0]);
            for (i = 0; i < nSize1 - 1; ++i)
            {
                pl1[i + 1] = UDPolygon_New();
                UDPolygon_FromUDPath(pl1[i + 1], path1[i + 1]);
            }

            pl2[0] = UDPolygon_New();
            UDPolygon_FromUDPath(pl2[0], path2[0]);
            for (i = 0; i < nSize2 - 1; ++i)
            {
                pl2[i + 1] = UDPolygon_New();
                UDPolygon_FromUDPath(pl2[i + 1], path2[i + 1]);
            }

            // A path too short for any segment sets the error flag; this is checked once, after
            // all polygons are built.
            if (g_union_divide_err_value != eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR)
            {
                return 0;
            }

            // Every line of every shape-1 polygon is tested against every line of shape 2. Counts
            // are reread each iteration, so pieces created by a split are visited too.
            for (i = 0; i < nSize1; ++i)
                for (int j = 0; j < pl1[i].nLine; ++j)
                    for (int m = 0; m < nSize2; ++m)
                        for (int k = 0; k < pl2[m].nLine; ++k)
                        {
                            InsertCrossPointToPolygon(pl1[i], pl2[m], j, k);
                            if (g_union_divide_err_value != eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR)
                            {
                                return 0;
                            }
                        }

            // Classification must follow all splitting, because it samples one midpoint per line
            // and relies on no line crossing the other boundary.
            SetLineProperty(ref pl1, nSize1, pl2, path2, nSize2);
            if (g_union_divide_err_value != eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR)
            {
                return 0;
            }
            SetLineProperty(ref pl2, nSize2, pl1, path1, nSize1);
            if (g_union_divide_err_value != eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR)
            {
                return 0;
            }

            return 1;
        }

        internal static void GetPathRect(UDPath path, ref geoFRect rc)
        {
            // Works on all stored points, controls included, so the box can be larger than the
            // curve. With fewer than 3 points rc is left unchanged. t and b hold the smallest and
            // largest y.
            if (path.BezPath.nFPoint < 3)
                return;

            rc.t = rc.b = path.BezPath.pFPoint[0].fY;
            rc.l = rc.r = path.BezPath.pFPoint[0].fX;
            for (int i = 1; i < path.BezPath.nFPoint; ++i)
            {
                if (rc.t > path.BezPath.pFPoint[i].fY)
                    rc.t = path.BezPath.pFPoint[i].fY;
                if (rc.l > path.BezPath.pFPoint[i].fX)
                    rc.l = path.BezPath.pFPoint[i].fX;
                if (rc.b < path.BezPath.pFPoint[i].fY)
                    rc.b = path.BezPath.pFPoint[i].fY;
                if (rc.r < path.BezPath.pFPoint[i].fX)
                    rc.r = path.BezPath.pFPoint[i].fX;
            }
        }

        internal static int IsPath2InPath1(UDPath path1, UDPath path2)
        {
            geoFRect rc1 = new geoFRect();
            geoFRect rc2 = new geoFRect();
            GetPathRect(path1, ref rc1);
            GetPathRect(path2, ref rc2);
            // Strict containment of the point boxes. GetOuterPath uses it to choose which stitched
            // loop is the outside path.
            if (rc1.l < rc2.l && rc1.t < rc2.t && rc1.b > rc2.b && rc1.r > rc2.r)
                return 1;
            else
                return 0;
        }

        internal static int IsConnected(ConnectType eType, UDLine pLine1, UDLine pLine2)
        {
            if (eType == ConnectType.CTYPE_S_S)
            {
                if (pLine1.sid != pLine2.sid)
                    return 0;
                else
                    return 1;
            }
            else if (eType == ConnectType.CTYPE_S_E)
            {
                if (pLine1.sid != pLine2.eid)
                    return 0;
                else
                    return 1;
            }
            else if (eType == ConnectType.CTYPE_E_S)
            {
                if (pLine1.eid != pLine2.sid)
                    return 0;
                else
                    return 1;
            }
            else
            {
                if (pLine1.eid != pLine2.eid)
                    return 0;
                else
                    return 1;
            }
        }

        internal static int GetOuterPath(UDPolygon[] pl1, UDPolygon[] pl2, ref UDRegion reg)
        {
            UDPolygon p1 = new UDPolygon();
            UDPolygon p2 = new UDPolygon();
            UDPolygon path = new UDPolygon();

            int i;
            int r; // result
            int cnt, j, k;
            UDLine[] pa = null;

            UDPathList paths = new UDPathList();

            int bResult = 1;

            // Builds the union's outside path from shape 1's lines in pl1 and shape 2's in pl2. p1
            // holds lines that may be chained freely, p2 holds shared edges used only when nothing
            // in p1 fits, and path is scratch space.
            UDPathList_Initialize(ref paths, 0);
            UDPolygon_Initialize(ref p1, pl1[0].nLine + pl2[0].nLine);
            UDPolygon_Initialize(ref p2, 0);
            UDPolygon_Initialize(ref path, pl1[0].nLine + pl2[0].nLine);

            // Only shape 1's copy of each shared outer edge goes into p2, so an edge where the two
            // shapes coincide is offered once.
            for (i = 0; i < pl1[0].nLine; i++)
            {
                if ((pl1[0].pLine[i].lp & LINE_POS_MASK) == LINE_POS_Outer)
                {
                    UDPolygon_AddLine(ref p1, pl1[0].pLine[i]);
                }
                else if ((pl1[0].pLine[i].lp & LINE_POS_MASK) == LINE_POS_OnOutEdge)
                {
                    UDPolygon_AddLine(ref p2, pl1[0].pLine[i]);
                }
            }

            // If shape 1 has no outside lines, its shared edges become ordinary chain lines.
            if (p1.nLine == 0)
            {
                for (i = 0; i < p2.nLine; ++i)
                {
                    UDPolygon_AddLine(ref p1, p2.pLine[i]);
                }
                UDPolygon_RemoveAll(ref p2);
            }

            for (i = 0; i < pl2[0].nLine; i++)
            {
                if ((pl2[0].pLine[i].lp & LINE_POS_MASK) == LINE_POS_Outer)
                {
                    UDPolygon_AddLine(ref p1, pl2[0].pLine[i]);
                }
            }

            // No outside lines at all means no union outline can be formed, which is reported as
            // no overlap.
            if (p1.nLine == 0)
            {
                g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                bResult = 0;
            }
            else
            {
                // pa holds one chain and has room for every candidate line once.
                pa = UDLine_New(p1.nLine + p2.nLine);
                if (pa == null)
                    bResult = 0;
                else
                {
                    do
                    {
                        // Each chain starts from the first line left in p1; cnt indexes the
                        // chain's last line.
                        pa[0] = p1.pLine[0];
                        cnt = 0;
                        j = 0;
                        do
                        {
                            r = 0;
                            UDPolygon_RemoveAll(ref path);
                            // Skipping index 0 while the chain holds only one line keeps pa[0]
                            // from matching itself. Because it is not copied to path, that line
                            // also leaves p1.
                            for (i = 0; i < p1.nLine; i++)
                            {
                                if (i != 0 || cnt != 0)
                                {
                                    UDLine pl = p1.pLine[i];
                                    // A line that starts where the chain ends is appended as it
                                    // is. If it also ends at the chain's start, the loop is
                                    // closed, the lines after it are kept, and j marks completion.
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl;
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        // A line that ends where the chain ends is appended as a
                                        // reversed clone, so the line in p1 keeps its direction.
                                        // It closes the loop when its start meets pa[0].
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Lines that do not fit are kept for later passes.
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                            }
                            // p1 is rebuilt from path, so it loses every line taken into the chain
                            // during this pass.
                            UDPolygon_RemoveAll(ref p1);
                            for (i = 0; i < path.nLine; ++i)
                            {
                                UDPolygon_AddLine(ref p1, path.pLine[i]);
                            }
                            UDPolygon_RemoveAll(ref path);
                            // Only when no free line fits is a shared edge taken from p2. r stops
                            // the scan after the first match, so only that edge leaves p2.
                            if (r == 0)
                            {
                                for (i = 0; i < p2.nLine && r == 0; i++)
                                {
                                    UDLine pl = p2.pLine[i];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl;
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                                UDPolygon_RemoveAll(ref p2);
                                for (i = 0; i < path.nLine; ++i)
                                {
                                    UDPolygon_AddLine(ref p2, path.pLine[i]);
                                }
                                UDPolygon_RemoveAll(ref path);
                            }

                        }
                        while (r != 0 && j == 0);

                        // The chain becomes a path even if it stopped without closing; that case
                        // is caught below through r and j.
                        UDPath newpath = UDPath_New3(ref pa, cnt + 1);
                        UDPathList_Add(ref paths, newpath);
                    }
                    while (p1.nLine > 0 && r != 0);

                    // A chain that neither grew nor closed means the lines cannot form closed
                    // loops.
                    if (r == 0 && j == 0)
                    {
                        bResult = 0;
                        g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                    }
                    else
                    {
                        // With one loop, it becomes the outside path. With several, the loop whose
                        // box strictly contains all the others becomes the outside path and the
                        // rest become holes; if no loop does, the union fails.
                        UDPathList_RemoveEmptyPath(ref paths);
                        if (paths.nPath == 0)
                        {
                            bResult = 0;
                        }
                        else if (paths.nPath == 1)
                        {
                            UDPath p_path = paths.pPath[0];
                            UDPath_Free(ref reg.OutsidePath);
                            reg.OutsidePath = p_path.Clone();
                            // The list entry is reset after cloning, so the cleanup below finds it
                            // empty.
                            UDPath_Initialize(ref p_path, 0);
                        }
                        else
                        {
                            int a;
                            UDPath p_path = null;
                            UDPath p_path1 = null;
                            int bInPath;

                            bInPath = 0;
                            for (a = 0; a < paths.nPath; a++)
                            {
                                p_path = paths.pPath[a];
                                bInPath = 1;
                                for (i = 0; i < paths.nPath; i++)
                                {
                                    p_path1 = paths.pPath[i];
                                    if (p_path1 != p_path)
                                    {
                                        if (IsPath2InPath1(p_path, p_path1) == 0)
                                        {
                                            bInPath = 0;
                                            break;
                                        }
                                    }
                                }
                                if (bInPath != 0)
                                    break;
                            }

                            if (bInPath != 0)
                            {
                                UDPath_Free(ref reg.OutsidePath);
                                reg.OutsidePath = p_path.Clone();
                                UDPath_Initialize(ref p_path, 0);

                                UDPaths_Free(ref reg.InsidePaths);
                                // SetSize after Free creates exactly nPath − 1 empty hole slots,
                                // and each is then replaced by a clone.
                                UDPaths_SetSize(ref reg.InsidePaths, paths.nPath - 1);
                                cnt = 0;
                                for (i = 0; i < paths.nPath; i++)
                                {
                                    p_path1 = paths.pPath[i];
                                    if (p_path1 != p_path)
                                    {
                                        reg.InsidePaths.pPath[cnt] = p_path1.Clone();
                                        cnt++;
                                        UDPath_Initialize(ref p_path1, 0);
                                    }
                                }
                            }
                            else
                            {
                                bResult = 0;
                            }
                        }
                    }
                }
            }

            // Scratch polygons and list entries are released on every exit path; the region keeps
            // only clones.
            UDLine_Delete(ref pa);
            UDPolygon_Finalize(ref p1);
            UDPolygon_Finalize(ref p2);
            UDPolygon_Finalize(ref path);
            for (i = 0; i < paths.nPath; ++i)
            {
                UDPath pPath = paths.pPath[i];

                UDPath_Delete(ref pPath);
            }
            UDPathList_Finalize(ref paths);

            return bResult;
        }

        internal static int AddInnerPath(UDPolygon[] pl1, int nSize1, UDPolygon[] pl2, int nSize2
            , ref UDRegion RO)
        {
            UDPolygon p1 = new UDPolygon();
            UDPolygon p2 = new UDPolygon();
            UDPolygon path = new UDPolygon();
            UDPolygon ptmp = new UDPolygon();

            int i, j, lineNum, cnt;

            UDLine[] pa = null;
            int r, k, n;

            int bResult = 1;

            UDPathList paths = new UDPathList();

            // Collects every line that can bound a hole of the union into path (free lines) and
            // shared hole edges into ptmp. It then stitches them as GetOuterPath does and appends
            // the loops to RO's holes.
            lineNum = 0;
            for (i = 0; i < nSize1; ++i)
            {
                lineNum += pl1[i].nLine;
            }
            for (i = 0; i < nSize2; ++i)
            {
                lineNum += pl2[i].nLine;
            }

            UDPathList_Initialize(ref paths, 0);
            UDPolygon_Initialize(ref p1, lineNum);
            UDPolygon_Initialize(ref p2, 0);
            UDPolygon_Initialize(ref path, lineNum);
            UDPolygon_Initialize(ref ptmp, 0);

            for (i = 0; i < nSize1; ++i)
            {
                for (j = 0; j < pl1[i].nLine; j++)
                {
                    UDLine pl = pl1[i].pLine[j];
                    // For a hole of shape 1, edges outside shape 2 or inside one of its holes stay
                    // hole boundary. For shape 1's outside path, only edges inside a hole of shape
                    // 2 do. Shared edges are held back separately.
                    if (i != 0)
                    {
                        if ((pl.lp & LINE_POS_MASK) == LINE_POS_Outer
                            || (pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                        {
                            UDPolygon_AddLine(ref p1, pl);
                        }
                        else if ((pl.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge
                            || (pl.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge)
                        {
                            UDPolygon_AddLine(ref p2, pl);
                        }
                    }
                    else
                    {
                        if ((pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                        {
                            UDPolygon_AddLine(ref p1, pl);
                        }
                        else if ((pl.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                        {
                            UDPolygon_AddLine(ref p2, pl);
                        }
                    }
                }
                // A hole of shape 1 that lies entirely on hole edges of shape 2 is taken whole as
                // free lines, so that shared hole is formed once, from these lines.
                if (i > 0 && p2.nLine == pl1[i].nLine && UDPolygon_IsSameLineProperty(p2, LINE_POS_OnHoleEdge) != 0)
                {
                    for (j = 0; j < p2.nLine; j++)
                    {
                        UDPolygon_AddLine(ref path, p2.pLine[j]);
                    }
                    UDPolygon_RemoveAll(ref p2);
                    continue;
                }

                // Otherwise this polygon's free lines join path and its shared edges join ptmp,
                // and p1 and p2 are emptied for the next polygon.
                for (j = 0; j < p1.nLine; ++j)
                {
                    UDPolygon_AddLine(ref path, p1.pLine[j]);
                }
                UDPolygon_RemoveAll(ref p1);
                for (j = 0; j < p2.nLine; ++j)
                {
                    UDPolygon_AddLine(ref ptmp, p2.pLine[j]);
                }
                UDPolygon_RemoveAll(ref p2);
            }

            // Shape 2 adds the same kinds of lines except shared edges, which shape 1 has already
            // supplied.
            for (i = 0; i < nSize2; i++)
            {
                for (k = 0; k < pl2[i].nLine; ++k)
                {
                    UDLine pl = pl2[i].pLine[k];
                    if (i != 0)
                    {
                        if ((pl.lp & LINE_POS_MASK) == LINE_POS_Outer
                             || (pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                        {
                            UDPolygon_AddLine(ref path, pl);
                        }
                    }
                    else
                    {
                        if ((pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                        {
                            UDPolygon_AddLine(ref path, pl);
                        }
                    }
                }

            }

            // With no candidate lines the region gets no new holes and the result stays 1.
            if (path.nLine != 0)
            {
                pa = UDLine_New(path.nLine + ptmp.nLine);

                if (pa == null)
                    bResult = 0;
                else
                {
                    do
                    {
                        pa[0] = path.pLine[0];
                        cnt = 0;
                        n = 0;
                        do
                        {
                            r = 0;
                            UDPolygon_RemoveAll(ref p1);
                            for (k = 0; k < path.nLine; k++)
                            {
                                if (k != 0 || cnt != 0)
                                {
                                    UDLine pl = path.pLine[k];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl;
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            for (i = k + 1; i < path.nLine; i++)
                                            {
                                                UDPolygon_AddLine(ref p1, path.pLine[i]);
                                            }
                                            n = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            for (i = k + 1; i < path.nLine; i++)
                                            {
                                                UDPolygon_AddLine(ref p1, path.pLine[i]);
                                            }
                                            n = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref p1, pl);
                                    }
                                }
                            }
                            UDPolygon_RemoveAll(ref path);
                            for (i = 0; i < p1.nLine; ++i)
                            {
                                UDPolygon_AddLine(ref path, p1.pLine[i]);
                            }
                            UDPolygon_RemoveAll(ref p1);
                            if (r == 0)
                            {
                                for (k = 0; k < ptmp.nLine && r == 0; k++)
                                {
                                    UDLine pl = ptmp.pLine[k];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        for (i = k + 1; i < ptmp.nLine; i++)
                                        {
                                            UDPolygon_AddLine(ref p1, ptmp.pLine[i]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl;
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            n = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        for (i = k + 1; i < ptmp.nLine; i++)
                                        {
                                            UDPolygon_AddLine(ref p1, ptmp.pLine[i]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            n = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref p1, pl);
                                    }
                                }
                                UDPolygon_RemoveAll(ref ptmp);
                                for (i = 0; i < p1.nLine; ++i)
                                {
                                    UDPolygon_AddLine(ref ptmp, p1.pLine[i]);
                                }
                                UDPolygon_RemoveAll(ref p1);
                            }
                        }
                        while (r != 0 && n == 0);

                        UDPath newpath = UDPath_New3(ref pa, cnt + 1);
                        UDPathList_Add(ref paths, newpath);
                    }
                    while (path.nLine > 0 && r != 0);

                    if (r == 0 && n == 0)
                    {
                        bResult = 0;
                        g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                    }
                    else
                    {
                        UDPathList_RemoveEmptyPath(ref paths);
                        // Found loops are appended after any holes RO already has.
                        if (paths.nPath > 0)
                        {
                            UDPath p_path;

                            int prv_num = RO.InsidePaths.nPath;
                            UDPaths_SetSize(ref RO.InsidePaths, prv_num + paths.nPath);
                            int cur = prv_num;
                            for (i = 0; i < paths.nPath; i++)
                            {
                                p_path = paths.pPath[i];
                                RO.InsidePaths.pPath[cur] = p_path.Clone();
                                UDPath_Initialize(ref p_path, 0);
                                cur++;
                            }
                        }
                    }
                }
            }
            if (pa != null)
            {
                pa = null;
            }
            UDPolygon_Finalize(ref p1);
            UDPolygon_Finalize(ref p2);
            UDPolygon_Finalize(ref path);
            UDPolygon_Finalize(ref ptmp);
            for (i = 0; i < paths.nPath; ++i)
            {
                UDPath pPath = paths.pPath[i];

                UDPath_Delete(ref pPath);
            }
            UDPathList_Finalize(ref paths);

            return bResult;
        }

        internal static int AreaCompare(UDRegion pArg1, UDRegion pArg2)
        {
            double area;
            UDRegion pReg1 = pArg1;
            UDRegion pReg2 = pArg2;

            geoFPolygonArray ppline1 = UDPath_GetBrokenLine(ref pReg1.OutsidePath);
            geoFPolygonArray ppline2 = UDPath_GetBrokenLine(ref pReg2.OutsidePath);

            area = geoCore.geoGetPolygonArea(ppline1.pFPoint, ppline1.nFPoint);
            // Returns 1 when the second region's outside area is larger, so sorting puts larger
            // regions first. Example: areas 10 and 4 give 4 − 10 = −6, so −1 is returned and the
            // first region stays ahead.
            area = geoCore.geoGetPolygonArea(ppline2.pFPoint, ppline2.nFPoint) - area;

            if (area > 0)
                return 1;
            else if (area < 0)
                return -1;
            else
                return 0;
        }

        internal static int OutsiedPathOrderComp(UDRegion pArg1, UDRegion pArg2)
        {
            int iRet;
            UDRegion pReg1 = pArg1;
            UDRegion pReg2 = pArg2;

            geoFPolygonArray ppline1 = UDPath_GetBrokenLine(ref pReg1.OutsidePath);
            geoFPolygonArray ppline2 = UDPath_GetBrokenLine(ref pReg2.OutsidePath);

            // Orders by the bClosed tag AddHole put on each cached outline, which is the region's
            // position before the area sort plus 1. Sorting by it restores that order.
            iRet = ppline1.bClosed - ppline2.bClosed;
            if (iRet > 0)
                return 1;
            else if (iRet < 0)
                return -1;
            else
                return 0;
        }

        internal static int InsidePathOrderComp(UDPath pArg1, UDPath pArg2)
        {
            int iRet;
            UDPath pPath1 = pArg1;
            UDPath pPath2 = pArg2;

            geoFPolygonArray ppline1 = UDPath_GetBrokenLine(ref pPath1);
            geoFPolygonArray ppline2 = UDPath_GetBrokenLine(ref pPath2);

            // Same ordering for hole paths, using the bClosed value on each hole's cached outline.
            iRet = ppline1.bClosed - ppline2.bClosed;
            if (iRet > 0)
                return 1;
            else if (iRet < 0)
                return -1;
            else
                return 0;
        }

        internal static void AddHole(UDRegions RO)
        {
            UDRegion pRegion = null;
            int i = 0;

            // Tags each outline with its position plus 1 before sorting, so the original order can
            // be restored afterwards.
            for (; i < RO.nRegion; ++i)
            {
                pRegion = RO.pRegion[i];
                geoFPolygonArray polyline = UDPath_GetBrokenLine(ref pRegion.OutsidePath);
                polyline.bClosed = i + 1;
            }
            Array.Sort(RO.pRegion, 0, RO.nRegion, new UDRegionComparer(new UDRegionCompare(AreaCompare)));

            i = 0;
            int j;
            // After the largest-first sort, each region takes as a hole every later, smaller
            // region that lies inside it and not inside one of its holes. The j-- rechecks the
            // region shifted into slot j.
            for (; i < RO.nRegion; i++)
            {
                j = i + 1;
                for (; j < RO.nRegion; j++)
                {
                    pRegion = RO.pRegion[i];
                    UDRegion pTmpRegion = RO.pRegion[j];

                    if (Region1InRegion2(pTmpRegion, pRegion) != 0)
                    {
                        UDPaths_Add(ref pRegion.InsidePaths, pTmpRegion.OutsidePath);
                        // The moved path is cloned into the holes, and the source region's outside
                        // path is reset before that region is deleted.
                        UDPath_Initialize(ref pTmpRegion.OutsidePath, 0);
                        UDRegion_Delete(ref pTmpRegion);
                        UDRegions_RemoveAt(ref RO, j);
                        j--;
                    }
                }
            }

            //sorting
            Array.Sort(RO.pRegion, 0, RO.nRegion, new UDRegionComparer(new UDRegionCompare(OutsiedPathOrderComp)));

            for (i = 0; i < RO.nRegion; i++)
            {
                pRegion = RO.pRegion[i];
                if (pRegion.InsidePaths.nPath > 0)
                {
                    Array.Sort(pRegion.InsidePaths.pPath, 0, pRegion.InsidePaths.nPath, new UDPathComparer(new UDPathCompare(InsidePathOrderComp)));
                }

                // The tags are set back to 1 on the outside path and on every hole.
                geoFPolygonArray polyline = UDPath_GetBrokenLine(ref pRegion.OutsidePath);
                polyline.bClosed = 1;
                for (j = 0; j < pRegion.InsidePaths.nPath; j++)
                {
                    UDPath pPath = pRegion.InsidePaths.pPath[j];
                    polyline = UDPath_GetBrokenLine(ref pPath);
                    polyline.bClosed = 1;
                }
            }
        }

        internal static int GetIntersect(UDPolygon[] pl1, int nSize1, UDPolygon[] pl2, int nSize2, UDRegions RO1)
        {
            UDPolygon p1 = new UDPolygon();
            UDPolygon p2 = new UDPolygon();
            UDPolygon path = new UDPolygon();

            int i;
            UDLine pl;
            int j;
            int cnt, k, r;
            UDPathList paths = new UDPathList();

            UDLine[] pa = null;
            int bResult = 1;

            UDPathList_Initialize(ref paths, 0);
            UDPolygon_Initialize(ref p1, 0);
            UDPolygon_Initialize(ref p2, 0);
            UDPolygon_Initialize(ref path, 0);

            // Lines of either shape that lie inside the other (Inner) are free chain lines. Shared
            // edges of both shapes go to p2, from which the stitching takes one at a time, and
            // only when no free line fits.
            for (i = 0; i < nSize1; i++)
            {
                for (j = 0; j < pl1[i].nLine; ++j)
                {
                    pl = pl1[i].pLine[j];
                    if ((pl.lp & LINE_POS_MASK) == LINE_POS_Inner)
                    {
                        UDPolygon_AddLine(ref p1, pl);
                    }
                    else if ((pl.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge
                        || (pl.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                    {
                        UDPolygon_AddLine(ref p2, pl);
                    }
                }
            }

            for (i = 0; i < nSize2; i++)
            {
                for (j = 0; j < pl2[i].nLine; ++j)
                {
                    pl = pl2[i].pLine[j];
                    if ((pl.lp & LINE_POS_MASK) == LINE_POS_Inner)
                    {
                        UDPolygon_AddLine(ref p1, pl);
                    }
                    else if ((pl.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge
                        || (pl.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                    {
                        UDPolygon_AddLine(ref p2, pl);
                    }
                }
            }

            // No Inner line on either side means the shapes share no area.
            if (p1.nLine == 0)
            {
                g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                bResult = 0;
            }
            else
            {

                pa = UDLine_New(p1.nLine + p2.nLine);
                if (pa == null)
                    bResult = 0;
                else
                {
                    do
                    {
                        // Chains here store clones, unlike GetOuterPath, so pa never aliases the
                        // lines kept in p1 and p2.
                        pa[0] = p1.pLine[0].Clone();
                        cnt = 0;
                        j = 0;
                        do
                        {
                            r = 0;
                            UDPolygon_RemoveAll(ref path);
                            for (i = 0; i < p1.nLine; i++)
                            {
                                if (i != 0 || cnt != 0)
                                {
                                    pl = p1.pLine[i];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                            }
                            UDPolygon_RemoveAll(ref p1);
                            for (i = 0; i < path.nLine; ++i)
                            {
                                UDPolygon_AddLine(ref p1, path.pLine[i]);
                            }
                            UDPolygon_RemoveAll(ref path);
                            if (r == 0)
                            {
                                for (i = 0; i < p2.nLine && r == 0; i++)
                                {
                                    pl = p2.pLine[i];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                                UDPolygon_RemoveAll(ref p2);
                                for (i = 0; i < path.nLine; ++i)
                                {
                                    UDPolygon_AddLine(ref p2, path.pLine[i]);
                                }
                                UDPolygon_RemoveAll(ref path);
                            }

                        }
                        while (r != 0 && j == 0);

                        UDPath newpath = UDPath_New3(ref pa, cnt + 1);
                        UDPathList_Add(ref paths, newpath);
                    }
                    while (p1.nLine > 0 && r != 0);

                    if (r == 0 && j == 0)
                    {
                        bResult = 0;
                        g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                    }
                    else
                    {
                        UDPathList_RemoveEmptyPath(ref paths);
                        if (paths.nPath == 0)
                        {
                            bResult = 0;
                        }
                        else
                        {
                            // RO1 is emptied and refilled with one new region per loop. AddHole
                            // then nests loops that lie inside larger loops as holes.
                            UDRegions_Free(ref RO1);
                            UDRegions_SetSize(ref RO1, paths.nPath);
                            UDPath p_path;
                            for (i = 0; i < paths.nPath; i++)
                            {
                                p_path = paths.pPath[i];
                                RO1.pRegion[i] = UDRegion_New();
                                RO1.pRegion[i].OutsidePath = p_path.Clone();
                                UDPath_Initialize(ref p_path, 0);
                            }

                            AddHole(RO1);
                        }
                    }
                }
            }

            if (pa != null)
            {
                pa = null;
            }
            UDPolygon_Finalize(ref p1);
            UDPolygon_Finalize(ref p2);
            UDPolygon_Finalize(ref path);
            for (i = 0; i < paths.nPath; ++i)
            {
                UDPath pPath = paths.pPath[i];

                UDPath_Delete(ref pPath);
            }
            UDPathList_Finalize(ref paths);

            return bResult;
        }

        internal static int Region1InRegion2(UDRegion r1, UDRegion r2)
        {
            int i;
            UDPath pOutPath = r2.OutsidePath;

            // r1 lies in r2 when r2's outside path contains r1's outside path and none of r2's
            // holes contains it.
            if (IsPath1ContainPath2(pOutPath, r1.OutsidePath) != 0)
            {
                pOutPath = r1.OutsidePath;
                for (i = 0; i < r2.InsidePaths.nPath; ++i)
                {
                    if (IsPath1ContainPath2(r2.InsidePaths.pPath[i], pOutPath) != 0)
                    {
                        return 0;
                    }
                }

                return 1;
            }

            return 0;
        }

        internal static int GetInR1OutR2(UDPolygon[] pl1, int nSize1, UDPolygon[] pl2, int nSize2
            , UDRegions RO)
        {
            UDPolygon p1 = new UDPolygon();
            UDPolygon p2 = new UDPolygon();
            UDPolygon path = new UDPolygon();

            int i;
            UDLine pl;
            int j;
            int cnt = 0;
            UDPathList paths = new UDPathList();
            UDPathList NewPaths = new UDPathList();
            int all_outside = 1;
            int all_inside = 1;

            UDLine[] pa = null;
            int k, m, n = 0, r;
            UDPath pPath;
            int flag;

            int bResult = 1;

            UDPathList_Initialize(ref paths, 0);
            UDPathList_Initialize(ref NewPaths, 0);
            UDPolygon_Initialize(ref p1, 0);
            UDPolygon_Initialize(ref p2, 0);
            UDPolygon_Initialize(ref path, 0);

            // Builds shape 1 minus shape 2. Free lines are shape 1's edges outside shape 2 or
            // inside its holes, plus shape 2's edges inside shape 1. Shape 1's shared edges are
            // kept in p2.
            for (i = 0; i < nSize1; i++)
            {
                for (j = 0; j < pl1[i].nLine; ++j)
                {
                    pl = pl1[i].pLine[j];
                    if ((pl.lp & LINE_POS_MASK) == LINE_POS_Outer
                        || (pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                    {
                        UDPolygon_AddLine(ref p1, pl);
                        all_inside = 0;
                    }
                    else if ((pl.lp & LINE_POS_MASK) == LINE_POS_Inner)
                    {
                        // all_outside drops as soon as any Inner line appears in either shape.
                        // all_inside drops as soon as any line is neither shared nor unclassified.
                        all_outside = all_inside = 0;
                    }
                    else if ((pl.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge
                        || (pl.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                    {
                        UDPolygon_AddLine(ref p2, pl);
                    }
                }
            }

            for (i = 0; i < nSize2; i++)
            {
                for (j = 0; j < pl2[i].nLine; ++j)
                {
                    pl = pl2[i].pLine[j];
                    if ((pl.lp & LINE_POS_MASK) == LINE_POS_Inner)
                    {
                        UDPolygon_AddLine(ref p1, pl);
                        all_outside = all_inside = 0;
                    }
                    else if ((pl.lp & LINE_POS_MASK) == LINE_POS_Outer
                        || (pl.lp & LINE_POS_MASK) == LINE_POS_Hole)
                    {
                        all_inside = 0;
                    }
                }
            }

            // Either every line is shared, or shape 1 has Inner lines but nothing is left to
            // chain. Shape 1 then lies within shape 2, the difference is empty, and RO is returned
            // unchanged with success.
            if (all_inside != 0 || (p1.nLine == 0 && all_outside == 0))
            {
                // B contain A
                bResult = 1;
            }
            else if (all_outside != 0)
            {
                //A contain B; A,B don't overlap
                g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                bResult = 0;
            }
            else
            {
                // Stitching works as in GetIntersect.
                pa = UDLine_New(p1.nLine + p2.nLine);
                if (pa == null)
                    bResult = 0;
                else
                {
                    do
                    {
                        pa[0] = p1.pLine[0].Clone();
                        cnt = 0;
                        j = 0;
                        do
                        {
                            r = 0;
                            UDPolygon_RemoveAll(ref path);
                            for (i = 0; i < p1.nLine; i++)
                            {
                                if (i != 0 || cnt != 0)
                                {
                                    pl = p1.pLine[i];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            for (k = i + 1; k < p1.nLine; k++)
                                            {
                                                UDPolygon_AddLine(ref path, p1.pLine[k]);
                                            }
                                            j = 1;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                            }
                            UDPolygon_RemoveAll(ref p1);
                            for (i = 0; i < path.nLine; ++i)
                            {
                                UDPolygon_AddLine(ref p1, path.pLine[i]);
                            }
                            UDPolygon_RemoveAll(ref path);
                            if (r == 0)
                            {
                                for (i = 0; i < p2.nLine && r == 0; i++)
                                {
                                    pl = p2.pLine[i];
                                    if (IsConnected(ConnectType.CTYPE_S_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        if (IsConnected(ConnectType.CTYPE_E_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                        r = 1;
                                    }
                                    else if (IsConnected(ConnectType.CTYPE_E_E, pl, pa[cnt]) != 0)
                                    {
                                        for (k = i + 1; k < p2.nLine; k++)
                                        {
                                            UDPolygon_AddLine(ref path, p2.pLine[k]);
                                        }
                                        cnt++;
                                        r = 1;
                                        pa[cnt] = pl.Clone();
                                        UDLine_Reverse(ref pa[cnt]);
                                        if (IsConnected(ConnectType.CTYPE_S_S, pl, pa[0]) != 0)
                                        {
                                            j = 1;
                                            break;
                                        }
                                        r = 1;
                                    }
                                    else
                                    {
                                        UDPolygon_AddLine(ref path, pl);
                                    }
                                }
                                UDPolygon_RemoveAll(ref p2);
                                for (i = 0; i < path.nLine; ++i)
                                {
                                    UDPolygon_AddLine(ref p2, path.pLine[i]);
                                }
                                UDPolygon_RemoveAll(ref path);
                            }
                        }
                        while (r != 0 && j == 0);

                        UDPath newpath = UDPath_New3(ref pa, cnt + 1);
                        UDPathList_Add(ref paths, newpath);
                    }
                    while (p1.nLine > 0 && r != 0);

                    if (r == 0 && j == 0)
                    {
                        bResult = 0;
                        g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                    }
                    else
                    {
                        // A loop may pass through the same anchor twice. Each pass finds the first
                        // such pair in one path, splits that path in two and restarts, until no
                        // path repeats an anchor.
                        do
                        {
                            flag = 0;
                            if (paths.nPath > 0)
                            {
                                for (i = 0; i < paths.nPath; i++)
                                {
                                    pPath = paths.pPath[i];
                                    for (m = 0; m < (pPath.BezPath.nFPoint / 3 - 1) && flag == 0; m++)
                                    {
                                        geoFPoint c = pPath.BezPath.pFPoint[3 * m];
                                        for (n = m + 1; n < (pPath.BezPath.nFPoint / 3) && flag == 0; n++)
                                        {
                                            geoFPoint d = pPath.BezPath.pFPoint[3 * n];
                                            if (geoCore.geoIsPointEqual(c, d) != 0)
                                            {
                                                flag = 1;
                                                // The decrements cancel the increments both for
                                                // loops still perform before their flag tests end
                                                // them, so m and n keep the matched anchor indices.
                                                m--;
                                                n--;
                                            }
                                        }
                                    }

                                    if (flag != 0)
                                    {
                                        // The first new path holds anchors m to n − 1, which form
                                        // the sub-loop; the second is the path with that sub-loop
                                        // cut out. Example: with six anchors and anchor 4 equal to
                                        // anchor 1, the sub-loop is points 3–11, and the rest is
                                        // points 0–2 followed by 12–17.
                                        UDPath newPath = UDPath_New2(pPath.BezPath.pFPoint, 3 * m, 3 * (n - m));
                                        UDPathList_Add(ref paths, newPath);

                                        newPath = UDPath_New2(pPath.BezPath.pFPoint, 0, pPath.BezPath.nFPoint - 3 * (n - m));
                                        int l;
                                        for (l = 3 * n; l < pPath.BezPath.nFPoint; ++l)
                                        {
                                            newPath.BezPath.pFPoint[l - 3 * (n - m)] = pPath.BezPath.pFPoint[l];
                                        }
                                        UDPathList_Add(ref paths, newPath);

                                        // The original path is removed and deleted, and break
                                        // restarts the scan because the list has changed.
                                        UDPathList_RemoveAt(ref paths, i);
                                        UDPath_Delete(ref pPath);
                                        break;
                                    }
                                }
                            }
                        }
                        while (flag != 0);

                        UDPathList_RemoveEmptyPath(ref paths);
                        if (paths.nPath == 0)
                        {
                            bResult = 0;
                        }
                        else
                        {
                            // Each loop becomes a region's outside path in an emptied RO. AddHole
                            // then turns loops that lie inside other loops into holes.
                            UDRegions_Free(ref RO);
                            UDRegions_SetSize(ref RO, paths.nPath);

                            for (i = 0; i < paths.nPath; i++)
                            {
                                pPath = paths.pPath[i];
                                RO.pRegion[i] = UDRegion_New();
                                RO.pRegion[i].OutsidePath = pPath.Clone();
                                UDPath_Initialize(ref pPath, 0);
                            }
                            AddHole(RO);
                        }
                    }
                }
            }

            if (pa != null)
            {
                pa = null;
            }
            UDPolygon_Finalize(ref p1);
            UDPolygon_Finalize(ref p2);
            UDPolygon_Finalize(ref path);
            for (i = 0; i < paths.nPath; ++i)
            {
                UDPath pDelPath = paths.pPath[i];

                UDPath_Delete(ref pDelPath);
            }
            UDPathList_Finalize(ref paths);

            return bResult;
        }

        //////////////////////////////////////////////////////////////////////////
        // get union UDRegions
        /// <summary>
        /// Return the union between R1 and R2, which result RO..
        /// </summary>
        public static int CreateUnion(UDRegion R1, UDRegion R2, ref UDRegion RO)
        {
            UDPolygon[] p1;
            UDPolygon[] p2;
            UDPath[] path1;
            UDPath[] path2;

            UDLine item;
            int outer1;
            int outer2;

            int bResult = 0;

            // Global state is reset, so ids start at 1 and no earlier error leaks into this
            // operation.
            g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;
            g_point_unique_id = 1;

            int num1 = R1.InsidePaths.nPath + 1;
            int num2 = R2.InsidePaths.nPath + 1;
            p1 = new UDPolygon[num1];
            p2 = new UDPolygon[num2];

            path1 = new UDPath[num1];
            path2 = new UDPath[num2];

            if (p1 != null && p2 != null && path1 != null && path2 != null)
            {
                // The path arrays refer to R1's and R2's own paths, outside path first, so the
                // duplicate-point removal below rewrites those paths in place.
                path1[0] = R1.OutsidePath;
                int i;
                for (i = 0; i < R1.InsidePaths.nPath; ++i)
                {
                    path1[i + 1] = R1.InsidePaths.pPath[i];
                }
                path2[0] = R2.OutsidePath;
                for (i = 0; i < R2.InsidePaths.nPath; ++i)
                {
                    path2[i + 1] = R2.InsidePaths.pPath[i];
                }
                for (i = 0; i < num1; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path1[i].BezPath.pFPoint, ref path1[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }
                for (i = 0; i < num2; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path2[i].BezPath.pFPoint, ref path2[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }

                if (Seperate2Polygons(path1, path2, ref p1, ref p2, num1, num2) != 0)
                {

                    //inner or shared edge line has been found.
                    outer1 = 0;
                    for (i = 0; i < p1[0].nLine; ++i)
                    {
                        item = p1[0].pLine[i];
                        if ((item.lp & LINE_POS_MASK) == LINE_POS_Inner || (item.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge
                            || (item.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                        {
                            outer1 = 1;
                            break;
                        }
                    }

                    outer2 = 0;
                    if (outer1 == 0)
                    {
                        for (i = 0; i < p2[0].nLine; ++i)
                        {
                            item = p2[0].pLine[i];
                            if ((item.lp & LINE_POS_MASK) == LINE_POS_Inner || (item.lp & LINE_POS_MASK) == LINE_POS_OnOutEdge
                                || (item.lp & LINE_POS_MASK) == LINE_POS_OnHoleEdge)
                            {
                                outer2 = 1;
                                break;
                            }
                        }
                    }

                    // If neither outside path has an Inner or shared line, neither outline reaches
                    // into the other, so no union is made and 0 is returned.
                    if ((outer1 != 0 || outer2 != 0) && GetOuterPath(p1, p2, ref RO) != 0)
                    {
                        if (AddInnerPath(p1, num1, p2, num2, ref RO) != 0)
                        {
                            // Zero-area holes are dropped, and the result takes R2's id.
                            UDRegion_CorrectChildren(ref RO);
                            RO.id = R2.id;
                            bResult = 1;
                        }

                        geoFPolygonArray ppline = UDPath_GetBrokenLine(ref RO.OutsidePath);
                        // A near-zero outside area fails the union even after the holes were
                        // added.
                        if (geoCore.geoGetPolygonArea(ppline.pFPoint, ppline.nFPoint) < FLOATERROR)
                        {
                            bResult = 0;
                        }
                    }
                }
                // The polygons are dropped; the per-line delete calls have no effect.
                for (i = 0; i < num1; ++i)
                {
                    int j;
                    for (j = 0; j < p1[i].nLine; j++)
                    {
                        UDLine_Delete(ref p1[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p1[i]);
                }
                for (i = 0; i < num2; ++i)
                {
                    int j;
                    for (j = 0; j < p2[i].nLine; j++)
                    {
                        UDLine_Delete(ref p2[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p2[i]);
                }
            }

            if (p1 != null)
            {
                p1 = null;
            }
            if (p2 != null)
            {
                p2 = null;
            }
            if (path1 != null)
            {
                path1 = null;
            }
            if (path2 != null)
            {
                path2 = null;
            }

            return bResult;
        }

        /// <summary>
        /// get remove overlap result between R1 and R2 ,which result RO
        /// </summary>
        public static int CreateRemoveOverlap(UDRegion R1, UDRegion R2, UDRegions RO)
        {
            UDPolygon[] p1;
            UDPolygon[] p2;
            UDPath[] path1;
            UDPath[] path2;

            int i;
            int j;

            int bResult = 0;

            g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;
            g_point_unique_id = 1;

            int num1 = R1.InsidePaths.nPath + 1;
            int num2 = R2.InsidePaths.nPath + 1;
            p1 = new UDPolygon[num1];
            p2 = new UDPolygon[num2];

            path1 = new UDPath[num1];
            path2 = new UDPath[num2];

            if (p1 != null && p2 != null && path1 != null && path2 != null)
            {
                path1[0] = R1.OutsidePath;
                for (i = 0; i < R1.InsidePaths.nPath; ++i)
                {
                    path1[i + 1] = R1.InsidePaths.pPath[i];
                }
                path2[0] = R2.OutsidePath;
                for (i = 0; i < R2.InsidePaths.nPath; ++i)
                {
                    path2[i + 1] = R2.InsidePaths.pPath[i];
                }
                for (i = 0; i < num1; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path1[i].BezPath.pFPoint, ref path1[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }
                for (i = 0; i < num2; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path2[i].BezPath.pFPoint, ref path2[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }

                if (Seperate2Polygons(path1, path2, ref p1, ref p2, num1, num2) != 0
                )
                {
                    // RO receives R1 minus R2. When R1 lies wholly inside R2, GetInR1OutR2
                    // succeeds without touching RO, so a caller passing an empty RO gets no
                    // pieces.
                    if (GetInR1OutR2(p1, num1, p2, num2, RO) != 0)
                    {
                        UDRegions_CorrectChildren(ref RO);
                        for (i = 0; i < RO.nRegion; ++i)
                        {
                            // Every piece keeps R1's id.
                            RO.pRegion[i].id = R1.id;
                        }
                        bResult = 1;
                    }
                }
                for (i = 0; i < num1; ++i)
                {
                    for (j = 0; j < p1[i].nLine; j++)
                    {
                        UDLine_Delete(ref p1[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p1[i]);
                }
                for (i = 0; i < num2; ++i)
                {
                    for (j = 0; j < p2[i].nLine; j++)
                    {
                        UDLine_Delete(ref p2[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p2[i]);
                }
            }

            if (p1 != null)
            {
                p1 = null;
            }
            if (p2 != null)
            {
                p2 = null;
            }
            if (path1 != null)
            {
                path1 = null;
            }
            if (path2 != null)
            {
                path2 = null;
            }

            return bResult;
        }

        /// <summary>
        /// Return intersection result between R1 and R2 with RO
        /// </summary>
        public static int CreateIntersection(UDRegion R1, UDRegion R2, ref UDRegions RO)
        {
            UDPolygon[] p1;
            UDPolygon[] p2;
            UDPath[] path1;
            UDPath[] path2;

            int i;
            int j;

            int bResult = 0;

            g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;
            g_point_unique_id = 1;

            int num1 = R1.InsidePaths.nPath + 1;
            int num2 = R2.InsidePaths.nPath + 1;
            p1 = new UDPolygon[num1];
            p2 = new UDPolygon[num2];

            path1 = new UDPath[num1];
            path2 = new UDPath[num2];

            if (p1 != null && p2 != null && path1 != null && path2 != null)
            {
                path1[0] = R1.OutsidePath;
                for (i = 0; i < R1.InsidePaths.nPath; ++i)
                {
                    path1[i + 1] = R1.InsidePaths.pPath[i];
                }
                path2[0] = R2.OutsidePath;
                for (i = 0; i < R2.InsidePaths.nPath; ++i)
                {
                    path2[i + 1] = R2.InsidePaths.pPath[i];
                }
                for (i = 0; i < num1; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path1[i].BezPath.pFPoint, ref path1[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }
                for (i = 0; i < num2; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path2[i].BezPath.pFPoint, ref path2[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }

                if (Seperate2Polygons(path1, path2, ref p1, ref p2, num1, num2) != 0
                    && GetIntersect(p1, num1, p2, num2, RO) != 0)
                {
                    // RO has been replaced by the intersection regions, each of which takes R2's
                    // id.
                    UDRegions_CorrectChildren(ref RO);
                    for (i = 0; i < RO.nRegion; ++i)
                    {
                        RO.pRegion[i].id = R2.id;
                    }
                    bResult = 1;
                }
                for (i = 0; i < num1; ++i)
                {
                    for (j = 0; j < p1[i].nLine; j++)
                    {
                        UDLine_Delete(ref p1[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p1[i]);
                }
                for (i = 0; i < num2; ++i)
                {
                    for (j = 0; j < p2[i].nLine; j++)
                    {
                        UDLine_Delete(ref p2[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p2[i]);
                }
            }

            if (p1 != null)
            {
                p1 = null;
            }
            if (p2 != null)
            {
                p2 = null;
            }
            if (path1 != null)
            {
                path1 = null;
            }
            if (path2 != null)
            {
                path2 = null;
            }


            return bResult;
        }

        /// <summary>
        /// Return the split result of R1 and R2(only one Region)
        /// </summary>
        public static int CreateDivide(UDRegion R1, UDRegion R2, ref UDRegions RO1, ref UDRegions RO2
            , ref UDRegions RO3)
        {
            UDPolygon[] p1;
            UDPolygon[] p2;
            UDPath[] path1;
            UDPath[] path2;

            int i;
            int j;

            int bResult = 0;

            g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;
            g_point_unique_id = 1;

            int num1 = R1.InsidePaths.nPath + 1;
            int num2 = R2.InsidePaths.nPath + 1;
            p1 = new UDPolygon[num1];
            p2 = new UDPolygon[num2];

            path1 = new UDPath[num1];
            path2 = new UDPath[num2];

            if (p1 != null && p2 != null && path1 != null && path2 != null)
            {
                path1[0] = R1.OutsidePath;
                for (i = 0; i < R1.InsidePaths.nPath; ++i)
                {
                    path1[i + 1] = R1.InsidePaths.pPath[i];
                }
                path2[0] = R2.OutsidePath;
                for (i = 0; i < R2.InsidePaths.nPath; ++i)
                {
                    path2[i + 1] = R2.InsidePaths.pPath[i];
                }
                for (i = 0; i < num1; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path1[i].BezPath.pFPoint, ref path1[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }
                for (i = 0; i < num2; ++i)
                {
                    geoBezierPath.geoBezierPathRemoveDuplicatePoints(ref path2[i].BezPath.pFPoint, ref path2[i].BezPath.nFPoint, MIN_BEZIER_CTLPOINT_DISTANCE);
                }

                // All three parts must succeed: R1 minus R2, the intersection, and R2 minus R1. A
                // no-overlap result from either difference fails the whole divide.
                if (Seperate2Polygons(path1, path2, ref p1, ref p2, num1, num2) != 0
                    && GetInR1OutR2(p1, num1, p2, num2, RO1) != 0
                    && GetIntersect(p1, num1, p2, num2, RO2) != 0
                    && GetInR1OutR2(p2, num2, p1, num1, RO3) != 0
                )
                {
                    UDRegions_CorrectChildren(ref RO1);
                    UDRegions_CorrectChildren(ref RO2);
                    UDRegions_CorrectChildren(ref RO3);
                    // Pieces from R1 alone keep R1's id; the intersection and R2's remainder take
                    // R2's id.
                    for (i = 0; i < RO1.nRegion; ++i)
                    {
                        RO1.pRegion[i].id = R1.id;
                    }
                    for (i = 0; i < RO2.nRegion; ++i)
                    {
                        RO2.pRegion[i].id = R2.id;
                    }
                    for (i = 0; i < RO3.nRegion; ++i)
                    {
                        RO3.pRegion[i].id = R2.id;
                    }
                    bResult = 1;
                }
                for (i = 0; i < num1; ++i)
                {
                    for (j = 0; j < p1[i].nLine; j++)
                    {
                        UDLine_Delete(ref p1[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p1[i]);
                }
                for (i = 0; i < num2; ++i)
                {
                    for (j = 0; j < p2[i].nLine; j++)
                    {
                        UDLine_Delete(ref p2[i].pLine[j]);
                    }
                    UDPolygon_Delete(ref p2[i]);
                }
            }

            if (p1 != null)
            {
                p1 = null;
            }
            if (p2 != null)
            {
                p2 = null;
            }
            if (path1 != null)
            {
                path1 = null;
            }
            if (path2 != null)
            {
                path2 = null;
            }

            return bResult;
        }

        //copy
        private static void CopyRegionsSetToCoTaskMemRegionsSet(UDRegionsSet pSrcRegionsSet, ref UDRegionsSet pDstRegionsSet)
        {
            // The destination gets an array of exactly nRegions entries, holding clones of the
            // source lists.
            pDstRegionsSet.nRegions = pSrcRegionsSet.nRegions;
            pDstRegionsSet.nAlloc = pDstRegionsSet.nRegions;
            pDstRegionsSet.pRegions = new UDRegions[pDstRegionsSet.nAlloc];

            for (int i = 0; i < pSrcRegionsSet.nRegions; ++i)
            {
                pDstRegionsSet.pRegions[i] = pSrcRegionsSet.pRegions[i].Clone();
            }
        }

        // functions ///////////////////////////////////////////////////////////
        internal static int IsBBoxOverlap(geoFRect pBBox1, geoFRect pBBox2)
        {
            geoFRect outBBox = new geoFRect();
            // Returns 1 only when geoIntersectRect reports 1 for the two boxes.
            if (1 == geoCore.geoIntersectRect(pBBox1, pBBox2, ref outBBox))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        internal static int IsPathBBoxOverlap(ref UDPath pPath1, ref UDPath pPath2)
        {
            geoFRect BBox1 = new geoFRect();
            geoFRect BBox2 = new geoFRect();

            BBox1 = UDPath_GetBBox(ref pPath1);
            BBox2 = UDPath_GetBBox(ref pPath2);

            return IsBBoxOverlap(BBox1, BBox2);
        }

        internal static int IsRegionBBoxOverlap(ref UDRegion pRegion1, ref UDRegion pRegion2)
        {
            geoFRect BBox1 = new geoFRect();
            geoFRect BBox2 = new geoFRect();

            BBox1 = UDRegion_GetBBox(ref pRegion1);
            BBox2 = UDRegion_GetBBox(ref pRegion2);

            return IsBBoxOverlap(BBox1, BBox2);
        }

        internal static int IsRegionsBBoxOverlap(UDRegions pRegions1, UDRegions pRegions2)
        {
            geoFRect BBox1 = new geoFRect();
            geoFRect BBox2 = new geoFRect();

            // Uses the boxes of all regions in each list, so both lists must hold at least one
            // region.
            BBox1 = UDRegions_GetBBox(pRegions1);
            BBox2 = UDRegions_GetBBox(pRegions2);

            return IsBBoxOverlap(BBox1, BBox2);
        }

        internal static int IsPathCrossing(ref UDPath pPath1, ref UDPath pPath2)
        {
            // The box test runs first, so broken lines are compared only for paths whose boxes
            // meet.
            if (IsPathBBoxOverlap(ref pPath1, ref pPath2) == 0)
            {
                return 0;
            }

            geoFPolygonArray ppline1 = UDPath_GetBrokenLine(ref pPath1);
            geoFPolygonArray ppline2 = UDPath_GetBrokenLine(ref pPath2);
            if (geoCore.geoChkPolygonPolygonCross(ppline1.pFPoint, ppline1.nFPoint, ppline2.pFPoint, ppline2.nFPoint) == 0)
            {
                return 0;
            }

            return 1;
        }

        internal static int IsPath1ContainPath2(UDPath pPath1, UDPath pPath2)
        {
            if (IsPathBBoxOverlap(ref pPath1, ref pPath2) == 0)
            {
                return 0;
            }

            geoFPolygonArray ppline1 = UDPath_GetBrokenLine(ref pPath1);
            geoFPolygonArray ppline2 = UDPath_GetBrokenLine(ref pPath2);
            // Only result 1 from geoChkPolygonPolygonPosition counts as containment.
            if (1 == geoCore.geoChkPolygonPolygonPosition(ppline1.pFPoint, ppline1.nFPoint, ppline2.pFPoint, ppline2.nFPoint))
            {
                return 1;
            }

            return 0;
        }

        public static int ConvUDPaths2UDRegions(UDPaths pUDPaths, ref UDRegions pUDRegions)
        {
            int nOutside = 0;
            int nHole = 0;
            int k;

            UDPath pOutPath;
            UDPath pTmpPath;
            UDRegion pRegion;
            geoFPointLongArray arrayIdx = new geoFPointLongArray();
            int hasFinished = 0;

            // The input must be all closed and free of self-crossings; otherwise 0 is returned.
            if (UDPaths_IsClosed(pUDPaths) == 0)
            {
                return 0;
            }

            if (UDPaths_CheckSelfCrossing(pUDPaths) == 0)
            {
                return 0;
            }

            // After orientation repair, closed outlines are tagged outer (1) or hole (2) on their
            // cached broken lines, and at least one outer is required.
            UDPaths_CheckAndRepairOrientation(pUDPaths);

            nOutside = UDPaths_ClassifyInSideOutSide(pUDPaths);
            if (nOutside < 1)
            {
                return 0;
            }

            // build UDRegions..
            UDRegions_Initialize(ref pUDRegions, nOutside);
            geoPointArray.geoLongArray_Initialize(ref arrayIdx, pUDPaths.nPath);
            // Each outer path becomes a region, with the path object itself set as the outside
            // path; UDRegions_Add stores the region as a clone.
            for (k = 0; k < pUDPaths.nPath; ++k)
            {
                pOutPath = pUDPaths.pPath[k];
                if (UDPath_GetBrokenLine(ref pOutPath).bClosed == 1)
                {
                    pRegion = UDRegion_New();
                    pRegion.OutsidePath = pOutPath;
                    UDRegions_Add(ref pUDRegions, pRegion);
                    geoPointArray.geoLongArray_Add(ref arrayIdx, k);
                }
            }
            // Each hole goes to the containing outer region with the smallest outside area whose
            // outline it does not cross. A hole contained by none is reversed and becomes a region
            // of its own.
            for (int i = 0; i < pUDPaths.nPath; ++i)
            {
                int maxid = -1;
                double minarea = Double.MaxValue;
                pTmpPath = pUDPaths.pPath[i];
                if (UDPath_GetBrokenLine(ref pTmpPath).bClosed == 2)
                {
                    for (k = 0; k < pUDRegions.nRegion; ++k)
                    {
                        pRegion = pUDRegions.pRegion[k];
                        pOutPath = pRegion.OutsidePath;
                        if (IsPath1ContainPath2(pOutPath, pTmpPath) != 0)
                        {
                            geoFPolygonArray ppline = UDPath_GetBrokenLine(ref pOutPath);
                            double toutarea;
                            toutarea = geoCore.geoGetPolygonArea(ppline.pFPoint, ppline.nFPoint);
                            if (toutarea < minarea && IsPathCrossing(ref pOutPath, ref pTmpPath) == 0)
                            {
                                minarea = toutarea;
                                maxid = k;
                            }
                        }
                    }
                    if (maxid >= 0)
                    {
                        pRegion = pUDRegions.pRegion[maxid];
                        UDPaths_Add(ref pRegion.InsidePaths, pTmpPath);
                        ++nHole;
                    }
                    else
                    {
                        // Reversing makes the orphan hole run like an outer path, and its cache is
                        // rebuilt for the new point order.
                        geoBezierPath.geoBezierPathReverse(ref pTmpPath.BezPath.pFPoint, pTmpPath.BezPath.nFPoint);
                        UDPath_BuildAuxInfo(ref pTmpPath);

                        pRegion = UDRegion_New();
                        pRegion.OutsidePath = pTmpPath;
                        UDRegions_Add(ref pUDRegions, pRegion);
                        ++nOutside;
                    }
                }
            }

            // UDPaths_Free finalizes slots up to nAlloc, so zero here keeps the caller's
            // UDPaths_Finalize from finalizing paths that regions still use.
            pUDPaths.nAlloc = 0; // to avoid memory release
            geoPointArray.geoLongArray_Finalize(ref arrayIdx);
            if (hasFinished != 0)
            {
                return 0;
            }

            // Fails if any two holes of one region cross each other.
            for (k = 0; k < pUDRegions.nRegion; ++k)
            {
                pRegion = pUDRegions.pRegion[k];
                for (int i = 0; i < pRegion.InsidePaths.nPath - 1; ++i)
                {
                    pOutPath = pRegion.InsidePaths.pPath[i];
                    for (int j = i + 1; j < pRegion.InsidePaths.nPath; ++j)
                    {
                        pTmpPath = pRegion.InsidePaths.pPath[j];
                        if (IsPathCrossing(ref pOutPath, ref pTmpPath) != 0)
                        {
                            return 0;
                        }
                    }
                }
            }

            return 1;
        }

        public static int CreateMultiUnion(UDRegions InRegions, ref UDRegions OutRegions)
        {
            UDRegions TmpRegions = new UDRegions();
            UDRegion R1, R2, RO;

            int bResult = 0;
            int bChanged = 0;

            if ((RO = UDRegion_New()) == null)
            {
                return bResult;
            }

            if (UDRegions_Initialize(ref TmpRegions, InRegions.nRegion) == 0)
            {
                UDRegion_Delete(ref RO);
                return bResult;
            }

            // The input regions are cloned into TmpRegions and the input list is emptied by count,
            // so only TmpRegions is merged.
            for (int i = 0; i < InRegions.nRegion; ++i)
            {
                UDRegions_Add(ref TmpRegions, InRegions.pRegion[i]);
            }
            UDRegions_RemoveAll(ref InRegions);

            // Any two overlapping regions are united. The union replaces region i, region j is
            // removed, and i-- with break restarts the scan from the new region i.
            for (int i = 0; i < TmpRegions.nRegion; ++i)
            {
                for (int j = i + 1; j < TmpRegions.nRegion; ++j)
                {
                    R1 = TmpRegions.pRegion[i];
                    R2 = TmpRegions.pRegion[j];
                    if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                    {
                        // A union result is written into RO, so a fresh RO is made after each
                        // successful merge.
                        int cret = CreateUnion(R1, R2, ref RO);
                        if (cret != 0)
                        {
                            UDRegion_SetPathOrientation(ref RO);

                            UDRegion_Delete(ref R2);
                            UDRegion_Delete(ref R1);
                            TmpRegions.pRegion[i] = RO;
                            UDRegions_RemoveAt(ref TmpRegions, j);
                            if ((RO = UDRegion_New()) == null)
                                goto L0;
                            bChanged = 1;

                            i--;
                            break;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                        {
                            goto L0;
                        }
                    }
                }
            }

            // Returns 1 only if at least one merge happened, but the merged list is handed out
            // either way.
            if (bChanged != 0)
            {
                bResult = 1;
            }

            UDRegions_SetSize(ref OutRegions, TmpRegions.nRegion);
            for (int i = 0; i < TmpRegions.nRegion; ++i)
            {
                OutRegions.pRegion[i] = TmpRegions.pRegion[i];
            }
            // A zero count keeps the cleanup below from deleting regions now held by OutRegions.
            TmpRegions.nRegion = 0;

        L0:
            UDRegions_FreeAllMem(ref TmpRegions);
            UDRegion_Delete(ref RO);
            return bResult;
        }

        internal static int CreateUnionFrom2Regions(ref UDRegions pInRegions1, ref UDRegions pInRegions2, ref UDRegions pOutRegions)
        {
            UDRegions TmpRegions = new UDRegions();
            UDRegion R1, R2, RO;

            int bBusy = 0;
            int bResult = 0;

            if ((RO = UDRegion_New()) == null)
            {
                return bResult;
            }

            if (UDRegions_Initialize(ref TmpRegions, pInRegions1.nRegion + pInRegions2.nRegion) == 0)
            {
                UDRegion_Delete(ref RO);
                return bResult;
            }

            int i;
            // Finds the first pair, one region from each list, whose boxes overlap and that
            // unites; bBusy stops both loops there.
            for (i = 0; i < pInRegions1.nRegion && bBusy == 0; ++i)
            {
                R1 = pInRegions1.pRegion[i];
                for (int j = 0; j < pInRegions2.nRegion && bBusy == 0; ++j)
                {
                    R2 = pInRegions2.pRegion[j];
                    if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                    {
                        int cret = CreateUnion(R1, R2, ref RO);
                        if (cret != 0)
                        {
                            UDRegion_SetPathOrientation(ref RO);

                            // The combined list holds every other region of both lists plus the
                            // union, placed where R2 sat among list 2's regions.
                            for (int k = 0; k < i; ++k)
                                UDRegions_Add(ref TmpRegions, pInRegions1.pRegion[k]);
                            for (int k = i + 1; k < pInRegions1.nRegion; ++k)
                                UDRegions_Add(ref TmpRegions, pInRegions1.pRegion[k]);
                            for (int k = 0; k < j; ++k)
                                UDRegions_Add(ref TmpRegions, pInRegions2.pRegion[k]);

                            UDRegions_Add(ref TmpRegions, RO);

                            for (int k = j + 1; k < pInRegions2.nRegion; ++k)
                                UDRegions_Add(ref TmpRegions, pInRegions2.pRegion[k]);

                            UDRegion_Delete(ref R1);
                            UDRegion_Delete(ref R2);
                            bBusy = 1;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR
                            || g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                        {
                            // On an allocation or stitching error both input lists are emptied by
                            // count before leaving.
                            UDRegions_RemoveAll(ref pInRegions1);
                            UDRegions_RemoveAll(ref pInRegions2);
                            goto L0;
                        }
                    }
                }
            }

            // After a first union, the combined list is merged pairwise again, as in
            // CreateMultiUnion. With no union, 0 is returned and the inputs are left alone.
            if (bBusy != 0)
            {
                UDRegions_RemoveAll(ref pInRegions1);
                UDRegions_RemoveAll(ref pInRegions2);

                if ((RO = UDRegion_New()) != null)
                {
                    for (i = 0; i < TmpRegions.nRegion; ++i)
                    {
                        R1 = TmpRegions.pRegion[i];
                        for (int j = i + 1; j < TmpRegions.nRegion; ++j)
                        {
                            R2 = TmpRegions.pRegion[j];
                            if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                            {
                                int cret = CreateUnion(R1, R2, ref RO);
                                if (cret != 0)
                                {
                                    UDRegion_SetPathOrientation(ref RO);

                                    UDRegion_Delete(ref R2);
                                    UDRegion_Delete(ref R1);
                                    TmpRegions.pRegion[i] = RO;
                                    UDRegions_RemoveAt(ref TmpRegions, j);
                                    if ((RO = UDRegion_New()) == null)
                                        goto L0;

                                    i--;
                                    break;
                                }
                                else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR
                                    || g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                                {
                                    goto L0;
                                }
                            }
                        }
                    }

                    bResult = 1;
                    UDRegions_SetSize(ref pOutRegions, TmpRegions.nRegion);
                    for (i = 0; i < TmpRegions.nRegion; ++i)
                    {
                        pOutRegions.pRegion[i] = TmpRegions.pRegion[i];
                    }
                    TmpRegions.nRegion = 0;
                }
            }

        L0:
            UDRegions_FreeAllMem(ref TmpRegions);
            UDRegion_Delete(ref RO);
            return bResult;
        }

        public static int CreateUDPathsUnion(UDPathsSet pInPathsSet, int bAndCondition, ref UDRegionsSet pOutRegionsSet, ref int iErrCode)
        {
            int bResult = 0;
            int bBusy = 0;

            UDRegionsSet pInRegionsSet = new UDRegionsSet();
            UDRegions Regions = null;
            UDRegions TmpRegions = null;
            UDRegions RO = null;

            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;

            if ((RO = UDRegions_New()) == null)
            {
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                return bResult;
            }

            if (UDRegionsSet_Initialize(ref pInRegionsSet, pInPathsSet.nPaths) == 0)
            {
                UDRegions_Delete(ref RO);
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                return bResult;
            }

            // Stage one copies each input path list, builds its caches, drops its small paths,
            // turns it into regions and unites it within itself. The result is added to
            // pInRegionsSet with an id equal to its input index.
            for (int i = 0; i < pInPathsSet.nPaths; ++i)
            {
                UDPaths pPaths = pInPathsSet.pPaths[i];
                UDPaths Paths = new UDPaths();
                UDRegions Regions1 = new UDRegions();

                RO.id = i;
                UDPaths_Initialize(ref Paths, 0);
                UDRegions_Initialize(ref Regions1, 0);
                if (UDPaths_Copy(ref Paths, pPaths) == 0)
                {
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                    goto L1;
                }
                UDPaths_BuildAuxInfo(ref Paths);
                UDPaths_RemoveSmallPath(ref Paths);
                // A list left empty after filtering is skipped without error.
                if (Paths.nPath == 0)
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    continue;
                }

                if (ConvUDPaths2UDRegions(Paths, ref Regions1) != 0)
                {
                    if (CreateMultiUnion(Regions1, ref RO) != 0)
                    {
                        bBusy = 1;
                    }

                    UDRegionsSet_Add(ref pInRegionsSet, RO);
                    if ((RO = UDRegions_New()) == null)
                    {
                        iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                        goto L1;
                    }
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                }
                else
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    // A list that cannot form regions fails the whole call as an illegal shape.
                    g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    goto L1;
                }
            }

            // Stage two unites overlapping region lists pairwise. The result takes the larger of
            // the two ids and replaces list i, and i-- with break restarts from it.
            for (int i = 0; i < pInRegionsSet.nRegions; ++i)
            {
                Regions = pInRegionsSet.pRegions[i];

                for (int j = i + 1; j < pInRegionsSet.nRegions; ++j)
                {
                    TmpRegions = pInRegionsSet.pRegions[j];
                    if (IsRegionsBBoxOverlap(Regions, TmpRegions) != 0)
                    {
                        int cret = CreateUnionFrom2Regions(ref Regions, ref TmpRegions, ref RO);
                        if (cret != 0)
                        {
                            if (Regions.id < TmpRegions.id)
                                RO.id = TmpRegions.id;
                            else
                                RO.id = Regions.id;
                            UDRegions_Delete(ref TmpRegions);
                            UDRegions_Delete(ref Regions);
                            pInRegionsSet.pRegions[i] = RO;
                            UDRegionsSet_RemoveAt(ref pInRegionsSet, j);
                            if ((RO = UDRegions_New()) == null)
                            {
                                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                                goto L1;
                            }
                            bBusy = 1;

                            i--;
                            break;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                        {
                            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                            goto L1;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                        {
                            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                            goto L1;
                        }
                    }
                }
            }

            // With bAndCondition zero, having no merge still counts as success and the lists are
            // returned as they are. With it set, no merge is reported as no overlap.
            if (bBusy == 0)
            {
                if (bAndCondition == 0)
                {
                    goto L0;
                }
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                goto L1;
            }

            // With bAndCondition set, every list must have merged into one; otherwise iErrCode is
            // set to 1 and the call fails.
            if ((bAndCondition != 0) && (pInRegionsSet.nRegions > 1))
            {
                iErrCode = 1;
                goto L1;
            }

        L0:
            bResult = 1;

            // Cached outlines are dropped before output, so they are rebuilt from the final points
            // when next needed.
            for (int i = 0; i < pInRegionsSet.nRegions; ++i)
            {
                UDRegions pRegions = pInRegionsSet.pRegions[i];
                for (int j = 0; j < pRegions.nRegion; ++j)
                {
                    UDRegion pRegion = pRegions.pRegion[j];
                    UDRegion_CleanAuxInfo(ref pRegion);
                }
            }
            pOutRegionsSet = pInRegionsSet.Clone();

            // Detaching the array leaves the cleanup at L1 nothing to free.
            pInRegionsSet.pRegions = null;
            pInRegionsSet.nAlloc = pInRegionsSet.nRegions = 0;

        L1:
            UDRegionsSet_FreeAllMem(ref pInRegionsSet);
            UDRegions_Delete(ref RO);
            return bResult;
        }

        public static int CreateMultiRemoveOverlap(UDRegions pInRegions, ref UDRegions pOutRegions)
        {
            UDRegions pTmpRegions1 = new UDRegions();
            UDRegions pTmpRegions2 = new UDRegions();
            UDRegion R1, R2;

            int bResult = 0;
            int bChanged = 0;

            UDRegions_Initialize(ref pTmpRegions1, 100);
            UDRegions_Initialize(ref pTmpRegions2, 100);

            // Region 0 is read first, so the input must not be empty. Regions are taken in order:
            // each new region cuts every accepted region it overlaps and is then accepted whole.
            if (UDRegions_Add(ref pTmpRegions1, pInRegions.pRegion[0]) != 0)
            {
                UDRegions_RemoveAt(ref pInRegions, 0);
                for (; 0 < pInRegions.nRegion; )
                {
                    R2 = pInRegions.pRegion[0];
                    UDRegions_RemoveAt(ref pInRegions, 0);
                    int i;
                    for (i = 0; i < pTmpRegions1.nRegion; ++i)
                    {
                        R1 = pTmpRegions1.pRegion[i];
                        if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                        {
                            // An overlapped region is replaced by its pieces, inserted at its own
                            // slot, and i moves to the last piece. Example: i 2 with three pieces
                            // fills slots 2–4 and the next check is slot 5; with no pieces i drops
                            // to 1, so slot 2 is checked next.
                            if (CreateRemoveOverlap(R1, R2, pTmpRegions2) != 0)
                            {
                                for (int j = 0; j < pTmpRegions2.nRegion; ++j)
                                    UDRegion_SetPathOrientation(ref pTmpRegions2.pRegion[j]);

                                UDRegions_RemoveAt(ref pTmpRegions1, i);
                                UDRegion_Delete(ref R1);

                                for (int j = 0; j < pTmpRegions2.nRegion; ++j)
                                {
                                    if (UDRegions_InsertAt(ref pTmpRegions1, i + j, pTmpRegions2.pRegion[j]) == 0)
                                    {
                                        goto L0;
                                    }
                                }
                                i += pTmpRegions2.nRegion - 1;
                                bChanged = 1;
                            }
                            else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                            {
                                UDRegions_RemoveAll(ref pTmpRegions2);
                                goto L0;
                            }
                            // The pieces list is emptied by count after every attempt, so the next
                            // CreateRemoveOverlap starts with an empty output.
                            UDRegions_RemoveAll(ref pTmpRegions2);
                        }
                    }
                    if (UDRegions_Add(ref pTmpRegions1, R2) == 0)
                    {
                        goto L0;
                    }
                }

                if (bChanged != 0)
                {
                    bResult = 1;
                }

                UDRegions_SetSize(ref pOutRegions, pTmpRegions1.nRegion);
                for (int i = 0; i < pTmpRegions1.nRegion; ++i)
                {
                    pOutRegions.pRegion[i] = pTmpRegions1.pRegion[i];
                }
                // A zero count keeps the cleanup from deleting regions now held by pOutRegions.
                pTmpRegions1.nRegion = 0;
            }

        L0:
            UDRegions_FreeAllMem(ref pTmpRegions1);
            UDRegions_FreeAllMem(ref pTmpRegions2);
            return bResult;
        }

        internal static int CreateRemoveOverlapFrom2Regions(UDRegions pInRegions1, UDRegions pInRegions2, ref UDRegions pOutRegions)
        {
            UDRegions pTmpRegions1 = new UDRegions();
            UDRegions pTmpRegions2 = new UDRegions();
            UDRegion R1, R2;

            int bBusy = 0;
            int bResult = 0;

            UDRegions_Initialize(ref pTmpRegions1, pInRegions1.nRegion);
            UDRegions_Initialize(ref pTmpRegions2, 100);

            int i;
            for (i = 0; i < pInRegions1.nRegion; ++i)
            {
                UDRegions_Add(ref pTmpRegions1, pInRegions1.pRegion[i]);
            }

            // Each region of list 2 cuts every overlapping region of a working copy of list 1;
            // list 2's regions are not added to the output.
            for (int j = 0; j < pInRegions2.nRegion; ++j)
            {
                R2 = pInRegions2.pRegion[j];
                for (i = 0; i < pTmpRegions1.nRegion; ++i)
                {
                    R1 = pTmpRegions1.pRegion[i];
                    if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                    {
                        if (CreateRemoveOverlap(R1, R2, pTmpRegions2) != 0)
                        {
                            for (int k = 0; k < pTmpRegions2.nRegion; ++k)
                                UDRegion_SetPathOrientation(ref pTmpRegions2.pRegion[k]);

                            UDRegion_Delete(ref R1);
                            UDRegions_RemoveAt(ref pTmpRegions1, i);

                            for (int k = 0; k < pTmpRegions2.nRegion; ++k)
                            {
                                if (UDRegions_InsertAt(ref pTmpRegions1, i + k, pTmpRegions2.pRegion[k]) == 0)
                                {
                                    goto L0;
                                }
                            }
                            i += pTmpRegions2.nRegion - 1;
                            bBusy = 1;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR
                            || g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                        {
                            UDRegions_RemoveAll(ref pTmpRegions2);
                            UDRegions_RemoveAll(ref pInRegions1);
                            goto L0;
                        }
                        UDRegions_RemoveAll(ref pTmpRegions2);
                    }
                }
            }

            // With no cut, the working copy is emptied by count and 0 is returned. With cuts, list
            // 1 is emptied and the pieces are handed to pOutRegions.
            if (bBusy == 0)
            {
                UDRegions_RemoveAll(ref pTmpRegions1);
            }
            else
            {
                UDRegions_RemoveAll(ref pInRegions1);

                bResult = 1;
                UDRegions_SetSize(ref pOutRegions, pTmpRegions1.nRegion);
                for (i = 0; i < pTmpRegions1.nRegion; ++i)
                {
                    pOutRegions.pRegion[i] = pTmpRegions1.pRegion[i];
                }
                pTmpRegions1.nRegion = 0;
            }

        L0:
            UDRegions_FreeAllMem(ref pTmpRegions1);
            UDRegions_Finalize(ref pTmpRegions2);
            return bResult;
        }

        public static int CreateUDPathsRemoveOverlap(UDPathsSet pInPathsSet, int bAndCondition, ref UDRegionsSet pOutRegionsSet, ref int iErrCode)
        {
            int bResult = 0;
            UDRegionsSet pInRegionsSet = new UDRegionsSet();
            UDRegionsSet RO1 = new UDRegionsSet();
            UDRegions Regions, TmpRegions;
            UDRegions RO;

            int bBusy = 0;

            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;

            if ((RO = UDRegions_New()) == null)
            {
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                return bResult;
            }
            UDRegionsSet_Initialize(ref pInRegionsSet, pInPathsSet.nPaths);
            UDRegionsSet_Initialize(ref RO1, pInPathsSet.nPaths);

            for (int i = 0; i < pInPathsSet.nPaths; ++i)
            {
                UDPaths pPaths = pInPathsSet.pPaths[i];
                UDPaths Paths = new UDPaths();
                UDRegions Regions1 = new UDRegions();

                RO.id = i;
                UDPaths_Initialize(ref Paths, 0);
                UDRegions_Initialize(ref Regions1, 0);
                if (UDPaths_Copy(ref Paths, pPaths) == 0)
                {
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                    goto L1;
                }
                UDPaths_BuildAuxInfo(ref Paths);
                UDPaths_RemoveSmallPath(ref Paths);
                if (Paths.nPath == 0)
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    continue;
                }

                if (ConvUDPaths2UDRegions(Paths, ref Regions1) != 0)
                {
                    if (CreateMultiRemoveOverlap(Regions1, ref RO) != 0)
                    {
                        bBusy = 1;
                    }
 
                    UDRegionsSet_Add(ref pInRegionsSet, RO);
                    if ((RO = UDRegions_New()) == null)
                    {
                        iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                        goto L1;
                    }
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                }
                else
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    goto L1;
                }
            }

            // Region lists are taken in input order. The first goes straight into RO1, and each
            // later list cuts every overlapping list already in RO1 and is then appended whole.
            if (pInRegionsSet.nRegions > 0)
            {
                if (UDRegionsSet_Add(ref RO1, pInRegionsSet.pRegions[0]) == 0)
                {
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                    goto L1;
                }
                UDRegionsSet_RemoveAt(ref pInRegionsSet, 0);
            }

            while (0 < pInRegionsSet.nRegions)
            {
                TmpRegions = pInRegionsSet.pRegions[0];
                UDRegionsSet_RemoveAt(ref pInRegionsSet, 0);
                for (int i = 0; i < RO1.nRegions; ++i)
                {
                    Regions = RO1.pRegions[i];
                    if (IsRegionsBBoxOverlap(Regions, TmpRegions) != 0)
                    {
                        if (CreateRemoveOverlapFrom2Regions(Regions, TmpRegions, ref RO) != 0)
                        {
                            // Adding 10000 marks a list that was cut at least once, and the mark
                            // is removed at the end with %= 10000. Example: id 3 cut twice becomes
                            // 10003, then 20003, and ends as 3.
                            RO.id = Regions.id + 10000;
                            UDRegions_Delete(ref Regions);
                            // A list cut away completely is removed from RO1, and i-- rechecks the
                            // slot that shifted in.
                            if (RO.nRegion > 0)
                            {
                                RO1.pRegions[i] = RO;
                                if ((RO = UDRegions_New()) == null)
                                {
                                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                                    goto L1;
                                }
                            }
                            else
                            {
                                UDRegionsSet_RemoveAt(ref RO1, i);
                                i--;
                            }
                            bBusy = 1;
                        }
                        else
                        {
                            if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                            {
                                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                                goto L1;
                            }
                            else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                            {
                                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                                goto L1;
                            }
                        }
                    }
                }
                if (UDRegionsSet_Add(ref RO1, TmpRegions) == 0)
                {
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                    goto L1;
                }
            }

            // With bAndCondition set and no cut at all, no output is produced and iErrCode reports
            // no overlap.
            if ((bBusy == 0) && (bAndCondition != 0))
            {
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
            }
            else
            {
                // The last list is skipped, since nothing after it can cut it. With bAndCondition
                // set, any other list left uncut fails the call with iErrCode 1.
                for (int i = 0; i < RO1.nRegions - 1; ++i)
                {
                    Regions = RO1.pRegions[i];
                    if (Regions.id >= 10000)
                    {
                        Regions.id %= 10000;
                    }
                    else if (bAndCondition != 0)
                    {
                        iErrCode = 1;
                        goto L1;
                    }
                }
                bResult = 1;
                for (int i = 0; i < RO1.nRegions; ++i)
                {
                    UDRegions pRegions = RO1.pRegions[i];
                    for (int j = 0; j < pRegions.nRegion; ++j)
                    {
                        UDRegion pRegion = pRegions.pRegion[j];
                        UDRegion_CleanAuxInfo(ref pRegion);
                    }
                }
                pOutRegionsSet = RO1.Clone();
                RO1.pRegions = null;
                RO1.nAlloc = RO1.nRegions = 0;
            }
        L1:
            UDRegionsSet_FreeAllMem(ref RO1);
            UDRegionsSet_FreeAllMem(ref pInRegionsSet);
            UDRegions_Delete(ref RO);
            return bResult;
        }

        public static int CreateMultiDivide(UDRegions pInRegions, ref UDRegions pOutRegions)
        {
            UDRegions pTmpRegions1 = new UDRegions();
            UDRegions pTmpRegions2 = new UDRegions();
            UDRegions pTmpRegions3 = new UDRegions();
            UDRegions pTmpRegions4 = new UDRegions();
            UDRegions pTmpRegions5 = new UDRegions();
            UDRegion R1, R2;

            int bResult = 0;
            int bChanged = 0;

            UDRegions_Initialize(ref pTmpRegions1, 100);
            UDRegions_Initialize(ref pTmpRegions2, 100);
            UDRegions_Initialize(ref pTmpRegions3, 100);
            UDRegions_Initialize(ref pTmpRegions4, 100);
            UDRegions_Initialize(ref pTmpRegions5, 100);

            // Region 0 is read first, so the input must not be empty. Each further region is cut
            // against every accepted region; its leftover pieces wait in pTmpRegions2 and are
            // accepted once every accepted region has been tried.
            if (UDRegions_Add(ref pTmpRegions1, pInRegions.pRegion[0]) != 0)
            {
                UDRegions_RemoveAt(ref pInRegions, 0);
                for (; 0 < pInRegions.nRegion; )
                {
                    if (UDRegions_Add(ref pTmpRegions2, pInRegions.pRegion[0]) == 0)
                    {
                        goto L0;
                    }
                    UDRegions_RemoveAt(ref pInRegions, 0);
                    int j;
                    for (j = 0; j < pTmpRegions2.nRegion; ++j)
                    {
                        int i;
                        for (i = 0; i < pTmpRegions1.nRegion; ++i)
                        {
                            // A pending piece can be used up, leaving j past the end, so the scan
                            // stops.
                            if (j >= pTmpRegions2.nRegion)
                            {
                                break;
                            }
                            R2 = pTmpRegions2.pRegion[j];
                            R1 = pTmpRegions1.pRegion[i];
                            if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                            {
                                // A divide replaces accepted R1 by its own remainder followed by
                                // the intersection, and replaces pending R2 by its remainder. R2's
                                // pieces then continue against the remaining accepted regions.
                                if (CreateDivide(R1, R2, ref pTmpRegions3, ref pTmpRegions4, ref pTmpRegions5) != 0)
                                {
                                    int k;
                                    for (k = 0; k < pTmpRegions3.nRegion; ++k)
                                        UDRegion_SetPathOrientation(ref pTmpRegions3.pRegion[k]);
                                    for (k = 0; k < pTmpRegions4.nRegion; ++k)
                                        UDRegion_SetPathOrientation(ref pTmpRegions4.pRegion[k]);
                                    for (k = 0; k < pTmpRegions5.nRegion; ++k)
                                        UDRegion_SetPathOrientation(ref pTmpRegions5.pRegion[k]);

                                    UDRegions_RemoveAt(ref pTmpRegions1, i);
                                    UDRegion_Delete(ref R1);
                                    for (k = 0; k < pTmpRegions3.nRegion; ++k)
                                    {
                                        if (UDRegions_InsertAt(ref pTmpRegions1, i + k, pTmpRegions3.pRegion[k]) == 0)
                                        {
                                            goto L0;
                                        }
                                    }
                                    // i ends on the last inserted intersection piece, so new
                                    // pieces are not divided again. Example: i 0 with two
                                    // remainder pieces and one intersection piece fills slots 0–2,
                                    // and the next check is slot 3.
                                    i += pTmpRegions3.nRegion;
                                    for (k = 0; k < pTmpRegions4.nRegion; ++k)
                                    {
                                        if (UDRegions_InsertAt(ref pTmpRegions1, i + k, pTmpRegions4.pRegion[k]) == 0)
                                        {
                                            goto L0;
                                        }
                                    }
                                    i += pTmpRegions4.nRegion - 1;
                                    UDRegions_RemoveAt(ref pTmpRegions2, j);
                                    UDRegion_Delete(ref R2);
                                    for (k = 0; k < pTmpRegions5.nRegion; ++k)
                                    {
                                        if (UDRegions_InsertAt(ref pTmpRegions2, j + k, pTmpRegions5.pRegion[k]) == 0)
                                        {
                                            goto L0;
                                        }
                                    }

                                    bChanged = 1;
                                }
                                else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                                {
                                    UDRegions_Finalize(ref pTmpRegions3);
                                    UDRegions_Finalize(ref pTmpRegions4);
                                    UDRegions_Finalize(ref pTmpRegions5);
                                    goto L0;
                                }
                                // The three output lists are finalized after every attempt,
                                // because GetInR1OutR2 leaves its output untouched when one shape
                                // lies inside the other. Starting empty keeps old pieces from
                                // being reused.
                                UDRegions_Finalize(ref pTmpRegions3);
                                UDRegions_Finalize(ref pTmpRegions4);
                                UDRegions_Finalize(ref pTmpRegions5);
                            }
                        }
                    }
                    // Whatever is left of the new region is accepted after all checks.
                    for (j = 0; j < pTmpRegions2.nRegion; ++j)
                    {
                        if (UDRegions_Add(ref pTmpRegions1, pTmpRegions2.pRegion[j]) == 0)
                        {
                            goto L0;
                        }
                    }
                    UDRegions_RemoveAll(ref pTmpRegions2);
                }

                if (bChanged != 0)
                {
                    bResult = 1;
                }

                UDRegions_SetSize(ref pOutRegions, pTmpRegions1.nRegion);
                for (int i = 0; i < pTmpRegions1.nRegion; ++i)
                {
                    pOutRegions.pRegion[i] = pTmpRegions1.pRegion[i];
                }
                pTmpRegions1.nRegion = 0;
            }

        L0:
            UDRegions_FreeAllMem(ref pTmpRegions1);
            UDRegions_FreeAllMem(ref pTmpRegions2);
            UDRegions_FreeAllMem(ref pTmpRegions3);
            UDRegions_FreeAllMem(ref pTmpRegions4);
            UDRegions_FreeAllMem(ref pTmpRegions5);
            return bResult;
        }

        internal static int CreateDivideFrom2Regions(UDRegions pInRegions1, UDRegions pInRegions2, ref UDRegions pOutRegions)
        {
            UDRegions pTmpRegions1 = new UDRegions();
            UDRegions pTmpRegions2 = new UDRegions();
            UDRegions pTmpRegions3 = new UDRegions();
            UDRegions pTmpRegions4 = new UDRegions();
            UDRegions pTmpRegions5 = new UDRegions();
            UDRegion R1, R2;
            int i, j;
            int bResult = 0;
            int bChanged = 0;
            UDRegions_Initialize(ref pTmpRegions1, 100);
            UDRegions_Initialize(ref pTmpRegions2, 100);
            UDRegions_Initialize(ref pTmpRegions3, 100);
            UDRegions_Initialize(ref pTmpRegions4, 100);
            UDRegions_Initialize(ref pTmpRegions5, 100);

            // NoDealOrg holds, for each pending piece of list 2, the index in list 1 where its
            // scan starts. Pieces split off by a divide start past the pieces that divide created.
            geoPointArray.geoLongArray NoDealOrg = new geoPointArray.geoLongArray();
            geoPointArray.geoLongArray_Initialize(ref NoDealOrg, 100);

            for (i = 0; i < pInRegions1.nRegion; ++i)
            {
                UDRegions_Add(ref pTmpRegions1, pInRegions1.pRegion[i]);
            }

            for (i = 0; i < pInRegions2.nRegion; ++i)
            {
                UDRegions_Add(ref pTmpRegions2, pInRegions2.pRegion[i]);
                geoPointArray.geoLongArray_Add(ref NoDealOrg, 0);
            }

            for (j = 0; j < pTmpRegions2.nRegion; ++j)
            {
                i = (int)NoDealOrg.pLong[j];
                for (; i < pTmpRegions1.nRegion; ++i)
                {
                    R2 = pTmpRegions2.pRegion[j];
                    R1 = pTmpRegions1.pRegion[i];
                    if (IsRegionBBoxOverlap(ref R1, ref R2) != 0)
                    {
                        if (CreateDivide(R1, R2, ref pTmpRegions3, ref pTmpRegions4, ref pTmpRegions5) != 0)
                        {
                            int k;
                            for (k = 0; k < pTmpRegions3.nRegion; ++k)
                                UDRegion_SetPathOrientation(ref pTmpRegions3.pRegion[k]);
                            for (k = 0; k < pTmpRegions4.nRegion; ++k)
                                UDRegion_SetPathOrientation(ref pTmpRegions4.pRegion[k]);
                            for (k = 0; k < pTmpRegions5.nRegion; ++k)
                                UDRegion_SetPathOrientation(ref pTmpRegions5.pRegion[k]);

                            UDRegions_RemoveAt(ref pTmpRegions1, i);
                            UDRegion_Delete(ref R1);
                            for (k = 0; k < pTmpRegions3.nRegion; ++k)
                            {
                                if (UDRegions_InsertAt(ref pTmpRegions1, i + k, pTmpRegions3.pRegion[k]) == 0)
                                {
                                    goto L1;
                                }
                            }
                            i += pTmpRegions3.nRegion;
                            for (k = 0; k < pTmpRegions4.nRegion; ++k)
                            {
                                if (UDRegions_InsertAt(ref pTmpRegions1, i + k, pTmpRegions4.pRegion[k]) == 0)
                                {
                                    goto L1;
                                }
                            }
                            i += pTmpRegions4.nRegion - 1;

                            UDRegions_RemoveAt(ref pTmpRegions2, j);
                            geoPointArray.geoLongArray_RemoveAt(ref NoDealOrg, j);
                            UDRegion_Delete(ref R2);
                            for (k = 0; k < pTmpRegions5.nRegion; ++k)
                            {
                                // New remainder pieces of R2 start their scans at i + 1, past this
                                // divide's intersection pieces.
                                if ((UDRegions_InsertAt(ref pTmpRegions2, j + k, pTmpRegions5.pRegion[k]) == 0)
                                    || (geoPointArray.geoLongArray_InsertAt(ref NoDealOrg, j + k, i + 1) == 0))
                                {
                                    goto L1;
                                }
                            }

                            bChanged = 1;
                            // If R2 is used up, j-- with break makes the outer loop revisit slot
                            // j, which now holds the next pending piece.
                            if (0 == pTmpRegions5.nRegion)
                            {
                                UDRegions_RemoveAll(ref pTmpRegions3);
                                UDRegions_RemoveAll(ref pTmpRegions4);
                                UDRegions_RemoveAll(ref pTmpRegions5);
                                --j;
                                break;
                            }
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR
                            || g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                        {
                            UDRegions_RemoveAll(ref pTmpRegions3);
                            UDRegions_RemoveAll(ref pTmpRegions4);
                            UDRegions_RemoveAll(ref pTmpRegions5);
                            UDRegions_RemoveAll(ref pInRegions1);
                            UDRegions_RemoveAll(ref pInRegions2);
                            goto L1;
                        }
                        UDRegions_RemoveAll(ref pTmpRegions3);
                        UDRegions_RemoveAll(ref pTmpRegions4);
                        UDRegions_RemoveAll(ref pTmpRegions5);
                    }
                }
                // The guard skips the marking when the piece in slot 0 was used up and j became
                // −1.
                if (j >= 0)
                {
                    NoDealOrg.pLong[j] = long.MaxValue;
                }
            }

            // The output is list 1's pieces followed by list 2's pieces. With no divide, both
            // working lists are emptied and 0 is returned.
            if (bChanged == 0)
            {
                UDRegions_RemoveAll(ref pTmpRegions1);
                UDRegions_RemoveAll(ref pTmpRegions2);
            }
            else
            {
                UDRegions_RemoveAll(ref pInRegions1);
                UDRegions_RemoveAll(ref pInRegions2);

                bResult = 1;
                UDRegions_SetSize(ref pOutRegions, pTmpRegions1.nRegion + pTmpRegions2.nRegion);

                for (i = 0; i < pTmpRegions1.nRegion; ++i)
                {
                    pOutRegions.pRegion[i] = pTmpRegions1.pRegion[i];
                }
                for (i = 0; i < pTmpRegions2.nRegion; ++i)
                {
                    pOutRegions.pRegion[pTmpRegions1.nRegion + i] = pTmpRegions2.pRegion[i];
                }

                pTmpRegions1.nRegion = 0;
                pTmpRegions2.nRegion = 0;
            }

        L1:
            UDRegions_FreeAllMem(ref pTmpRegions1);
            UDRegions_FreeAllMem(ref pTmpRegions2);
            UDRegions_FreeAllMem(ref pTmpRegions3);
            UDRegions_FreeAllMem(ref pTmpRegions4);
            UDRegions_FreeAllMem(ref pTmpRegions5);
            geoPointArray.geoLongArray_Finalize(ref NoDealOrg);
            return bResult;
        }

        public static int CreateUDPathsDivide(UDPathsSet pInPathsSet, int bAndCondition, ref UDRegionsSet pOutRegionsSet
            , ref int iErrCode)
        {
            int bResult = 0;

            int bBusy = 0;

            UDRegionsSet pInRegionsSet = new UDRegionsSet();
            UDRegions Regions = null;
            UDRegions TmpRegions = null;
            UDRegions RO = null;

            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NO_ERR;

            if ((RO = UDRegions_New()) == null)
            {
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                return bResult;
            }

            if (UDRegionsSet_Initialize(ref pInRegionsSet, pInPathsSet.nPaths) == 0)
            {
                UDRegions_Delete(ref RO);
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                return bResult;
            }

            // Same first stage as CreateUDPathsUnion, except that regions are divided within each
            // list by CreateMultiDivide.
            for (int i = 0; i < pInPathsSet.nPaths; ++i)
            {
                UDPaths pPaths = pInPathsSet.pPaths[i];
                UDPaths Paths = new UDPaths();
                UDRegions Regions1 = new UDRegions();

                RO.id = i;
                UDPaths_Initialize(ref Paths, 0);
                UDRegions_Initialize(ref Regions1, 0);
                if (UDPaths_Copy(ref Paths, pPaths) == 0)
                {
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                    goto L1;
                }
                UDPaths_BuildAuxInfo(ref Paths);
                UDPaths_RemoveSmallPath(ref Paths);
                if (Paths.nPath == 0)
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    continue;
                }

                if (ConvUDPaths2UDRegions(Paths, ref Regions1) != 0)
                {
                    if (CreateMultiDivide(Regions1, ref RO) != 0)
                    {
                        bBusy = 1;
                    }

                    UDRegionsSet_Add(ref pInRegionsSet, RO);
                    if ((RO = UDRegions_New()) == null)
                    {
                        iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                        goto L1;
                    }
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                }
                else
                {
                    UDPaths_Finalize(ref Paths);
                    UDRegions_FreeAllMem(ref Regions1);
                    g_union_divide_err_value = eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_ILLEGAL_SHAPE;
                    goto L1;
                }
            }

            // Overlapping lists are divided pairwise. The combined list takes the larger id and
            // replaces list i, and the scan restarts from it.
            for (int i = 0; i < pInRegionsSet.nRegions; ++i)
            {
                Regions = pInRegionsSet.pRegions[i];
                for (int j = i + 1; j < pInRegionsSet.nRegions; ++j)
                {
                    TmpRegions = pInRegionsSet.pRegions[j];
                    if (IsRegionsBBoxOverlap(Regions, TmpRegions) != 0)
                    {
                        int res = CreateDivideFrom2Regions(Regions, TmpRegions, ref RO);
                        if (res != 0)
                        {
                            if (Regions.id < TmpRegions.id)
                                RO.id = TmpRegions.id;
                            else
                                RO.id = Regions.id;
                            UDRegions_Delete(ref TmpRegions);
                            UDRegions_Delete(ref Regions);
                            pInRegionsSet.pRegions[i] = RO;
                            UDRegionsSet_RemoveAt(ref pInRegionsSet, j);
                            if ((RO = UDRegions_New()) == null)
                            {
                                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                                goto L1;
                            }
                            bBusy = 1;

                            i--;
                            break;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR)
                        {
                            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_MALLOC_ERR;
                            goto L1;
                        }
                        else if (g_union_divide_err_value == eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR)
                        {
                            iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_OTHER_ERR;
                            goto L1;
                        }
                    }
                }
            }

            if (bBusy == 0)
            {
                if (bAndCondition == 0)
                {
                    goto L0;
                }
                iErrCode = (int)eUNION_DIVIDE_ERR.UNION_DIVIDE_ERR_NOOVERLAP;
                goto L1;
            }

            if ((bAndCondition != 0) && (pInRegionsSet.nRegions > 1))
            {
                iErrCode = 1;
                goto L1;
            }

        L0:
            bResult = 1;
            // The output is a fresh set of cloned lists; the originals are then freed at L1.
            CopyRegionsSetToCoTaskMemRegionsSet(pInRegionsSet, ref pOutRegionsSet);

        L1:
            UDRegionsSet_FreeAllMem(ref pInRegionsSet);
            UDRegions_Delete(ref RO);
            return bResult;
        }
    }
}
