/*
 * Clamps points and move offsets so coordinates stay inside a rectangle, with edge-center handles
 * keeping one coordinate fixed.
 */
using System;
using ScanCanvas.Figure;

namespace ScanCanvas.Structures
{
    /// <summary>
    /// 座標の動かせる範囲
    /// </summary>
    public class DoubleRange
    {
        /// <summary>
        /// Left and top are MinValue / 2, and width and height are MaxValue, so right and bottom
        /// come to about MaxValue / 2. The range spans half the double range each way without
        /// overflowing to infinity.
        /// </summary>
        public static DoubleRange Max => new DoubleRange(new Rect(double.MinValue / 2, double.MinValue / 2, double.MaxValue, double.MaxValue));

        private readonly Rect range;

        public DoubleRange(Rect range)
        {
            // The Rect is held by reference, so changing it later changes this range.
            this.range = range;
        }

        public DoubleRange(double left, double top, double right, double bottom)
            : this(new Rect { Left = left, Top = top, Right = right, Bottom = bottom })
        {
        }

        public DoublePoint GetPointWithinRange(DoublePoint p) => GetPointWithinRange(p.X, p.Y);

        /// <summary>
        /// Each axis is clamped separately: with a range of (0, 0)-(100, 50), the point (120, -5)
        /// becomes (100, 0).
        /// </summary>
        public DoublePoint GetPointWithinRange(double x, double y) =>
            new DoublePoint(Math.Min(Math.Max(x, range.Left), range.Right), Math.Min(Math.Max(y, range.Top), range.Bottom));

        /// <summary>
        /// rect の pos の点を (x, y) に動かす時、範囲内に収まる位置
        /// </summary>
        public DoublePoint GetPointWithinRange(double x, double y, Rect rect, PointPosition pos)
        {
            var p = GetPointWithinRange(x, y);
            var org = rect.GetPoint(pos);
            // Top and bottom center handles keep the original X, and left and right center handles
            // keep the original Y, so those handles move along one axis only. Corners use the
            // clamped point.
            switch (pos)
            {
                case PointPosition.TopCenter:
                case PointPosition.BottomCenter:
                    return new DoublePoint(org.X, p.Y);
                case PointPosition.CenterLeft:
                case PointPosition.CenterRight:
                    return new DoublePoint(p.X, org.Y);
                default:
                    return p;
            }
        }

        /// <summary>
        /// rect を (dx, dy) 動かす時、範囲内に収まる移動量
        /// </summary>
        public DoubleSize GetSizeWithinRange(Rect rect, double dx, double dy)
        {
            // With a range of left 0, right 100 and a rect of left 10, right 30, dx = -20 is cut
            // to -10 and dx = 80 is cut to 70.
            dx = Math.Min(Math.Max(dx, range.Left - rect.Left), range.Right - rect.Right);
            dy = Math.Min(Math.Max(dy, range.Top - rect.Top), range.Bottom - rect.Bottom);
            return new DoubleSize(dx, dy);
        }
    }
}
