/*
 * Cubic Bezier segment for free-form paths, plus shared helpers for working with segments. Points
 * along the curve come from the Bernstein form. Tight bounds come from the roots of the
 * derivative, arc length from 16-point Gauss-Legendre quadrature, and the parameter at a given
 * length from bisection on that length. Transform methods return new segments through Convert
 * rather than changing this one. SegmentMath turns segments into polylines so intersection tests
 * can compare straight pieces pairwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Spatial.Euclidean;
using ScanCanvas.Collections;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 3次ベジェ曲線のセグメント
    /// </summary>
    public class Bezier : CollectableBase, IFreeFormSegment
    {
        public DoublePoint StartPoint { get; set; }
        public DoublePoint ControlPoint1 { get; set; }
        public DoublePoint ControlPoint2 { get; set; }
        public DoublePoint EndPoint { get; set; }

        public Bezier()
        {
        }

        public Bezier(DoublePoint startPoint, DoublePoint controlPoint1, DoublePoint controlPoint2, DoublePoint endPoint)
        {
            StartPoint = startPoint;
            ControlPoint1 = controlPoint1;
            ControlPoint2 = controlPoint2;
            EndPoint = endPoint;
        }

        public Bezier(double x1, double y1, double cx1, double cy1, double cx2, double cy2, double x2, double y2)
            : this(new DoublePoint(x1, y1), new DoublePoint(cx1, cy1), new DoublePoint(cx2, cy2), new DoublePoint(x2, y2))
        {
        }

        /// <summary>
        /// Bernstein weights at t; for example, t = 0.5 weights the four points 1/8, 3/8, 3/8, 1/8.
        /// </summary>
        public DoublePoint PointAt(double t)
        {
            var s = 1 - t;
            var a = s * s * s;
            var b = 3 * s * s * t;
            var c = 3 * s * t * t;
            var d = t * t * t;
            return new DoublePoint(a * StartPoint.X + b * ControlPoint1.X + c * ControlPoint2.X + d * EndPoint.X,
                                   a * StartPoint.Y + b * ControlPoint1.Y + c * ControlPoint2.Y + d * EndPoint.Y);
        }

        /// <summary>
        /// First derivative of the curve; it is used for arc length and tangent angles.
        /// </summary>
        private DoublePoint DerivativeAt(double t)
        {
            var s = 1 - t;
            return new DoublePoint(
                3 * s * s * (ControlPoint1.X - StartPoint.X) + 6 * s * t * (ControlPoint2.X - ControlPoint1.X) + 3 * t * t * (EndPoint.X - ControlPoint2.X),
                3 * s * s * (ControlPoint1.Y - StartPoint.Y) + 6 * s * t * (ControlPoint2.Y - ControlPoint1.Y) + 3 * t * t * (EndPoint.Y - ControlPoint2.Y));
        }

        /// <summary>
        /// 曲線の外接矩形(端点と極値点を含む)
        /// </summary>
        public Rect Bounds
        {
            get
            {
                // Candidates are the per-axis extrema strictly inside (0, 1), plus both end
                // points.
                var ts = Extrema(StartPoint.X, ControlPoint1.X, ControlPoint2.X, EndPoint.X)
                    .Concat(Extrema(StartPoint.Y, ControlPoint1.Y, ControlPoint2.Y, EndPoint.Y));
                var ps = ts.Select(PointAt).Concat(new[] { StartPoint, EndPoint }).ToList();
                return new Rect(new DoublePoint(ps.Min(p => p.X), ps.Min(p => p.Y)), new DoublePoint(ps.Max(p => p.X), ps.Max(p => p.Y)));
            }
        }

        /// <summary>
        /// 1次元の3次ベジェの微分が0になる t (0〜1)
        /// </summary>
        private static IEnumerable<double> Extrema(double p0, double p1, double p2, double p3)
        {
            // The derivative divided by 3 is a·t² + b·t + c. For the values 0, 1, 1, 0, a is 0, b
            // is -2 and c is 1, which gives t = 0.5 and a peak of 0.75.
            var a = -p0 + 3 * p1 - 3 * p2 + p3;
            var b = 2 * (p0 - 2 * p1 + p2);
            var c = p1 - p0;
            var roots = new List<double>();
            // When the quadratic term is about zero the derivative is linear; if b is also about
            // zero there is no turning point.
            if (Math.Abs(a) < 1e-12)
            {
                if (Math.Abs(b) > 1e-12)
                {
                    roots.Add(-c / b);
                }
            }
            else
            {
                var disc = b * b - 4 * a * c;
                // A negative discriminant means no real root, so that axis has no interior
                // extremum.
                if (disc >= 0)
                {
                    var sq = Math.Sqrt(disc);
                    roots.Add((-b + sq) / (2 * a));
                    roots.Add((-b - sq) / (2 * a));
                }
            }
            // Roots at or outside the ends are dropped, because the end points are added
            // separately.
            return roots.Where(t => t > 0 && t < 1);
        }

        /// <summary>
        /// Box of all four points; it always contains the curve but can be larger than Bounds.
        /// </summary>
        public Rect ControlPointBounds
        {
            get
            {
                var ps = new[] { StartPoint, ControlPoint1, ControlPoint2, EndPoint };
                return new Rect(new DoublePoint(ps.Min(p => p.X), ps.Min(p => p.Y)), new DoublePoint(ps.Max(p => p.X), ps.Max(p => p.Y)));
            }
        }

        // Gauss-Legendre 16 点
        private static readonly double[] GaussX = { -0.0950125098376374, 0.0950125098376374, -0.2816035507792589, 0.2816035507792589, -0.4580167776572274, 0.4580167776572274, -0.6178762444026438, 0.6178762444026438, -0.7554044083550030, 0.7554044083550030, -0.8656312023878318, 0.8656312023878318, -0.9445750230732326, 0.9445750230732326, -0.9894009349916499, 0.9894009349916499 };
        private static readonly double[] GaussW = { 0.1894506104550685, 0.1894506104550685, 0.1826034150449236, 0.1826034150449236, 0.1691565193950025, 0.1691565193950025, 0.1495959888165767, 0.1495959888165767, 0.1246289712555339, 0.1246289712555339, 0.0951585116824928, 0.0951585116824928, 0.0622535239386479, 0.0622535239386479, 0.0271524594117541, 0.0271524594117541 };

        /// <summary>
        /// t=0 から t までの曲線の長さ
        /// </summary>
        public double LengthAt(double t)
        {
            double sum = 0;
            for (var i = 0; i < GaussX.Length; i++)
            {
                // Maps each node from [-1, 1] onto [0, t]; the t/2 factor below is the matching
                // scale. For a straight curve from (0, 0) to (3, 4) with its control points at the
                // thirds, the speed is 5 everywhere and the weights sum to 2, so LengthAt(1) is 5.
                var u = t / 2 * (GaussX[i] + 1);
                var d = DerivativeAt(u);
                sum += GaussW[i] * Math.Sqrt(d.X * d.X + d.Y * d.Y);
            }
            return sum * t / 2;
        }

        public double Length => LengthAt(1);

        /// <summary>
        /// 始点からの長さが length になる t
        /// </summary>
        public double ParameterAtLength(double length)
        {
            double lo = 0, hi = 1;
            // Bisection with 40 steps narrows t to within 2^-40; this relies on length growing
            // with t. Lengths past the total end near 1, and negative lengths end near 0.
            for (var i = 0; i < 40; i++)
            {
                var mid = (lo + hi) / 2;
                if (LengthAt(mid) < length) lo = mid; else hi = mid;
            }
            return (lo + hi) / 2;
        }

        public Polygon2D Polygon { get; set; }

        public IFreeFormSegment Clone() => new Bezier(StartPoint, ControlPoint1, ControlPoint2, EndPoint);

        public void Assign(IFreeFormSegment freeFormSegment)
        {
            var bezier = freeFormSegment as Bezier;
            StartPoint = freeFormSegment.StartPoint;
            EndPoint = freeFormSegment.EndPoint;
            // A non-Bezier source gets its control points placed on its new end points, giving a
            // straight curve.
            ControlPoint1 = bezier?.ControlPoint1 ?? StartPoint;
            ControlPoint2 = bezier?.ControlPoint2 ?? EndPoint;
        }

        public IFreeFormSegment Convert(Func<DoublePoint, DoublePoint> func) => new Bezier(func(StartPoint), func(ControlPoint1), func(ControlPoint2), func(EndPoint));
        public IFreeFormSegment Convert(AffineTransform affineTransform) => Convert(affineTransform.Convert);
        public IFreeFormSegment Rotate(DoublePoint centerPoint, double angle) => Convert(p => p.RotateAround(angle, centerPoint));
        public IFreeFormSegment ChangeScale(double scale) => Convert(p => new DoublePoint(p.X * scale, p.Y * scale));
        public IFreeFormSegment MoveBy(double x, double y) => Convert(p => p.AddXY(x, y));
        public IFreeFormSegment TransformBy(Matrix<double> m) => Convert(p => Geometry.Matrix.TransformBy(p, m));

        /// <summary>
        /// True only when all four points coincide.
        /// </summary>
        public bool IsPoint() => StartPoint == EndPoint && ControlPoint1 == StartPoint && ControlPoint2 == StartPoint;

        public IEnumerable<IFreeFormSegment> Divide() => SplitAt(0.5);

        /// <summary>
        /// t で2つに分ける (de Casteljau)
        /// </summary>
        public IFreeFormSegment[] SplitAt(double t)
        {
            var p01 = SegmentMath.Lerp(StartPoint, ControlPoint1, t);
            var p12 = SegmentMath.Lerp(ControlPoint1, ControlPoint2, t);
            var p23 = SegmentMath.Lerp(ControlPoint2, EndPoint, t);
            var p012 = SegmentMath.Lerp(p01, p12, t);
            var p123 = SegmentMath.Lerp(p12, p23, t);
            var mid = SegmentMath.Lerp(p012, p123, t);
            // The two halves meet at the curve point for t and together retrace the original
            // curve.
            return new IFreeFormSegment[] { new Bezier(StartPoint, p01, p012, mid), new Bezier(mid, p123, p23, EndPoint) };
        }

        /// <summary>
        /// Drops the control points and keeps only the end points.
        /// </summary>
        public IFreeFormSegment ChangeSegmentType() => new Line(StartPoint, EndPoint);

        /// <summary>
        /// An approximate test on the flattened polylines.
        /// </summary>
        public bool IntersectsWith(IFreeFormSegment seg) => SegmentMath.Intersects(SegmentMath.Flatten(this), SegmentMath.Flatten(seg));

        /// <summary>
        /// Reversing swaps the end points and also the order of the control points, so the shape is
        /// unchanged.
        /// </summary>
        public IFreeFormSegment Reverse() => new Bezier(EndPoint, ControlPoint2, ControlPoint1, StartPoint);

        public Tuple<DoublePoint, Angle> GetPointAndAngle(double position)
        {
            var t = ParameterAtLength(position);
            var d = DerivativeAt(t);
            // A zero tangent, for example at t = 0 when the first control point equals the start,
            // falls back to the chord direction.
            if (d.X == 0 && d.Y == 0)
            {
                d = new DoublePoint(EndPoint.X - StartPoint.X, EndPoint.Y - StartPoint.Y);
            }
            return Tuple.Create(PointAt(t), Angle.FromRadians(Math.Atan2(d.Y, d.X)));
        }

        /// <summary>
        /// point に一番近い点の (始点からの長さ, 距離)
        /// </summary>
        public Tuple<double, double> GetPosition(DoublePoint point)
        {
            // A coarse pass samples 65 points; a ternary search then refines within one step on
            // each side of the best sample.
            const int N = 64;
            var best = 0d;
            var bestDist = double.MaxValue;
            for (var i = 0; i <= N; i++)
            {
                var dist = PointAt((double)i / N).DistanceTo(point);
                if (dist < bestDist) { bestDist = dist; best = (double)i / N; }
            }
            double lo = Math.Max(0, best - 1d / N), hi = Math.Min(1, best + 1d / N);
            // Each of the 30 passes keeps two thirds of the interval; this assumes the distance
            // has a single minimum in that window.
            for (var i = 0; i < 30; i++)
            {
                var a = lo + (hi - lo) / 3;
                var b = hi - (hi - lo) / 3;
                if (PointAt(a).DistanceTo(point) < PointAt(b).DistanceTo(point)) hi = b; else lo = a;
            }
            var t = (lo + hi) / 2;
            return Tuple.Create(LengthAt(t), PointAt(t).DistanceTo(point));
        }
    }

    /// <summary>
    /// セグメントの計算の共通部分
    /// </summary>
    internal static class SegmentMath
    {
        /// <summary>
        /// A Bezier becomes 33 points (32 pieces); any other segment becomes its two end points.
        /// </summary>
        public const int FlattenCount = 32;

        public static DoublePoint Lerp(DoublePoint a, DoublePoint b, double t) => new DoublePoint(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t);

        /// <summary>
        /// セグメントを折れ線にする
        /// </summary>
        public static List<DoublePoint> Flatten(IFreeFormSegment seg)
        {
            var bezier = seg as Bezier;
            if (bezier == null)
            {
                return new List<DoublePoint> { seg.StartPoint, seg.EndPoint };
            }
            return Enumerable.Range(0, FlattenCount + 1).Select(i => bezier.PointAt((double)i / FlattenCount)).ToList();
        }

        public static bool Intersects(List<DoublePoint> a, List<DoublePoint> b)
        {
            // Compares every piece of one polyline with every piece of the other and stops at the
            // first hit.
            for (var i = 0; i + 1 < a.Count; i++)
                for (var j = 0; j + 1 < b.Count; j++)
                    if (SegmentsIntersect(a[i], a[i + 1], b[j], b[j + 1])) return true;
            return false;
        }

        /// <summary>
        /// Z component of (a - o) × (b - o); its sign tells which side of o→a the point b lies on.
        /// </summary>
        private static double Cross(DoublePoint o, DoublePoint a, DoublePoint b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        private static bool SegmentsIntersect(DoublePoint p1, DoublePoint p2, DoublePoint q1, DoublePoint q2)
        {
            var d1 = Cross(q1, q2, p1);
            var d2 = Cross(q1, q2, p2);
            var d3 = Cross(p1, p2, q1);
            var d4 = Cross(p1, p2, q2);
            // A proper crossing needs the end points of each segment to lie on strictly opposite
            // sides of the other segment.
            if (((d1 > 0 && d2 < 0) || (d1 < 0 && d2 > 0)) && ((d3 > 0 && d4 < 0) || (d3 < 0 && d4 > 0))) return true;
            // Otherwise an end point that lies on the other segment's line counts as a touch if it
            // falls inside that segment's box.
            return (d1 == 0 && OnSegment(q1, q2, p1)) || (d2 == 0 && OnSegment(q1, q2, p2))
                || (d3 == 0 && OnSegment(p1, p2, q1)) || (d4 == 0 && OnSegment(p1, p2, q2));
        }

        /// <summary>
        /// Only a box check, which is enough because it is reached only when the cross product is
        /// zero.
        /// </summary>
        private static bool OnSegment(DoublePoint a, DoublePoint b, DoublePoint p) =>
            Math.Min(a.X, b.X) <= p.X && p.X <= Math.Max(a.X, b.X) && Math.Min(a.Y, b.Y) <= p.Y && p.Y <= Math.Max(a.Y, b.Y);
    }
}
