/*
 * Converts between the engine's values and AppKit, CoreGraphics and SkiaSharp ones. It maps ARGB
 * longs to and from NSColor, Rect and DoublePoint to and from their CG counterparts, and
 * PathGeometry to NSBezierPath for drawing or SKPath for hit testing. Both geometry conversions
 * walk figures and segments the same way, treating every segment as either Bezier or Line.
 * ToNSBezierPath turns an SKPath back into an NSBezierPath.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンの値とAppKitの値の変換（009 WPF の Util の Mac 版）
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// ARGB(0xAARRGGBB) を NSColor に
        /// </summary>
        public static NSColor ToNSColor(this long argb)
        {
            // Channels are taken by shifting: 0x80FF8000 gives red 255, green 128, blue 0 and
            // alpha 128. Bits above the low 32 are ignored.
            return NSColor.FromRgba((int)((argb >> 16) & 0xff), (int)((argb >> 8) & 0xff), (int)(argb & 0xff), (int)((argb >> 24) & 0xff));
        }

        /// <summary>
        /// NSColor を ARGB(0xAARRGGBB) に
        /// </summary>
        public static long FromNSColor(NSColor color)
        {
            nfloat r, g, b, a;
            // Conversion to calibrated RGB comes first so that GetRgba can read red, green and
            // blue components.
            color.UsingColorSpace(NSColorSpace.CalibratedRGB).GetRgba(out r, out g, out b, out a);
            return (ToByte(a) << 24) | (ToByte(r) << 16) | (ToByte(g) << 8) | ToByte(b);
        }

        /// <summary>
        /// Clamps to the range 0–1, scales to 255 and rounds midpoints to even. For example, 0.5
        /// gives 127.5 and then 128, and 1.2 is clamped to 255.
        /// </summary>
        private static long ToByte(nfloat v) => (long)Math.Round(Math.Max(0, Math.Min(1, (double)v)) * 255);

        /// <summary>
        /// Left and Top become the origin unchanged; no vertical flip between coordinate systems is
        /// applied.
        /// </summary>
        public static CGRect ToCGRect(this Rect rect) => new CGRect(rect.Left, rect.Top, rect.Width, rect.Height);

        public static CGRect ToCGRect(this CGSize size) => new CGRect(CGPoint.Empty, size);

        public static Rect ToRect(this CGRect rect) => new Rect((double)rect.X, (double)rect.Y, (double)rect.Width, (double)rect.Height);

        public static DoublePoint ToDoublePoint(this CGPoint point) => new DoublePoint((double)point.X, (double)point.Y);

        public static CGPoint ToCGPoint(this DoublePoint point) => new CGPoint(point.X, point.Y);

        /// <summary>
        /// Position and size are scaled alike, so a rect at (2, 3) of size 4 × 5 with scale 2
        /// becomes a rect at (4, 6) of size 8 × 10.
        /// </summary>
        public static Rect Scale(this Rect rect, double scale) => new Rect(rect.Left * scale, rect.Top * scale, rect.Width * scale, rect.Height * scale);

        public static CGRect Scale(CGRect rect, double scale) => new CGRect(rect.X * scale, rect.Y * scale, rect.Width * scale, rect.Height * scale);

        /// <summary>
        /// 図形(PathGeometry)を NSBezierPath に
        /// </summary>
        public static NSBezierPath ToNativePathGeometry(this PathGeometry geometry, FillRule fillRule = FillRule.EvenOdd)
        {
            var path = new NSBezierPath { WindingRule = fillRule == FillRule.EvenOdd ? NSWindingRule.EvenOdd : NSWindingRule.NonZero };
            // Figures without segments are skipped, and each figure starts at its first segment's
            // StartPoint.
            foreach (var figure in geometry.Figures.Where(f => f.Segments.Count > 0))
            {
                path.MoveTo(figure.Segments[0].StartPoint.ToCGPoint());
                foreach (var segment in figure.Segments)
                {
                    // Any segment that is not a Bezier is cast to Line, so a segment of another
                    // type throws InvalidCastException.
                    var bezier = segment as Bezier;
                    if (bezier != null)
                    {
                        // NSBezierPath.CurveTo takes the end point first and then both control
                        // points, the reverse of SKPath.CubicTo's order below.
                        path.CurveTo(bezier.EndPoint.ToCGPoint(), bezier.ControlPoint1.ToCGPoint(), bezier.ControlPoint2.ToCGPoint());
                    }
                    else
                    {
                        path.LineTo(((Line)segment).EndPoint.ToCGPoint());
                    }
                }
                // Open figures stay open, so no closing edge is added from the last point back to
                // the start.
                if (figure.IsClosed)
                {
                    path.ClosePath();
                }
            }
            return path;
        }

        /// <summary>
        /// Wraps the collection's figures in a PathGeometry so the same walk applies.
        /// </summary>
        public static NSBezierPath ToNativePathGeometry(this PathSegmentCollections figures, FillRule fillRule = FillRule.EvenOdd)
        {
            return new PathGeometry(figures.Figures).ToNativePathGeometry(fillRule);
        }

        /// <summary>
        /// 当たり判定・ラスタライズ用の SKPath
        /// </summary>
        internal static SKPath ToSKPath(this PathGeometry geometry, FillRule fillRule = FillRule.EvenOdd)
        {
            // Any fill rule other than EvenOdd becomes Winding, which is SkiaSharp's name for
            // non-zero.
            var path = new SKPath { FillType = fillRule == FillRule.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding };
            foreach (var figure in geometry.Figures.Where(f => f.Segments.Count > 0))
            {
                var start = figure.Segments[0].StartPoint;
                path.MoveTo((float)start.X, (float)start.Y);
                foreach (var segment in figure.Segments)
                {
                    var bezier = segment as Bezier;
                    if (bezier != null)
                    {
                        path.CubicTo((float)bezier.ControlPoint1.X, (float)bezier.ControlPoint1.Y, (float)bezier.ControlPoint2.X, (float)bezier.ControlPoint2.Y, (float)bezier.EndPoint.X, (float)bezier.EndPoint.Y);
                    }
                    else
                    {
                        var end = ((Line)segment).EndPoint;
                        path.LineTo((float)end.X, (float)end.Y);
                    }
                }
                if (figure.IsClosed)
                {
                    path.Close();
                }
            }
            return path;
        }

        internal static SKPath ToSKPath(this Rect rect)
        {
            var path = new SKPath();
            // Right and Bottom come from the Rect, so the SKRect spans Left to Right and Top to
            // Bottom.
            path.AddRect(new SKRect((float)rect.Left, (float)rect.Top, (float)rect.Right, (float)rect.Bottom));
            return path;
        }

        /// <summary>
        /// SKPath を NSBezierPath に（描画用）
        /// </summary>
        internal static NSBezierPath ToNSBezierPath(this SKPath path)
        {
            // Only plain EvenOdd maps to even-odd; the inverse fill types become NonZero.
            var result = new NSBezierPath { WindingRule = path.FillType == SKPathFillType.EvenOdd ? NSWindingRule.EvenOdd : NSWindingRule.NonZero };
            using (var iterator = path.CreateRawIterator())
            {
                var points = new SKPoint[4];
                SKPathVerb verb;
                while ((verb = iterator.Next(points)) != SKPathVerb.Done)
                {
                    switch (verb)
                    {
                        case SKPathVerb.Move: result.MoveTo(new CGPoint(points[0].X, points[0].Y)); break;
                        case SKPathVerb.Line: result.LineTo(new CGPoint(points[1].X, points[1].Y)); break;
                        // Raw iteration puts the current point in points[0], so a cubic's controls
                        // are points[1] and points[2] and its end is points[3]. They are reordered
                        // here for CurveTo.
                        case SKPathVerb.Cubic: result.CurveTo(new CGPoint(points[3].X, points[3].Y), new CGPoint(points[1].X, points[1].Y), new CGPoint(points[2].X, points[2].Y)); break;
                        case SKPathVerb.Quad:
                            // Uses the same quadratic-to-cubic step as TextGeometryCreator: each
                            // control lies two thirds of the way from an end toward the quadratic
                            // control.
                            var c1 = new CGPoint(points[0].X + 2 * (points[1].X - points[0].X) / 3, points[0].Y + 2 * (points[1].Y - points[0].Y) / 3);
                            var c2 = new CGPoint(points[2].X + 2 * (points[1].X - points[2].X) / 3, points[2].Y + 2 * (points[1].Y - points[2].Y) / 3);
                            result.CurveTo(new CGPoint(points[2].X, points[2].Y), c1, c2);
                            break;
                        case SKPathVerb.Close: result.ClosePath(); break;
                    }
                }
            }
            return result;
        }
    }
}
