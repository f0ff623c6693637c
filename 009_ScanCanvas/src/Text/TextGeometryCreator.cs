/*
 * Turns a TextPath into per-character outlines for the engine. CreateGeometryString resolves a
 * typeface, lays out each character on its own with FormattedText, and converts each outline to
 * path data using only M, L, C and Z commands. The typeface comes from the font and face names in
 * the TextPath; the caller's system font replaces it when no glyph typeface exists, and
 * GeometryFontName records which one was used. The line's baseline is measured once on the whole
 * string and passed along with the glyphs.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using ScanCanvas.Geometry;

namespace ScanCanvas.Text
{
    /// <summary>
    /// 文字列をWPFのFormattedTextで一文字ずつ輪郭(SVGのパスデータ)にする
    /// </summary>
    public class TextGeometryCreator : ITextGeometryCreator
    {
        /// <summary>
        /// 最後に輪郭を作ったフォント名(指定のフォントが無ければ代わりのフォント)
        /// </summary>
        public string GeometryFontName { get; private set; }

        public GlyphCollection CreateGeometryString(TextPath textPath, string sysFontName)
        {
            var text = textPath.Text ?? "";
            // Null or whitespace-only text yields null rather than an empty collection, and
            // GeometryFontName keeps its previous value.
            if (text.Trim().Length == 0)
            {
                return null;
            }
            var typeface = GetTypeface(textPath, textPath.FontName);
            GeometryFontName = textPath.FontName;
            GlyphTypeface glyphTypeface;
            // When the requested font has no glyph typeface, the caller's system font is used
            // instead; that font is not itself checked.
            if (!typeface.TryGetGlyphTypeface(out glyphTypeface))
            {
                typeface = GetTypeface(textPath, sysFontName);
                GeometryFontName = sysFontName;
            }
            var emSize = textPath.FontSize;
            // Characters are formatted one at a time, so no kerning between neighbours appears.
            // Each char is one UTF-16 unit, so a surrogate pair becomes two separate glyph
            // entries.
            var glyphs = text.Select(c =>
            {
                var formatted = CreateFormattedText(c.ToString(), typeface, emSize);
                // ベースラインが y 0
                return new GlyphInfo(ToPathData(formatted.BuildGeometry(new Point(0, -formatted.Baseline))), formatted.WidthIncludingTrailingWhitespace);
            });
            // Each glyph's width includes trailing whitespace, so a space still advances. ToList
            // builds every glyph now rather than when the collection is read.
            return new GlyphCollection(glyphs.ToList(), CreateFormattedText(text, typeface, emSize).Baseline, textPath);
        }

        /// <summary>
        /// 表示用のFormattedText(scale はキャンバスの表示倍率)
        /// </summary>
        public static FormattedText CreateFormattedText(TextPath textPath, double scale)
        {
            // The display text is laid out as one run at FontSize × scale, unlike the
            // per-character outlines: FontSize 12 at scale 2 gives an em size of 24.
            return CreateFormattedText(textPath.Text ?? "", GetTypeface(textPath, textPath.FontName), textPath.FontSize * scale);
        }

        private static FormattedText CreateFormattedText(string text, Typeface typeface, double emSize)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, typeface, emSize, Brushes.Black, 1.0);
        }

        private static Typeface GetTypeface(TextPath textPath, string fontName)
        {
            var family = FontFamilyManager.GetFontFamily(fontName ?? "");
            // A face name wins when the family has a face whose names include it. An empty face
            // name never matches, so style and weight are then built from the TextPath.
            var typeface = family.GetTypefaces().FirstOrDefault(t => !string.IsNullOrEmpty(textPath.FontFaceName) && t.FaceNames.Values.Contains(textPath.FontFaceName));
            if (typeface != null)
            {
                return typeface;
            }
            // Any style other than Italic or Oblique maps to Normal, and the stretch is always
            // Normal.
            var style = textPath.FontStyle.WinFontStyle == WinFontStyles.Italic ? FontStyles.Italic
                : textPath.FontStyle.WinFontStyle == WinFontStyles.Oblique ? FontStyles.Oblique : FontStyles.Normal;
            return new Typeface(family, style, System.Windows.FontWeight.FromOpenTypeWeight(textPath.FontWeight.WinFontWeight.ToOpenTypeWeight()), FontStretches.Normal);
        }

        /// <summary>
        /// 輪郭をSVGのパスデータ(M, L, C, Z)に
        /// </summary>
        private static string ToPathData(System.Windows.Media.Geometry geometry)
        {
            var data = new StringBuilder();
            // Each point is written as x,y with at most four decimals in invariant culture. Points
            // are separated by spaces, and every command ends with a space, as in "M0,-8.5 ".
            Action<string, Point[]> add = (command, points) =>
                data.Append(command).Append(string.Join(" ", points.Select(p => p.X.ToString("0.####", CultureInfo.InvariantCulture) + "," + p.Y.ToString("0.####", CultureInfo.InvariantCulture)))).Append(' ');
            foreach (var figure in System.Windows.Media.PathGeometry.CreateFromGeometry(geometry).Figures)
            {
                var current = figure.StartPoint;
                add("M", new[] { current });
                foreach (var segment in figure.Segments)
                {
                    // Picks the control and end points each segment type stores. Anything not
                    // matched earlier is read as a PolyQuadraticBezierSegment.
                    var points = segment is LineSegment ? new[] { ((LineSegment)segment).Point }
                        : segment is PolyLineSegment ? ((PolyLineSegment)segment).Points.ToArray()
                        : segment is BezierSegment ? new[] { ((BezierSegment)segment).Point1, ((BezierSegment)segment).Point2, ((BezierSegment)segment).Point3 }
                        : segment is PolyBezierSegment ? ((PolyBezierSegment)segment).Points.ToArray()
                        : segment is QuadraticBezierSegment ? new[] { ((QuadraticBezierSegment)segment).Point1, ((QuadraticBezierSegment)segment).Point2 }
                        : ((PolyQuadraticBezierSegment)segment).Points.ToArray();
                    if (segment is LineSegment || segment is PolyLineSegment)
                    {
                        add("L", points);
                        // current tracks the pen position, so a later quadratic segment starts its
                        // conversion from the right point.
                        current = points.Last();
                        continue;
                    }
                    if (segment is BezierSegment || segment is PolyBezierSegment)
                    {
                        add("C", points);
                        current = points.Last();
                        continue;
                    }
                    // Quadratic points are read in (control, end) pairs, two at a time.
                    for (var i = 0; i + 1 < points.Length; i += 2)
                    {
                        // 2次ベジェを3次ベジェに
                        var q = points[i];
                        var end = points[i + 1];
                        // The cubic controls lie two-thirds of the way from each end toward the
                        // quadratic control. From (0,0) with control (3,3) and end (6,0), they
                        // come out as (2,2) and (4,2).
                        add("C", new[] { current + (q - current) * 2 / 3, end + (q - end) * 2 / 3, end });
                        current = end;
                    }
                }
                if (figure.IsClosed)
                {
                    data.Append("Z ");
                }
            }
            // Trim removes the space after the last command; a geometry with no figures gives an
            // empty string.
            return data.ToString().Trim();
        }
    }
}
