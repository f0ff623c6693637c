/*
 * None is 0 and the default; Pixel (1) through Point (9) follow declaration order.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    public enum SvgUnitType
    {
        None,
        Pixel,
        Em,
        Percentage,
        User, //User space unit
        Inch,
        Centimeter,
        Millimeter,
        Pica,
        Point
    }
}
