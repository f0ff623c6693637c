/*
 * Small is 0 and Large is 1, matching SVG's large-arc flag.
 */
namespace ScanCanvas.Figure.Svg.Pathing
{
    public enum SvgArcSize
    {
        Small,
        Large
    }
}
