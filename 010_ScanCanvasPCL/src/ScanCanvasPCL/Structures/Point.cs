/*
 * A mutable pair of integers, used both for coordinates and for image pixel sizes.
 */
namespace ScanCanvas.Structures
{
    /// <summary>
    /// 整数の座標/画像のピクセルサイズ
    /// </summary>
    public struct Point
    {
        public Point(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }
}
