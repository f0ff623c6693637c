/*
 * Converts values between the engine and WPF. Packed ARGB colours become WPF colours and frozen
 * brushes, points and rectangles convert both ways, WPF keys become engine keys, a WPF transform's
 * matrix becomes an engine matrix transform, and engine path figures become a StreamGeometry. It
 * also loads a DrawingBrush from a XAML resource dictionary, returning null on any failure.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using Point = System.Windows.Point;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンの値(色・座標・図形)とWPFの値の相互変換
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// ARGB(0xAARRGGBB)の色
        /// </summary>
        public static Color ToWinColor(this long color)
        {
            // Each byte cast keeps the low 8 bits after its shift, so bits above the 32nd are
            // ignored. 0x80FF0000 gives A 0x80, R 0xFF, G 0 and B 0.
            return Color.FromArgb((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color);
        }

        public static long FromWinColor(Color color)
        {
            // Inverse of ToWinColor. The result lies between 0 and 0xFFFFFFFF, so it stays
            // positive even when alpha is 0xFF.
            return ((long)color.A << 24) | ((long)color.R << 16) | ((long)color.G << 8) | color.B;
        }

        public static SolidColorBrush ToBrush(this long color)
        {
            var brush = new SolidColorBrush(color.ToWinColor());
            // A frozen brush cannot be changed afterwards and can be used from any thread.
            brush.Freeze();
            return brush;
        }

        public static DoubleCollection CreateDashArray(this double dash, double gap)
        {
            return new DoubleCollection(new[] { dash, gap });
        }

        public static Point ToWinPoint(this DoublePoint point)
        {
            return new Point(point.X, point.Y);
        }

        public static DoublePoint ToDoublePoint(this Point point)
        {
            return new DoublePoint(point.X, point.Y);
        }

        public static System.Windows.Rect ToWinRect(this Structures.Rect rect)
        {
            // Negative widths or heights become 0, because a WPF Rect rejects negative sizes.
            return new System.Windows.Rect(rect.Left, rect.Top, Math.Max(rect.Width, 0), Math.Max(rect.Height, 0));
        }

        public static Structures.Rect ToRect(this System.Windows.Rect rect)
        {
            // An empty WPF Rect becomes a default engine Rect instead of carrying its infinite
            // values across.
            return rect.IsEmpty ? new Structures.Rect() : new Structures.Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// WPFのキーをエンジンのキーに(エンジンに無いキーは None)
        /// </summary>
        public static SCKey ToSCKey(this Key key)
        {
            // These keys have different names in the two enums. Every other key is matched by its
            // WPF name.
            switch (key)
            {
                case Key.Enter: return SCKey.Enter;
                case Key.OemSemicolon: return SCKey.OemSemicolon;
                case Key.OemTilde: return SCKey.Backtick;
                case Key.OemOpenBrackets: return SCKey.OemOpenBrackets;
                case Key.OemCloseBrackets: return SCKey.OemCloseBrackets;
            }
            SCKey scKey;
            // Keys whose name is not in SCKey become None.
            return Enum.TryParse(key.ToString(), out scKey) ? scKey : SCKey.None;
        }

        /// <summary>
        /// WPFの変換をエンジンの変換に
        /// </summary>
        public static Geometry.Transform ToTransform(this GeneralTransform transform)
        {
            // Only a WPF Transform can be converted; any other GeneralTransform throws on the
            // cast. The matrix keeps WPF's order: M11, M12, M21, M22, then the offsets.
            var m = ((Transform)transform).Value;
            return new Geometry.MatrixTransform(Geometry.Matrix.Create(m.M11, m.M12, m.M21, m.M22, m.OffsetX, m.OffsetY));
        }

        /// <summary>
        /// エンジンの図形をWPFの図形に
        /// </summary>
        public static StreamGeometry ToNativePathGeometry(this Geometry.PathGeometry geometry, Geometry.FillRule fillRule = Geometry.FillRule.EvenOdd)
        {
            // Only Nonzero is carried across; every other engine fill rule becomes EvenOdd.
            var stream = new StreamGeometry { FillRule = fillRule == Geometry.FillRule.Nonzero ? FillRule.Nonzero : FillRule.EvenOdd };
            using (var context = stream.Open())
            {
                // Figures with no segments are skipped. Only the first segment's start point is
                // used; every segment then adds just its control and end points.
                foreach (var figure in geometry.Figures.Where(f => f.Segments.Count > 0))
                {
                    // A figure is filled, and closed according to IsClosed; every segment is
                    // stroked with a smooth join.
                    context.BeginFigure(figure.Segments[0].StartPoint.ToWinPoint(), true, figure.IsClosed);
                    foreach (var segment in figure.Segments)
                    {
                        var bezier = segment as Bezier;
                        if (bezier != null)
                        {
                            context.BezierTo(bezier.ControlPoint1.ToWinPoint(), bezier.ControlPoint2.ToWinPoint(), bezier.EndPoint.ToWinPoint(), true, true);
                        }
                        else
                        {
                            // Any segment that is not a Bezier is cast to Line.
                            context.LineTo(((Line)segment).EndPoint.ToWinPoint(), true, true);
                        }
                    }
                }
            }
            return stream;
        }

        public static StreamGeometry ToNativePathGeometry(this PathSegmentCollections figures, Geometry.FillRule fillRule = Geometry.FillRule.EvenOdd)
        {
            // Wraps the figure list in an engine PathGeometry and converts that.
            return new Geometry.PathGeometry(figures.Figures).ToNativePathGeometry(fillRule);
        }

        /// <summary>
        /// XAMLのリソースディクショナリにあるブラシ(無ければnull)
        /// </summary>
        public static DrawingBrush GetBrushFromXaml(string filename, string resourceName)
        {
            try
            {
                // The URI may be relative or absolute. A failed load gives null, and so does an
                // entry that is missing or not a DrawingBrush.
                var dictionary = new ResourceDictionary { Source = new Uri(filename, UriKind.RelativeOrAbsolute) };
                return dictionary[resourceName] as DrawingBrush;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
