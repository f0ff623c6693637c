/*
 * Adds rotation, per-axis scaling about a center and a proximity test to MathNet Point2D through
 * an extension block. The point-returning members each return a new point.
 */
using System;
using MathNet.Spatial.Euclidean;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// MathNet.Spatial の Point2D に足りない操作
    /// </summary>
    public static class Point2DExtension
    {
        extension(Point2D p)
        {
            public Point2D RotateAround(Angle angle, Point2D center)
            {
                var cos = Math.Cos(angle.Radians);
                var sin = Math.Sin(angle.Radians);
                var dx = p.X - center.X;
                var dy = p.Y - center.Y;
                // Rotates the offset from center by the standard 2D formula: (1, 0) rotated 90
                // degrees about (0, 0) gives (0, 1), up to rounding.
                return new Point2D(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
            }

            /// <summary>
            /// center を基準に (scaleX, scaleY) 倍した点
            /// </summary>
            public Point2D Multiply(double scaleX, double scaleY, Point2D center) =>
                new Point2D(center.X + (p.X - center.X) * scaleX, center.Y + (p.Y - center.Y) * scaleY);

            /// <summary>
            /// 2点が tolerance 未満の距離にあるか
            /// </summary>
            public static bool IsSamePoint(Point2D a, Point2D b, double tolerance) => a.DistanceTo(b) < tolerance;
        }
    }
}
