/*
 * Each Intersect call carries two cubic pieces plus the parameter interval each covers on its
 * original curve. Pairs whose padded boxes miss are dropped, flat pieces are kept whole while
 * curved ones are halved, and once both are flat or MAX_DEPTH is reached their chords are crossed
 * with geoGetLSegLSegCrossParam and the local parameters are mapped back. Results fill the
 * caller's s and t arrays, whose length caps the count.
 */
using System;

namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// ベジエ曲線同士の交点 (分割して外接矩形が重なる部分だけを細かくし、平らになったら線分として交わらせる)
    /// </summary>
    public static class geoBezierIntersect
    {
        private const double FLAT_DISTANCE = 0.01;
        /// <summary>
        /// After 24 halvings a piece spans 1/2^24, about 6e-8, of its curve's parameter range.
        /// </summary>
        private const int MAX_DEPTH = 24;

        /// <summary>
        /// The caller allocates s and t; entries 0 to n-1 receive parameters on A and on B, and n
        /// is returned.
        /// </summary>
        public static int geoGetBezierBezierCrossParam(geoFPoint A0, geoFPoint A1, geoFPoint A2, geoFPoint A3,
            geoFPoint B0, geoFPoint B1, geoFPoint B2, geoFPoint B3, ref double[] s, ref double[] t)
        {
            int n = 0;
            Intersect(new[] { A0, A1, A2, A3 }, 0, 1, new[] { B0, B1, B2, B3 }, 0, 1, 0, s, t, ref n);
            return n;
        }

        private static void Intersect(geoFPoint[] a, double a0, double a1, geoFPoint[] b, double b0, double b1, int depth,
            double[] s, double[] t, ref int n)
        {
            // Stops early once the arrays are full.
            if (n >= s.Length || !BoxOverlap(a, b))
                return;
            bool flatA = IsFlat(a), flatB = IsFlat(b);
            if ((flatA && flatB) || depth >= MAX_DEPTH)
            {
                double[] ss = new double[4], tt = new double[4];
                int m = geoCore.geoGetLSegLSegCrossParam(a[0], a[3], b[0], b[3], ref ss, ref tt);
                for (int i = 0; i < m && n < s.Length; i++)
                {
                    // Maps chord parameters back: a piece covering [0.5, 0.75] turns local 0.2
                    // into 0.55.
                    double u = a0 + (a1 - a0) * ss[i], v = b0 + (b1 - b0) * tt[i];
                    int k;
                    // Neighbouring pieces share endpoints and the boxes are padded, so one
                    // crossing can be found twice; a match within 1e-4 on both curves is dropped.
                    for (k = 0; k < n; k++)
                        if (Math.Abs(s[k] - u) < 1e-4 && Math.Abs(t[k] - v) < 1e-4)
                            break;
                    if (k < n)
                        continue;
                    s[n] = u;
                    t[n] = v;
                    n++;
                }
                return;
            }
            // Only the curved piece is split, so the flat one keeps its interval.
            if (flatA)
            {
                Split(b, out geoFPoint[] bl, out geoFPoint[] br);
                double bm = (b0 + b1) / 2;
                Intersect(a, a0, a1, bl, b0, bm, depth + 1, s, t, ref n);
                Intersect(a, a0, a1, br, bm, b1, depth + 1, s, t, ref n);
                return;
            }
            Split(a, out geoFPoint[] al, out geoFPoint[] ar);
            double am = (a0 + a1) / 2;
            if (flatB)
            {
                Intersect(al, a0, am, b, b0, b1, depth + 1, s, t, ref n);
                Intersect(ar, am, a1, b, b0, b1, depth + 1, s, t, ref n);
                return;
            }
            Split(b, out geoFPoint[] bl2, out geoFPoint[] br2);
            double bm2 = (b0 + b1) / 2;
            Intersect(al, a0, am, bl2, b0, bm2, depth + 1, s, t, ref n);
            Intersect(al, a0, am, br2, bm2, b1, depth + 1, s, t, ref n);
            Intersect(ar, am, a1, bl2, b0, bm2, depth + 1, s, t, ref n);
            Intersect(ar, am, a1, br2, bm2, b1, depth + 1, s, t, ref n);
        }

        private static void Split(geoFPoint[] p, out geoFPoint[] l, out geoFPoint[] r)
        {
            geoFPoint a1 = null, a2 = null, d = null, b1 = null, b2 = null;
            // The two halves share the point d at parameter 0.5.
            geoCore.geoDivideBezier(p[0], p[1], p[2], p[3], 0.5, ref a1, ref a2, ref d, ref b1, ref b2);
            l = new[] { p[0], a1, a2, d };
            r = new[] { d, b1, b2, p[3] };
        }

        private static bool IsFlat(geoFPoint[] p)
        {
            double len = geoCore.geoLSegLength(p[0], p[3]);
            // A chord shorter than FLAT_DISTANCE counts as flat only if both control points are
            // near their endpoints, which avoids dividing by a tiny length.
            if (len < FLAT_DISTANCE)
                return geoCore.geoLSegLength(p[0], p[1]) < FLAT_DISTANCE && geoCore.geoLSegLength(p[3], p[2]) < FLAT_DISTANCE;
            // Otherwise each control point's GEO_AREA_SPAN3 value against the chord, divided by
            // the chord length, must stay under FLAT_DISTANCE.
            return Math.Abs(geoCore.GEO_AREA_SPAN3(p[0], p[3], p[0], p[1])) / len < FLAT_DISTANCE
                && Math.Abs(geoCore.GEO_AREA_SPAN3(p[0], p[3], p[0], p[2])) / len < FLAT_DISTANCE;
        }

        private static bool BoxOverlap(geoFPoint[] a, geoFPoint[] b)
        {
            double e = FLAT_DISTANCE;
            // Padding by FLAT_DISTANCE lets pieces whose boxes are up to 0.01 apart keep
            // recursing.
            return Max(a, true) + e >= Min(b, true) && Max(b, true) + e >= Min(a, true)
                && Max(a, false) + e >= Min(b, false) && Max(b, false) + e >= Min(a, false);
        }

        private static double Max(geoFPoint[] p, bool x)
        {
            double v = double.MinValue;
            foreach (geoFPoint q in p) v = Math.Max(v, x ? q.fX : q.fY);
            return v;
        }

        private static double Min(geoFPoint[] p, bool x)
        {
            double v = double.MaxValue;
            foreach (geoFPoint q in p) v = Math.Min(v, x ? q.fX : q.fY);
            return v;
        }
    }
}
