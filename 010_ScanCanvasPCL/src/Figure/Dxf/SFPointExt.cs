/*
 * Converts an SFPoint to an FPoint with the same X and Y.
 */
namespace ScanCanvas.Figure.Dxf
{
    using DXFImport;
    using UnionDivide;

    internal static class SFPointExt
    {
        public static FPoint ToFPoint(this SFPoint p)
        {
            return new FPoint(p.X, p.Y);
        }
    }
}
