// Stands in for the outside DXFImport library (DXF reader): 2D affine matrix, p' = (x * M11 + y * M21 + OffsetX, x * M12 + y * M22 + OffsetY).
namespace DXFImport
{
    public class DXFMatrix
    {
        public double M11, M12, M21, M22, OffsetX, OffsetY;

        public DXFMatrix(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        /// <summary>A then B.</summary>
        public static DXFMatrix MatXMat(DXFMatrix a, DXFMatrix b)
        {
            return new DXFMatrix(
                a.M11 * b.M11 + a.M12 * b.M21, a.M11 * b.M12 + a.M12 * b.M22,
                a.M21 * b.M11 + a.M22 * b.M21, a.M21 * b.M12 + a.M22 * b.M22,
                a.OffsetX * b.M11 + a.OffsetY * b.M21 + b.OffsetX, a.OffsetX * b.M12 + a.OffsetY * b.M22 + b.OffsetY);
        }
    }
}
