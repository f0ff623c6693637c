/*
 * Opens a subpath; Start and End are the same point, so it has no length.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.Pathing
{
    public sealed class SvgMoveToSegment : SvgPathSegment
    {
        public SvgMoveToSegment(DoublePoint moveTo)
        {
            this.Start = moveTo;
            this.End = moveTo;
        }
    }
}
