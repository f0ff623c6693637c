/*
 * None is -1, so the default value is Min, not None.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    public enum SvgAspectRatioAlignType
    {
        Min,
        Mid,
        Max,
        None = -1
    }
}
