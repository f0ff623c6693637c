using ScanCanvas.Structures;

namespace ScanCanvas
{
    /// <summary>
    /// FCM のアフィン変換 (x' = a11 x + a12 y + a13, y' = a21 x + a22 y + a23)
    /// </summary>
    public class AffineTransform
    {
        private readonly double a11, a12, a13, a21, a22, a23;

        public AffineTransform(double a11, double a12, double a13, double a21, double a22, double a23)
        {
            this.a11 = a11;
            this.a12 = a12;
            this.a13 = a13;
            this.a21 = a21;
            this.a22 = a22;
            this.a23 = a23;
        }

        /// <summary>
        /// Example: a11=a22=1, a13=5 and all other terms 0 move (2,3) to (7,3).
        /// </summary>
        public DoublePoint Convert(DoublePoint p) => new DoublePoint(a11 * p.X + a12 * p.Y + a13, a21 * p.X + a22 * p.Y + a23);
    }
}
