/*
 * A straight segment; SvgPathBuilder makes it for L, H and V commands.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.Pathing
{
    public sealed class SvgLineSegment : SvgPathSegment
    {
        public SvgLineSegment(DoublePoint start, DoublePoint end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
