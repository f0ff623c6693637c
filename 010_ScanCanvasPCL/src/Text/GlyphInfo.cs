/*
 * Holds one glyph outline parsed from SVG path data, together with its advance width. Its
 * horizontal position comes from the glyphs before it in the owning collection, so SetOwner must
 * run before any offset is computed.
 */
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using static ScanCanvas.Figure.Svg.SvgParser;

using System.Linq;

namespace ScanCanvas.Text
{
    public class GlyphInfo
    {
        private int Index;
        private GlyphCollection Owner;

        public PathSegmentCollections Figures { get; }
        public double Advance { get; }
        public GlyphInfo(string svg, double advance)
        {
            Figures = ParsePathDataDAttr(svg);
            Advance = advance;
        }
        public GlyphInfo SetOwner(int index, GlyphCollection owner)
        {
            Index = index;
            Owner = owner;
            return this;
        }
        public PathSegmentCollections GetFiguresWithSpacing(double spacing)
        {
            var x = GetOffsetX(spacing);
            // Translates a clone, so the parsed Figures stay unchanged.
            return Figures.Clone().TransformBy(Matrix.Translate(x, 0));
        }
        /// <summary>
        /// 空のSVGならばTrue
        /// </summary>
        public bool IsEmpty()
        {
            return Figures.Count == 0;
        }

        private double GetOffsetX(double spacing)
        {
            double x = OriginX + spacing * Index;
            // With negative spacing, a glyph is kept no further left than the previous glyph. For
            // advances 10 and 2 and spacing -5, glyph 1 lands at 5 and glyph 2 would land at 2, so
            // it is raised to 5.
            if (spacing >= 0 || Index == 0)
            {
                return x;
            }
            double left = Owner.Glyphs[Index - 1].GetOffsetX(spacing);
            if (x < left)
            {
                x = left;
            }
            return x;

        }

        private double OriginX
        {
            get
            {
                return Owner.Glyphs.Take(Index).Sum(g => g.Advance);
            }
        }
    }

}
