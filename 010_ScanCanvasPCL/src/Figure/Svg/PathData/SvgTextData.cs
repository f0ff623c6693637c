/*
 * Represents a text item that wraps an SvgTextPath along with the shared stroke, fill and other
 * attributes; the explicit-value constructor sets stone size and piercing to empty strings.
 */
using ScanCanvas.Figure.Svg.BasicShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Misc;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.PathData
{
	public class SvgTextData : AbstractSvgPathData
    {
        public SvgTextPath TextPath { get; }

        public SvgTextData(SvgTextPath textPath, SvgElementProperty e) : base(e)
        {
            this.TextPath = textPath;
        }

        public SvgTextData(SvgTextPath textPath, int strokeThickness, long strokeColor, long fillColor, bool strokeDasharray = false, LineProperty.CutDrawType cutDrawType = LineProperty.CutDrawType.Cut, bool needAdjustPosition = false, LineProperty.LineType? lineType = null , bool visible = true) : base(strokeThickness, strokeColor, fillColor, strokeDasharray, "", "", cutDrawType, needAdjustPosition, lineType, visible)
        {
            this.TextPath = textPath;
        }

        public override ISvgPathData[] RemoveBlank()
        {
            // Text is never treated as blank, so RemoveBlank always keeps it.
            return new ISvgPathData[] { this };
        }
    }
}
