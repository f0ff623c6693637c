/*
 * Each value is 3 times the Y index plus the X index; for example, XMaxYMid is 5. None is -1.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    public enum SvgAspectRatioType
    {
        XMinYMin,
        XMidYMin,
        XMaxYMin,
        XMinYMid,
        XMidYMid,
        XMaxYMid,
        XMinYMax,
        XMidYMax,
        XMaxYMax,
        None = -1
    }
}
