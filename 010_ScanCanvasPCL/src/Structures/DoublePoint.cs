/*
 * Mutable double-precision point with in-place offsetting, rotation about a center, midpoint and
 * distance helpers, exact equality, and conversion to MathNet Point2D.
 */
using System;
using MathNet.Spatial.Euclidean;
using ScanCanvas.Geometry;

namespace ScanCanvas.Structures
{
    /// <summary>
    /// 倍精度の座標
    /// </summary>
    public struct DoublePoint : IEquatable<DoublePoint>
    {
        public double X { get; set; }
        public double Y { get; set; }

        public DoublePoint(double x, double y)
            : this()
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// 座標を移動し、移動後の座標を返す
        /// </summary>
        public DoublePoint AddXY(double x, double y)
        {
            // Changes this value and returns a copy of it. When called on a copy, such as a value
            // read from a property, the source point is not changed.
            X += x;
            Y += y;
            return this;
        }

        public DoublePoint AddXY(DoublePoint p) => AddXY(p.X, p.Y);

        public DoublePoint SubXY(double x, double y) => AddXY(-x, -y);

        public DoublePoint SubXY(DoublePoint p) => AddXY(-p.X, -p.Y);

        /// <summary>
        /// center を中心に angle(度) 回転した座標
        /// </summary>
        public DoublePoint RotateAround(double angle, DoublePoint center) => RotateAround(Angle.FromDegrees(angle), center);

        public DoublePoint RotateAround(Angle angle, DoublePoint center)
        {
            var cos = Math.Cos(angle.Radians);
            var sin = Math.Sin(angle.Radians);
            var dx = X - center.X;
            var dy = Y - center.Y;
            // (1, 0) rotated 90 degrees about (0, 0) gives (0, 1), up to rounding. The point
            // itself is not changed.
            return new DoublePoint(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
        }

        public static DoublePoint MidPoint(DoublePoint p1, DoublePoint p2) => new DoublePoint((p1.X + p2.X) / 2d, (p1.Y + p2.Y) / 2d);

        public double DistanceTo(DoublePoint p) => Math.Sqrt((X - p.X) * (X - p.X) + (Y - p.Y) * (Y - p.Y));

        public Point2D ToPoint2D() => new Point2D(X, Y);

        /// <summary>
        /// Compares exactly with no tolerance, so values that differ only by rounding are unequal.
        /// </summary>
        public bool Equals(DoublePoint p) => X == p.X && Y == p.Y;
        public override bool Equals(object obj) => obj is DoublePoint && Equals((DoublePoint)obj);
        /// <summary>
        /// Equal points give equal hashes because both hashes are built from the same coordinates.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() << 1);
        public static bool operator ==(DoublePoint a, DoublePoint b) => a.Equals(b);
        public static bool operator !=(DoublePoint a, DoublePoint b) => !a.Equals(b);
    }
}
