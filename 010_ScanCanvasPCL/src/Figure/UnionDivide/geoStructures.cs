/*
 * Value type holding six affine coefficients: the 2x2 block a11 to a22 plus a13 and a23.
 * Assignment copies all six, and the constructor takes the block first.
 */
namespace ScanCanvas.Figure.UnionDivide
{
    public struct geoAffineTransMat
    {
        public double a11, a12;
        public double a21, a22;
        public double a13, a23;
        public geoAffineTransMat(double a11, double a12, double a21, double a22, double a13, double a23)
        {
            this.a11 = a11;
            this.a12 = a12;
            this.a21 = a21;
            this.a22 = a22;
            this.a13 = a13;
            this.a23 = a23;
        }
    }
}
