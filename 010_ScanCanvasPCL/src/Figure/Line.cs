/*
 * A straight segment between two points. Each transform maps both endpoints through Convert and
 * returns a new Line, leaving this one unchanged; Assign copies points in when an in-place change
 * is needed. Distance-based queries clamp to the segment's ends, and the Bezier form keeps the
 * same straight shape.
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
    /// 直線のセグメント
    /// </summary>
    public class Line : CollectableBase, IFreeFormSegment
    {
        public DoublePoint StartPoint { get; set; }
        public DoublePoint EndPoint { get; set; }

        public Line()
        {
        }

        public Line(DoublePoint startPoint, DoublePoint endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public Line(double x1, double y1, double x2, double y2)
            : this(new DoublePoint(x1, y1), new DoublePoint(x2, y2))
        {
        }

        public Rect Bounds => new Rect(StartPoint, EndPoint);
        public Rect ControlPointBounds => Bounds;
        public double Length => StartPoint.DistanceTo(EndPoint);

        public Polygon2D Polygon { get; set; }

        public IFreeFormSegment Clone() => new Line(StartPoint, EndPoint);

        public void Assign(IFreeFormSegment freeFormSegment)
        {
            StartPoint = freeFormSegment.StartPoint;
            EndPoint = freeFormSegment.EndPoint;
        }

        public IFreeFormSegment Convert(Func<DoublePoint, DoublePoint> func) => new Line(func(StartPoint), func(EndPoint));
        public IFreeFormSegment Convert(AffineTransform affineTransform) => Convert(affineTransform.Convert);
        public IFreeFormSegment Rotate(DoublePoint centerPoint, double angle) => Convert(p => p.RotateAround(angle, centerPoint));
        public IFreeFormSegment ChangeScale(double scale) => Convert(p => new DoublePoint(p.X * scale, p.Y * scale));
        public IFreeFormSegment MoveBy(double x, double y) => Convert(p => p.AddXY(x, y));
        public IFreeFormSegment TransformBy(Matrix<double> m) => Convert(p => Geometry.Matrix.TransformBy(p, m));

        public bool IsPoint() => StartPoint == EndPoint;

        public IEnumerable<IFreeFormSegment> Divide()
        {
            var mid = DoublePoint.MidPoint(StartPoint, EndPoint);
            // Splits at the midpoint into two new halves.
            return new IFreeFormSegment[] { new Line(StartPoint, mid), new Line(mid, EndPoint) };
        }

        /// <summary>
        /// 同じ形のベジェ曲線(制御点は 1/3, 2/3)
        /// </summary>
        public IFreeFormSegment ChangeSegmentType() =>
            new Bezier(StartPoint, SegmentMath.Lerp(StartPoint, EndPoint, 1d / 3), SegmentMath.Lerp(StartPoint, EndPoint, 2d / 3), EndPoint);

        /// <summary>
        /// Both segments are flattened into polylines before testing, so this works against any
        /// segment type.
        /// </summary>
        public bool IntersectsWith(IFreeFormSegment seg) => SegmentMath.Intersects(SegmentMath.Flatten(this), SegmentMath.Flatten(seg));

        public IFreeFormSegment Reverse() => new Line(EndPoint, StartPoint);

        public Tuple<DoublePoint, Angle> GetPointAndAngle(double position)
        {
            var length = Length;
            // position is a distance from the start, turned into a fraction clamped to [0,1]; e.g.
            // length 10 and position 15 give t = 1, the end point; a zero-length line gives the
            // start.
            var t = length == 0 ? 0 : Math.Max(0, Math.Min(1, position / length));
            return Tuple.Create(SegmentMath.Lerp(StartPoint, EndPoint, t),
                Angle.FromRadians(Math.Atan2(EndPoint.Y - StartPoint.Y, EndPoint.X - StartPoint.X)));
        }

        /// <summary>
        /// point に一番近い点の (始点からの長さ, 距離)
        /// </summary>
        public Tuple<double, double> GetPosition(DoublePoint point)
        {
            var dx = EndPoint.X - StartPoint.X;
            var dy = EndPoint.Y - StartPoint.Y;
            var len2 = dx * dx + dy * dy;
            // Projects point onto the line and clamps; e.g. start (0,0), end (10,0), point (4,3)
            // gives t = 0.4 and result (4, 3); point (-2,1) clamps to t = 0 and gives (0, √5).
            var t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((point.X - StartPoint.X) * dx + (point.Y - StartPoint.Y) * dy) / len2));
            return Tuple.Create(t * Length, SegmentMath.Lerp(StartPoint, EndPoint, t).DistanceTo(point));
        }
    }
}
