/*
 * Segment list that SvgPathBuilder.Parse returns, in the order the path draws them.
 */
using System.Collections.Generic;

namespace ScanCanvas.Figure.Svg.Pathing
{
    public sealed class SvgPathSegmentList : List<SvgPathSegment>
    {
    }
}
