/*
 * Works on DoublePoint lists. The two public entry points copy the input arrays, arrange the
 * contours and pass them to MakeOffsetLines with a sign for the side to shift toward. For each
 * accumulated distance, OffsetContour shifts every contour, PositiveRegionBoundary cuts the
 * shifted contours at all crossings and keeps the loops that bound positive winding, and the loops
 * that remain are appended to pOLines as closed arrays. A call returns geoReturn.Sucess when any
 * loop was produced over all distances, otherwise -1.
 */
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using static ScanCanvas.Figure.UnionDivide.geoPointArray;

namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// オフセットライン
    /// 各輪郭を左へ delta ずらした線(角は丸/マイター)を作り、交点でつなぎ替えて単純な輪郭に分け、
    /// 巻き数が正の領域の境界になっている輪郭だけを返す
    /// </summary>
    public static class geoOffsetLine
    {
        private const double ROUND_TOLERANCE = 1.0;   // 丸角の折れ線近似の許容誤差
        /// <summary>
        /// Points closer than this are treated as one.
        /// </summary>
        private const double MIN_DISTANCE = 0.0001;

        /// <summary>
        /// 閉じた領域(外周と穴)のオフセットライン
        /// </summary>
        public static int geoMakeOffsetLineForRegion(geoFPointArrayArray pRegion, int bLargestOLineOnly, double[] pdOffsetSpace, double dBaseOffset,
            int nOffset, int bOutward, int iJunction, ref geoFPointArrayArray pOLines)
        {
            // Region arrays are read as closed; contours left with fewer than three points are
            // dropped.
            List<List<DoublePoint>> contours = new List<List<DoublePoint>>();
            for (int i = 0; i < pRegion.nFPointArray; i++)
            {
                List<DoublePoint> c = ToPoints(pRegion.pFPointArray[i], true);
                if (c.Count >= 3)
                    contours.Add(c);
            }
            // 外周は正の向き、穴(奇数個の輪郭に含まれる)は負の向きにそろえて、領域を左側にする
            for (int i = 0; i < contours.Count; i++)
            {
                // depth counts the other contours that wind around this contour's first point.
                int depth = 0;
                for (int j = 0; j < contours.Count; j++)
                    if (j != i && Winding(new List<List<DoublePoint>> { contours[j] }, contours[i][0]) != 0)
                        depth++;
                // An outer contour with negative area and depth 0 is reversed, and so is a hole
                // with positive area and depth 1.
                if ((SignedArea(contours[i]) > 0) != (depth % 2 == 0))
                    contours[i].Reverse();
            }
            // With the region on the left, sign 1 shifts inward, and bOutward turns it to -1 to
            // grow the region.
            return MakeOffsetLines(contours, bLargestOLineOnly, pdOffsetSpace, dBaseOffset, nOffset, bOutward != 0 ? -1 : 1, iJunction, ref pOLines);
        }

        /// <summary>
        /// 開いた線を囲むオフセットライン
        /// </summary>
        public static int geoMakeOffsetLineForOpenOutline(geoFPointArray pLine, int bLargestOLineOnly, double[] pdOffsetSpace, double dBaseOffset,
            int nOffset, int iJunction, ref geoFPointArrayArray pOLines)
        {
            List<DoublePoint> c = ToPoints(pLine, pLine.bClosed != 0);
            // Fewer than two distinct points leave nothing to offset.
            if (c.Count < 2)
                return -1;
            List<DoublePoint> back = new List<DoublePoint>(c);
            back.Reverse();
            List<List<DoublePoint>> contours = new List<List<DoublePoint>> { c };
            // 閉じた線は両向きの輪郭の右側、開いた線は行って戻る輪郭の右側 (端は折り返しの角として丸/角になる)
            if (pLine.bClosed != 0)
                contours.Add(back);
            else
                c.AddRange(back.GetRange(1, back.Count - 2));
            // An open [A, B, C] has become the ring A, B, C, B here; sign -1 shifts every contour
            // to its right.
            return MakeOffsetLines(contours, bLargestOLineOnly, pdOffsetSpace, dBaseOffset, nOffset, -1, iJunction, ref pOLines);
        }

        private static int MakeOffsetLines(List<List<DoublePoint>> contours, int bLargestOLineOnly, double[] pdOffsetSpace, double dBaseOffset,
            int nOffset, int sign, int iJunction, ref geoFPointArrayArray pOLines)
        {
            int nOut = 0;
            // Distances accumulate: base 0 with spaces [2, 3] offsets by 2 and then by 5, and
            // totals of zero or less are skipped; pdOffsetSpace needs at least nOffset entries.
            double dist = dBaseOffset;
            for (int k = 0; k < nOffset; k++)
            {
                dist += pdOffsetSpace[k];
                if (dist <= 0)
                    continue;
                List<List<DoublePoint>> raw = new List<List<DoublePoint>>();
                foreach (List<DoublePoint> c in contours)
                    raw.Add(OffsetContour(c, sign * dist, iJunction));
                List<List<DoublePoint>> loops = PositiveRegionBoundary(raw);
                // Largest-only keeps, for each distance, the loop with the greatest absolute area.
                if (bLargestOLineOnly != 0 && loops.Count > 1)
                {
                    loops.Sort((x, y) => Math.Abs(SignedArea(y)).CompareTo(Math.Abs(SignedArea(x))));
                    loops.RemoveRange(1, loops.Count - 1);
                }
                foreach (List<DoublePoint> loop in loops)
                {
                    geoFPointArray arr = geoFPointArray_New(loop.Count);
                    foreach (DoublePoint p in loop)
                        geoFPointArray_Add(ref arr, new geoFPoint(p.X, p.Y));
                    arr.bClosed = (int)geoClosed.Closed;
                    geoFPointArrayArray_Add(ref pOLines, arr);
                    nOut++;
                }
            }
            return nOut > 0 ? (int)geoReturn.Sucess : -1;
        }

        private static List<DoublePoint> ToPoints(geoFPointArray a, bool closed)
        {
            List<DoublePoint> c = new List<DoublePoint>();
            // Consecutive points within MIN_DISTANCE are merged, and for closed input a last point
            // repeating the first is dropped.
            for (int i = 0; i < a.nFPoint; i++)
            {
                DoublePoint p = new DoublePoint(a.pFPoint[i].fX, a.pFPoint[i].fY);
                if (c.Count == 0 || Dist(c[c.Count - 1], p) > MIN_DISTANCE)
                    c.Add(p);
            }
            if (closed && c.Count > 1 && Dist(c[0], c[c.Count - 1]) <= MIN_DISTANCE)
                c.RemoveAt(c.Count - 1);
            return c;
        }

        /// <summary>
        /// 閉じた輪郭を左へ delta (負なら右へ) ずらした線
        /// </summary>
        private static List<DoublePoint> OffsetContour(List<DoublePoint> c, double delta, int iJunction)
        {
            List<DoublePoint> o = new List<DoublePoint>();
            int n = c.Count;
            double d = Math.Abs(delta);
            for (int i = 0; i < n; i++)
            {
                // t1 and t2 are unit directions of the incoming and outgoing edges, and n1 and n2
                // are their left normals, so p1 and p2 are the vertex shifted off each edge.
                DoublePoint v = c[i], t1 = Dir(c[(i + n - 1) % n], v), t2 = Dir(v, c[(i + 1) % n]);
                DoublePoint n1 = new DoublePoint(-t1.Y, t1.X), n2 = new DoublePoint(-t2.Y, t2.X);
                DoublePoint p1 = new DoublePoint(v.X + delta * n1.X, v.Y + delta * n1.Y);
                DoublePoint p2 = new DoublePoint(v.X + delta * n2.X, v.Y + delta * n2.Y);
                // cross gives the side of the turn and dot its sharpness; a straight vertex yields
                // one point, since p1 then equals p2.
                double cross = t1.X * t2.Y - t1.Y * t2.X, dot = t1.X * t2.X + t1.Y * t2.Y;
                // A full reversal, as at the ends of an open ring, fails the dot test of the
                // inner-corner branch and so gets a round or bevel cap.
                if (Math.Abs(cross) < 1e-9 && dot > 0)
                {
                    o.Add(p1);
                }
                else if (delta * cross > 0 && dot > -1 + 1e-9)
                {
                    // 内側の角: 後で交点で切り離されるように元の頂点を通す
                    o.Add(p1); o.Add(v); o.Add(p2);
                }
                else if (iJunction == (int)geoORHElem.RoundJunction)
                {
                    // For delta > 0 the sweep is made negative, otherwise positive, so the arc
                    // takes the short way around the outer corner.
                    double a1 = Math.Atan2(p1.Y - v.Y, p1.X - v.X), sweep = Math.Atan2(p2.Y - v.Y, p2.X - v.X) - a1;
                    if (delta > 0) { while (sweep > 0) sweep -= 2 * Math.PI; }
                    else { while (sweep < 0) sweep += 2 * Math.PI; }
                    // step is the chord angle whose sagitta equals ROUND_TOLERANCE, capped at 45°:
                    // d = 100 gives about 0.283 rad, so a 90° corner takes m = 6 chords and 7
                    // points; for d up to ROUND_TOLERANCE the Max holds the acos argument at 0.
                    double step = 2 * Math.Acos(Math.Max(1 - ROUND_TOLERANCE / d, 0));
                    int m = (int)Math.Ceiling(Math.Abs(sweep) / Math.Min(step, Math.PI / 4));
                    for (int j = 0; j <= m; j++)
                        o.Add(new DoublePoint(v.X + d * Math.Cos(a1 + sweep * j / m), v.Y + d * Math.Sin(a1 + sweep * j / m)));
                }
                else
                {
                    // MiterJunction（画面の「ベベル」）: 角を二つのずらした点を結ぶ直線で切り落とす
                    o.Add(p1); o.Add(p2);
                }
            }
            return o;
        }

        /// <summary>
        /// A point in the linked rings; Next is the walk link and Used marks a node already placed
        /// in a loop.
        /// </summary>
        private class Node
        {
            public DoublePoint P;
            public Node Next;
            public bool Used;
        }

        /// <summary>
        /// 輪郭どうし・輪郭自身の交点でつなぎ替えて交差のない輪郭に分け、左が巻き数正・右が 0 以下のものを返す
        /// </summary>
        private static List<List<DoublePoint>> PositiveRegionBoundary(List<List<DoublePoint>> raw)
        {
            // edges, cuts, contourOf and indexOf are parallel lists indexed by one running edge
            // number across all contours; edge i runs from vertex i to the next, wrapping at the
            // end.
            List<DoublePoint[]> edges = new List<DoublePoint[]>();
            List<List<KeyValuePair<double, Node>>> cuts = new List<List<KeyValuePair<double, Node>>>();
            List<int> contourOf = new List<int>(), indexOf = new List<int>();
            for (int c = 0; c < raw.Count; c++)
                for (int i = 0; i < raw[c].Count; i++)
                {
                    edges.Add(new[] { raw[c][i], raw[c][(i + 1) % raw[c].Count] });
                    cuts.Add(new List<KeyValuePair<double, Node>>());
                    contourOf.Add(c);
                    indexOf.Add(i);
                }
            List<Node[]> twins = new List<Node[]>();
            for (int i = 0; i < edges.Count; i++)
                for (int j = i + 1; j < edges.Count; j++)
                {
                    // 隣り合う辺は除く
                    if (contourOf[i] == contourOf[j] && (j == i + 1 || (indexOf[i] == 0 && indexOf[j] == raw[contourOf[j]].Count - 1)))
                        continue;
                    if (!Cross(edges[i][0], edges[i][1], edges[j][0], edges[j][1], out double s, out double t))
                        continue;
                    DoublePoint x = new DoublePoint(edges[i][0].X + s * (edges[i][1].X - edges[i][0].X), edges[i][0].Y + s * (edges[i][1].Y - edges[i][0].Y));
                    // Each crossing becomes two nodes at the same point, one queued on each edge
                    // with its parameter along that edge.
                    Node a = new Node() { P = x }, b = new Node() { P = x };
                    cuts[i].Add(new KeyValuePair<double, Node>(s, a));
                    cuts[j].Add(new KeyValuePair<double, Node>(t, b));
                    twins.Add(new[] { a, b });
                }
            // 各輪郭を頂点と交点の節でつなぐ
            List<Node> all = new List<Node>();
            // e walks the edges in the same contour and vertex order they were built in, so
            // cuts[e] belongs to the edge leaving vertex i.
            int e = 0;
            for (int c = 0; c < raw.Count; c++)
            {
                List<Node> ring = new List<Node>();
                for (int i = 0; i < raw[c].Count; i++, e++)
                {
                    ring.Add(new Node() { P = raw[c][i] });
                    cuts[e].Sort((p, q) => p.Key.CompareTo(q.Key));
                    foreach (KeyValuePair<double, Node> kv in cuts[e])
                        ring.Add(kv.Value);
                }
                // Each ring is closed, so every node has one successor and is the successor of
                // exactly one node.
                for (int i = 0; i < ring.Count; i++)
                    ring[i].Next = ring[(i + 1) % ring.Count];
                all.AddRange(ring);
            }
            // Swapping the successors of each twin pair makes a path that reaches a crossing along
            // one edge leave along the other; the swaps keep the successor map one-to-one, so
            // every walk below returns to its start.
            foreach (Node[] tw in twins)
            {
                Node tmp = tw[0].Next;
                tw[0].Next = tw[1].Next;
                tw[1].Next = tmp;
            }
            List<List<DoublePoint>> result = new List<List<DoublePoint>>();
            foreach (Node start in all)
            {
                if (start.Used)
                    continue;
                List<DoublePoint> loop = new List<DoublePoint>();
                for (Node nd = start; !nd.Used; nd = nd.Next)
                {
                    nd.Used = true;
                    // Twin nodes, and cuts at an edge's start, repeat a point, so such repeats are
                    // merged.
                    if (loop.Count == 0 || Dist(loop[loop.Count - 1], nd.P) > MIN_DISTANCE)
                        loop.Add(nd.P);
                }
                if (loop.Count > 1 && Dist(loop[0], loop[loop.Count - 1]) <= MIN_DISTANCE)
                    loop.RemoveAt(loop.Count - 1);
                // Loops with fewer than three points or an absolute area below 1 square unit are
                // discarded.
                if (loop.Count < 3 || Math.Abs(SignedArea(loop)) < 1.0)
                    continue;
                // 一番長い辺の中点の左右の巻き数で判定
                int k = 0;
                for (int i = 1; i < loop.Count; i++)
                    if (Dist(loop[i], loop[(i + 1) % loop.Count]) > Dist(loop[k], loop[(k + 1) % loop.Count]))
                        k = i;
                // left and right lie eps off the longest edge's midpoint along its left normal and
                // the opposite, with eps at most a quarter of that edge.
                DoublePoint p0 = loop[k], p1 = loop[(k + 1) % loop.Count], dir = Dir(p0, p1);
                double eps = Math.Min(0.001, Dist(p0, p1) / 4);
                DoublePoint mid = DoublePoint.MidPoint(p0, p1);
                DoublePoint left = new DoublePoint(mid.X - dir.Y * eps, mid.Y + dir.X * eps), right = new DoublePoint(mid.X + dir.Y * eps, mid.Y - dir.X * eps);
                // A loop is kept only when the combined offset contours wind positively on its
                // left and zero or negatively on its right.
                if (Winding(raw, left) > 0 && Winding(raw, right) <= 0)
                    result.Add(loop);
            }
            return result;
        }

        // 線分 AB と CD の交点 (A, C 側を含み B, D 側を含まない)
        private static bool Cross(DoublePoint a, DoublePoint b, DoublePoint c, DoublePoint d, out double s, out double t)
        {
            s = t = 0;
            if (Math.Max(a.X, b.X) < Math.Min(c.X, d.X) || Math.Max(c.X, d.X) < Math.Min(a.X, b.X)
                || Math.Max(a.Y, b.Y) < Math.Min(c.Y, d.Y) || Math.Max(c.Y, d.Y) < Math.Min(a.Y, b.Y))
                return false;
            double rx = b.X - a.X, ry = b.Y - a.Y, qx = d.X - c.X, qy = d.Y - c.Y;
            double den = rx * qy - ry * qx;
            // Parallel or collinear edges report no crossing, so overlapping collinear edges are
            // never cut.
            if (Math.Abs(den) < 1e-12)
                return false;
            double wx = c.X - a.X, wy = c.Y - a.Y;
            // s and t give the crossing's position along AB and along CD as fractions of each
            // edge.
            s = (wx * qy - wy * qx) / den;
            t = (wx * ry - wy * rx) / den;
            return s >= 0 && s < 1 && t >= 0 && t < 1;
        }

        // 点のまわりの巻き数
        private static int Winding(List<List<DoublePoint>> contours, DoublePoint p)
        {
            int wn = 0;
            foreach (List<DoublePoint> c in contours)
                for (int i = 0; i < c.Count; i++)
                {
                    DoublePoint a = c[i], b = c[(i + 1) % c.Count];
                    // side is positive when p is left of a to b; upward edges with p on the left
                    // add one and downward edges with p on the right subtract one, half-open in y
                    // so a vertex at p's height counts once.
                    double side = (b.X - a.X) * (p.Y - a.Y) - (p.X - a.X) * (b.Y - a.Y);
                    if (a.Y <= p.Y && b.Y > p.Y && side > 0) wn++;
                    else if (a.Y > p.Y && b.Y <= p.Y && side < 0) wn--;
                }
            return wn;
        }

        private static double SignedArea(List<DoublePoint> c)
        {
            double s = 0;
            for (int i = 0; i < c.Count; i++)
                s += c[i].X * c[(i + 1) % c.Count].Y - c[(i + 1) % c.Count].X * c[i].Y;
            // Shoelace formula; the result is positive when the region lies to the left of the
            // edges.
            return s / 2;
        }

        private static DoublePoint Dir(DoublePoint a, DoublePoint b)
        {
            double l = Dist(a, b);
            return new DoublePoint((b.X - a.X) / l, (b.Y - a.Y) / l);
        }

        private static double Dist(DoublePoint a, DoublePoint b)
        {
            return Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }
    }
}
