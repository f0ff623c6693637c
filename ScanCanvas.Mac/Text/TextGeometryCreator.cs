/*
 * Turns text into outline geometry with SkiaSharp. FindTypeface picks a typeface for the requested
 * name, falling back first to a system font name and then to the default family.
 * CreateGeometryString and GetGeometry build an SKFont of the given size and pass it to Glyphs.
 * Glyphs splits the text into text elements and, for each one, joins the glyph outlines into SVG
 * path data together with the summed advance width.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using AppKit;
using ScanCanvas.Geometry;
using SkiaSharp;

namespace ScanCanvas.Text
{
    /// <summary>
    /// 文字列のアウトライン：マシンのフォント（SkiaSharp / fontconfig）の字形を SC 単位の SVG パスに
    /// </summary>
    public class TextGeometryCreator : ITextGeometryCreator
    {
        /// <summary>
        /// Every non-empty CreateGeometryString call overwrites this with the family actually used,
        /// so it describes only the latest call.
        /// </summary>
        public string GeometryFontName { get; private set; }

        /// <summary>
        /// フォント名（ファミリー名または PostScript 名）と書体のフォント。無ければ sysFontName、それも無ければ既定のフォント
        /// </summary>
        private static SKTypeface FindTypeface(TextPath textPath, string sysFontName)
        {
            var openTypeWeight = textPath.FontWeight?.WinFontWeight.ToOpenTypeWeight() ?? 0;
            // A missing weight, or one that converts to 0 or less, falls back to 400.
            var weight = (SKFontStyleWeight)(openTypeWeight > 0 ? openTypeWeight : 400);
            // Only Italic maps to an italic slant; every other style, including a null one, is
            // upright.
            var slant = textPath.FontStyle?.WinFontStyle == WinFontStyles.Italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            var style = new SKFontStyle(weight, SKFontStyleWidth.Normal, slant);
            foreach (var name in new[] { textPath.FontName, sysFontName })
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }
                // Resolving through NSFont turns a PostScript name into its family. When NSFont
                // finds nothing, the given name is tried directly as a family name.
                var font = NSFont.FromFontName(name, 12);
                var family = font?.FamilyName ?? name;
                var typeface = SKFontManager.Default.MatchFamily(family, style);
                // MatchFamily may return a substitute family, so a result is accepted only when
                // its family name matches, ignoring case. Otherwise the next candidate is tried.
                if (typeface != null && string.Equals(typeface.FamilyName, family, StringComparison.OrdinalIgnoreCase))
                {
                    return typeface;
                }
            }
            return SKTypeface.FromFamilyName(null, style);
        }

        public GlyphCollection CreateGeometryString(TextPath textPath, string sysFontName)
        {
            // A null textPath or empty text gives null, not an empty collection.
            if (string.IsNullOrEmpty(textPath?.Text))
            {
                return null;
            }
            var typeface = FindTypeface(textPath, sysFontName);
            GeometryFontName = typeface.FamilyName;
            // 文字の大きさはエンジンの単位（SC）、字形はベースラインが y 0（パスに沿わせる Baseline がそのまま線に乗る）
            using (var font = new SKFont(typeface, (float)textPath.FontSize))
            {
                // Skia reports Ascent as a negative y above the baseline, so negating it gives the
                // distance from the top to the baseline. For example, an Ascent of −9.2 gives 9.2.
                var baseLine = -font.Metrics.Ascent;
                return new GlyphCollection(Glyphs(font, textPath.Text), baseLine, textPath);
            }
        }

        /// <summary>
        /// 文字列の字形（フォントのポイント単位、ベースラインが原点、y は下向き）
        /// </summary>
        public static List<GlyphInfo> GetGeometry(Foundation.NSAttributedString str, NSFont font)
        {
            // Only the family name is matched, so the NSFont's weight and slant do not affect the
            // typeface. An unknown family falls back to SKTypeface.Default.
            var typeface = SKFontManager.Default.MatchFamily(font.FamilyName) ?? SKTypeface.Default;
            using (var skFont = new SKFont(typeface, (float)font.PointSize))
            {
                return Glyphs(skFont, str.Value);
            }
        }

        private static List<GlyphInfo> Glyphs(SKFont font, string text)
        {
            var glyphs = new List<GlyphInfo>();
            foreach (var ch in Elements(text))
            {
                var ids = font.GetGlyphs(ch);
                // One text element can map to several glyphs, such as a base letter with a
                // combining mark, so their widths are summed into one advance.
                var advance = font.GetGlyphWidths(ids).Sum();
                var svg = new StringBuilder();
                foreach (var id in ids)
                {
                    using (var path = font.GetGlyphPath(id))
                    {
                        // A null path adds nothing to the SVG, while the glyph's width still
                        // counts toward the advance.
                        if (path != null)
                        {
                            AppendSvg(svg, path);
                        }
                    }
                }
                glyphs.Add(new GlyphInfo(svg.ToString(), advance));
            }
            return glyphs;
        }

        /// <summary>
        /// 文字（サロゲートペアなどの結合を一文字として）
        /// </summary>
        private static IEnumerable<string> Elements(string text)
        {
            // Carriage returns are dropped and line feeds become spaces, so "a\r\nb" yields three
            // elements: a, a space and b.
            var e = StringInfo.GetTextElementEnumerator(text.Replace("\r", string.Empty).Replace("\n", " "));
            while (e.MoveNext())
            {
                yield return e.GetTextElement();
            }
        }

        /// <summary>
        /// SVG の d 属性（M, L, C, Z。二次ベジェは三次に）
        /// </summary>
        private static void AppendSvg(StringBuilder svg, SKPath path)
        {
            // The round-trip format with the invariant culture keeps full float precision and uses
            // a period as the decimal separator, whatever the machine's locale.
            Func<SKPoint, string> p = pt => pt.X.ToString("R", CultureInfo.InvariantCulture) + "," + pt.Y.ToString("R", CultureInfo.InvariantCulture);
            using (var iterator = path.CreateRawIterator())
            {
                // Four slots cover the largest verb, a cubic. The raw iterator puts the current
                // point in pts[0], so line and curve ends start at pts[1].
                var pts = new SKPoint[4];
                SKPathVerb verb;
                while ((verb = iterator.Next(pts)) != SKPathVerb.Done)
                {
                    switch (verb)
                    {
                        case SKPathVerb.Move: svg.Append("M").Append(p(pts[0])).Append(' '); break;
                        case SKPathVerb.Line: svg.Append("L").Append(p(pts[1])).Append(' '); break;
                        case SKPathVerb.Quad:
                            // Each cubic control point lies two thirds of the way from an end
                            // toward the quadratic control. For start (0,0), control (3,3) and end
                            // (6,0), this gives (2,2) and (4,2).
                            var c1 = new SKPoint(pts[0].X + 2 * (pts[1].X - pts[0].X) / 3, pts[0].Y + 2 * (pts[1].Y - pts[0].Y) / 3);
                            var c2 = new SKPoint(pts[2].X + 2 * (pts[1].X - pts[2].X) / 3, pts[2].Y + 2 * (pts[1].Y - pts[2].Y) / 3);
                            svg.Append("C").Append(p(c1)).Append(' ').Append(p(c2)).Append(' ').Append(p(pts[2])).Append(' ');
                            break;
                        case SKPathVerb.Cubic: svg.Append("C").Append(p(pts[1])).Append(' ').Append(p(pts[2])).Append(' ').Append(p(pts[3])).Append(' '); break;
                        case SKPathVerb.Close: svg.Append("Z "); break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Mac のフォントの情報（名前・書体・太さ）
    /// </summary>
    public class MacFontInfo
    {
        public string Name { get; private set; }

        public string FamilyName { get; private set; }

        public double Size { get; private set; }

        public static MacFontInfo FromNSFont(NSFont font)
        {
            return new MacFontInfo { Name = font.FontName, FamilyName = font.FamilyName, Size = (double)font.PointSize };
        }
    }
}
