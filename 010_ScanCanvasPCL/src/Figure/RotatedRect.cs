/*
 * Represents a rectangle that may be rotated, stored as its four corners plus the four edge
 * midpoints and the centre. It is built either from explicit corners or by rotating an
 * axis-aligned Rect about its centre. Left, Right, Top, Bottom, Width, Height and Rect describe
 * the axis-aligned box enclosing the corners and are recomputed on every read. GetPoint maps a
 * PointPosition to one of eight handle points, and Contains runs an even-odd point-in-polygon test
 * over the corner loop.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 四隅の座標を返すブロック要素です。
    /// </summary>
    public class RotatedRect
    {
        /// <summary>
        /// 四隅の座標を指定して <see cref="RotatedRect"> の新しいインスタンスを初期化します。
        /// </summary>
        public RotatedRect(DoublePoint topLeft, DoublePoint topRight, DoublePoint bottomLeft, DoublePoint bottomRight)
        {
            TopLeft = topLeft;
            TopCenter = new DoublePoint((topRight.X + topLeft.X) / 2d, (topRight.Y + topLeft.Y) / 2d);
            TopRight = topRight;
            CenterLeft = new DoublePoint((bottomLeft.X + topLeft.X) / 2d, (bottomLeft.Y + topLeft.Y) / 2d);
            // Center is the midpoint of the TopLeft–BottomRight diagonal, which equals the centre
            // when the corners form a parallelogram.
            Center = new DoublePoint((topLeft.X + bottomRight.X) / 2d, (topLeft.Y + bottomRight.Y) / 2d);
            CenterRight = new DoublePoint((bottomRight.X + topRight.X) / 2d, (bottomRight.Y + topRight.Y) / 2d);
            BottomLeft = bottomLeft;
            BottomCenter = new DoublePoint((bottomRight.X + bottomLeft.X) / 2d, (bottomRight.Y + bottomLeft.Y) / 2d);
            BottomRight = bottomRight;
        }
        /// <summary>
        /// 四角形の中心と回転角度を指定して <see cref="RotatedRect"> の新しいインスタンスを初期化します。
        /// </summary>
        public RotatedRect(Rect rect, double angle)
        {
            // The corners are rotated about the rect's own centre, so Center stays fixed. The edge
            // midpoints are then taken from the rotated corners, not from the original rect. With
            // angle 0, the corners equal the rect's corners.
            Center = rect.CenterPoint;
            TopLeft = rect.TopLeft.RotateAround(angle, Center);
            TopRight = rect.TopRight.RotateAround(angle, Center);
            BottomLeft = rect.BottomLeft.RotateAround(angle, Center);
            BottomRight = rect.BottomRight.RotateAround(angle, Center);

            TopCenter = DoublePoint.MidPoint(TopLeft, TopRight);
            CenterLeft = DoublePoint.MidPoint(TopLeft, BottomLeft);
            CenterRight = DoublePoint.MidPoint(TopRight, BottomRight);
            BottomCenter = DoublePoint.MidPoint(BottomLeft, BottomRight);
        }
        public DoublePoint TopLeft { get; }
        public DoublePoint TopCenter { get; }

        public DoublePoint TopRight { get; }

        public DoublePoint CenterLeft { get; }
        public DoublePoint Center { get; }
        public DoublePoint CenterRight { get; }

        public DoublePoint BottomLeft { get; }
        public DoublePoint BottomCenter { get; }
        public DoublePoint BottomRight { get; }

        /// <summary>
        /// The enclosing box spans the extreme corner coordinates. For the diamond
        /// (0,1),(1,0),(2,1),(1,2): Left 0, Right 2, Top 0, Bottom 2, Width 2.
        /// </summary>
        public double Left => Min(TopLeft.X, TopRight.X, BottomLeft.X, BottomRight.X);
        public double Right => Max(TopLeft.X, TopRight.X, BottomLeft.X, BottomRight.X);
        public double Top => Min(TopLeft.Y, TopRight.Y, BottomLeft.Y, BottomRight.Y);
        public double Bottom => Max(TopLeft.Y, TopRight.Y, BottomLeft.Y, BottomRight.Y);
        /// <summary>
        /// This is the centre of the enclosing box, which is not necessarily Center.X.
        /// </summary>
        public double CenterX => (Left + Right) / 2.0;
        public double CenterY => (Top + Bottom) / 2.0;
        public double Width => Right - Left;
        public double Height => Bottom - Top;
        public Rect Rect => new Rect(Left, Top, Right - Left, Bottom - Top);
        private static double Min(params double[] values) => System.Linq.Enumerable.Min(values);
        private static double Max(params double[] values) => System.Linq.Enumerable.Max(values);
        /// <summary>
        /// Covers the four corners and the four edge midpoints. Any other PointPosition value
        /// throws ArgumentException.
        /// </summary>
        public DoublePoint GetPoint(PointPosition pos)
        {
            switch (pos)
            {
                case PointPosition.TopLeft:
                    return TopLeft;
                case PointPosition.CenterLeft:
                    return CenterLeft;
                case PointPosition.BottomLeft:
                    return BottomLeft;
                case PointPosition.TopCenter:
                    return TopCenter;
                case PointPosition.BottomCenter:
                    return BottomCenter;
                case PointPosition.TopRight:
                    return TopRight;
                case PointPosition.CenterRight:
                    return CenterRight;
                case PointPosition.BottomRight:
                    return BottomRight;
                default:
                    throw new System.ArgumentException("PointPositionに間違いがあります。");
            }
        }
        /// <summary>
        /// Only the four corners are compared, because every derived point follows from them. A
        /// null rect throws NullReferenceException.
        /// </summary>
        public bool Equals(RotatedRect rect) => (rect.TopLeft == TopLeft && rect.TopRight == TopRight && rect.BottomLeft == BottomLeft && rect.BottomRight == BottomRight);
        /// <summary>
        /// The hash combines the same four corners that Equals compares, so equal rects hash
        /// equally.
        /// </summary>
        public override int GetHashCode() => TopLeft.GetHashCode() ^ TopRight.GetHashCode()
                                        ^ BottomLeft.GetHashCode() ^ BottomRight.GetHashCode();
        /// <summary>
        /// Checks to see if a point is inside the polygon, using the ray-tracing algorithm.
        /// </summary>
        /// <param name="x"> x coordinate of point. </param>
        /// <param name="y"> y coordinate of point. </param>
        /// <returns> true if the point is inside the polygon, false if outside. </returns>
        /// <see cref="http://www.realtimerendering.com/intersections.html#I19"/>
        public bool Contains(double x, double y)
        {
            // Counts crossings of a ray running from (x, y) toward larger x. An odd count means
            // the point is inside.
            int crossings = 0;

            // The edges run TopLeft, TopRight, BottomRight, BottomLeft and repeat TopLeft to close
            // the loop, so the path follows the perimeter rather than a diagonal.
            var paths = new[] { TopLeft, TopRight, BottomRight, BottomLeft, TopLeft };
            for (int j = 0; j < paths.Length - 1; j++)
            {
                // The half-open test counts a vertex lying on the ray only once. It also skips
                // horizontal edges, so the division below never divides by zero.
                if (((paths[j].Y <= y && paths[j + 1].Y > y) || (paths[j].Y > y && paths[j + 1].Y <= y)))
                {

                    // X 座標での指定された y 座標の位置を調べる.
                    double xintsec = (y - paths[j].Y) / (paths[j + 1].Y - paths[j].Y);
                    // For the square (0,0)-(2,2) and the point (1,1), only the right edge, which
                    // crosses at x=2, is counted. The left edge crosses at x=0, which is not
                    // greater than 1.
                    if (x < paths[j].X + xintsec * (paths[j + 1].X - paths[j].X))
                    {
                        crossings++;
                    }
                }
            }
            // In the square example crossings is 1, so the point is inside.
            return (crossings % 2 == 1);
        }
    }
}
