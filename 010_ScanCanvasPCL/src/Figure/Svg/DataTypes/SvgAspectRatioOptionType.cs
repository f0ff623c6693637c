/*
 * Meet is 0, so it is the default.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    public enum SvgAspectRatioOptionType
    {
        Meet, //全体入る
        Slice //全体覆う
    }
}
