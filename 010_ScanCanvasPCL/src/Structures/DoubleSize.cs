/*
 * Width-and-height pair with a tolerance-based equality test and division by a scalar.
 */
namespace ScanCanvas.Structures
{
    /// <summary>
    /// 倍精度の大きさ
    /// </summary>
    public struct DoubleSize
    {
        public double W { get; set; }
        public double H { get; set; }

        public DoubleSize(double w, double h)
            : this()
        {
            W = w;
            H = h;
        }

        /// <summary>
        /// 幅・高さの差が tolerance 以内か
        /// </summary>
        public bool Equals(DoubleSize size, double tolerance) => System.Math.Abs(W - size.W) <= tolerance && System.Math.Abs(H - size.H) <= tolerance;

        /// <summary>
        /// Divides both sides; dividing by 0 gives infinities or NaN rather than an exception.
        /// </summary>
        public static DoubleSize operator /(DoubleSize size, double d) => new DoubleSize(size.W / d, size.H / d);
    }
}
