/*
 * Drives the union/divide and offset routines directly on cubic Bezier point arrays, without a
 * manager. Polygon, Rect and Circle build the arrays. Combine and Offset wrap them in the input
 * structures and read back only the counted results. Area and Bounds measure what comes back, and
 * each test checks areas or distances against values computed by hand.
 */
using System;
using System.Linq;
using ScanCanvas.Figure.UnionDivide;
using Xunit;
using static ScanCanvas.Figure.UnionDivide.geoPointArray;

namespace ScanCanvas.Tests
{
    // Union/divide and offset rules the implementer tests (ShapeJobsTests) don't reach, as ShapeEngineC calls them (units: 1/100 mm, paths as P, C1, C2 per segment)
    public class GeometryKernelTests
    {
        /// <summary>
        /// Writes each side as P, C1 = P and C2 = next vertex, which makes every Bezier segment
        /// straight. The next vertex itself comes from the following iteration, and the modulo
        /// wraps the last side back to the first point.
        /// </summary>
        private static geoFPointArray Polygon(bool closed, params double[] xy)
        {
            var a = geoFPointArray_New(0);
            int n = xy.Length / 2;
            for (int i = 0; i < n; i++)
            {
                // An open path has no closing side, so its last vertex is written alone as the end
                // point; (0, 0), (1000, 0) gives four points: P, P, (1000, 0), (1000, 0).
                if (!closed && i == n - 1)
                {
                    geoFPointArray_Add(ref a, new geoFPoint(xy[2 * i], xy[2 * i + 1]));
                    break;
                }
                var p = new geoFPoint(xy[2 * i], xy[2 * i + 1]);
                geoFPointArray_Add(ref a, p);
                geoFPointArray_Add(ref a, p);
                geoFPointArray_Add(ref a, new geoFPoint(xy[(2 * i + 2) % xy.Length], xy[(2 * i + 3) % xy.Length]));
            }
            a.bClosed = closed ? 1 : 0;
            return a;
        }

        private static geoFPointArray Rect(double l, double t, double r, double b) => Polygon(true, l, t, r, t, r, b, l, b);

        private static geoFPointArray Circle(double cx, double cy, double r)
        {
            // k is the usual cubic Bezier handle length for a quarter circle, about 0.5523 of the
            // radius; the twelve points are four quarter arcs starting at (cx + r, cy).
            double k = 0.5522847498 * r;
            double[] xy = { cx + r, cy, cx + r, cy + k, cx + k, cy + r, cx, cy + r, cx - k, cy + r, cx - r, cy + k,
                            cx - r, cy, cx - r, cy - k, cx - k, cy - r, cx, cy - r, cx + k, cy - r, cx + r, cy - k };
            var a = geoFPointArray_New(0);
            for (int i = 0; i < xy.Length; i += 2)
                geoFPointArray_Add(ref a, new geoFPoint(xy[i], xy[i + 1]));
            return a;
        }

        private static double Area(geoFPointArray bezierPath)
        {
            var line = geoFPointArray_New(0);
            // The curve is first turned into a broken line. The shoelace sum over its vertices,
            // wrapping back to the first, then gives twice the signed area, and Abs makes the
            // direction of travel irrelevant.
            geoBezierPath.geoBezierPathConv2BrokenLinePath(bezierPath.pFPoint, bezierPath.nFPoint, 1, 1, 0.1, ref line);
            double s = 0;
            for (int i = 0; i < line.nFPoint; i++)
            {
                var p = line.pFPoint[i];
                var q = line.pFPoint[(i + 1) % line.nFPoint];
                s += p.fX * q.fY - q.fX * p.fY;
            }
            return Math.Abs(s) / 2;
        }

        private static UDRegion[] Combine(bool union, geoFPointArray a, geoFPointArray b)
        {
            // Each input shape becomes a set holding one path, so the routine sees two separate
            // shapes.
            UDPaths Paths(geoFPointArray p) => new UDPaths { pPath = new[] { new UDPath { BezPath = p } }, nPath = 1, nAlloc = 1 };
            var input = new UDPathsSet { pPaths = new[] { Paths(a), Paths(b) }, nPaths = 2, nAlloc = 2 };
            var output = new UDRegionsSet();
            int err = 0;
            // Only the return value 1 is checked; err is left unread.
            int ret = union ? SUnionDivide.CreateUDPathsUnion(input, 0, ref output, ref err) : SUnionDivide.CreateUDPathsDivide(input, 0, ref output, ref err);
            Assert.Equal(1, ret);
            // Only the counted entries are read: the first nRegions sets, and the first nRegion
            // regions of each, flattened into one list.
            return Enumerable.Range(0, output.nRegions).SelectMany(i => output.pRegions[i].pRegion.Take(output.pRegions[i].nRegion)).ToArray();
        }

        private static geoFPointArray[] Offset(geoFPointArray path, double spacing, int count, bool outward, bool miter)
        {
            var input = geoFPointArrayArray_New(0);
            geoFPointArrayArray_Add(ref input, path);
            var output = new geoFPointArrayArray();
            int ret = ArrangeRhinestone.CreateOffsetLine(input, 0, spacing, count, outward ? 1 : 0, miter ? 1 : 0, ref output);
            Assert.Equal(1, ret);
            return output.pFPointArray.Take(output.nFPointArray).ToArray();
        }

        private static (double l, double t, double r, double b) Bounds(geoFPointArray p)
        {
            var pts = p.pFPoint.Take(p.nFPoint).ToArray();
            // Taken over all stored points, control points included, so for curves this is the box
            // of the control polygon.
            return (pts.Min(q => q.fX), pts.Min(q => q.fY), pts.Max(q => q.fX), pts.Max(q => q.fY));
        }

        [Fact]
        public void DivideOfRectangleInsideAnotherGivesFrameWithHoleAndInside()
        {
            // Dividing a 1000 square by a 600 square inside it gives two regions. One is the
            // frame, whose outline encloses 1000000 and whose hole encloses 360000; the other is
            // the inner square.
            var regions = Combine(false, Rect(0, 0, 1000, 1000), Rect(200, 200, 800, 800));

            Assert.Equal(2, regions.Length);
            var frame = regions.Single(r => r.InsidePaths.nPath == 1);
            Assert.Equal(1000000, Area(frame.OutsidePath.BezPath), 0);
            Assert.Equal(360000, Area(frame.InsidePaths.pPath[0].BezPath), 0);
        }

        [Fact]
        public void UnionOfTwoOverlappingCirclesFollowsTheCurves()
        {
            var region = Assert.Single(Combine(true, Circle(0, 0, 1000), Circle(1000, 0, 1000)));

            // The lens shared by two radius-1000 circles 1000 apart is 2r² acos(d/2r) − (d/2)√(4r²
            // − d²). The union is both discs less that lens once, and a result up to 0.2% below it
            // is accepted but nothing above.
            double lens = 2 * 1000000 * Math.Acos(0.5) - 500 * Math.Sqrt(3000000);
            Assert.InRange(Area(region.OutsidePath.BezPath), (2 * Math.PI * 1000000 - lens) * 0.998, 2 * Math.PI * 1000000 - lens);
        }

        [Fact]
        public void RoundJunctionKeepsTheDistanceAtTheCorners()
        {
            var line = Assert.Single(Offset(Rect(0, 0, 1000, 1000), 100, 1, true, false));

            // There are three points per segment, so more than four segments means the corners got
            // arcs besides the four sides.
            Assert.True(line.nFPoint / 3 > 4);
            foreach (var p in line.pFPoint.Take(line.nFPoint))
            {
                // dx and dy are how far the point lies outside the square along each axis, so
                // their hypotenuse is its distance to the square, which must be 100 for every
                // stored point.
                double dx = Math.Max(Math.Max(-p.fX, p.fX - 1000), 0), dy = Math.Max(Math.Max(-p.fY, p.fY - 1000), 0);
                Assert.Equal(100, Math.Sqrt(dx * dx + dy * dy), 6);
            }
        }

        [Fact]
        public void OpenLineGetsClosedOutlineAroundIt()
        {
            var line = Assert.Single(Offset(Polygon(false, 0, 0, 1000, 0), 100, 1, true, true));

            // Offsetting an open line outward yields one closed outline around it, reaching 100
            // above and below.
            Assert.Equal(1, line.bClosed);
            Assert.Equal((0.0, -100.0, 1000.0, 100.0), Bounds(line)); // the miter (bevel) junction cuts the ends flat
        }
    }
}
