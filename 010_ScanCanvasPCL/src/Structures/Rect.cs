/*
 * Stores a rectangle as its four edges, so Width and Height are derived and any edge can be set on
 * its own. Most operations return new Rect objects instead of changing this one. Empty uses
 * infinite edges, so Union with it returns the other rectangle and Intersect can report no
 * overlap. Equality and hashing compare all four edges exactly.
 */
using System;
using ScanCanvas.Figure;

namespace ScanCanvas.Structures
{
    /// <summary>
    /// 矩形(左上と大きさ)。辺(Left/Top/Right/Bottom)を個別に動かせる。
    /// </summary>
    public class Rect
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public Rect()
        {
        }

        /// <summary>
        /// Width and height are turned into Right and Bottom. A negative width leaves Right to the
        /// left of Left, giving a negative Width.
        /// </summary>
        public Rect(double left, double top, double width, double height)
        {
            Set(left, top, width, height);
        }

        /// <summary>
        /// Orders the coordinates, so the two points can be any opposite corners: (5, 1) and (2, 4)
        /// give Left 2, Top 1, width 3 and height 3.
        /// </summary>
        public Rect(DoublePoint p1, DoublePoint p2)
            : this(Math.Min(p1.X, p2.X), Math.Min(p1.Y, p2.Y), Math.Abs(p2.X - p1.X), Math.Abs(p2.Y - p1.Y))
        {
        }

        public Rect(DoublePoint pos, DoubleSize size)
            : this(pos.X, pos.Y, size.W, size.H)
        {
        }

        public double X => Left;
        public double Y => Top;
        /// <summary>
        /// Derived on each read; for Empty it is negative infinity.
        /// </summary>
        public double Width => Right - Left;
        public double Height => Bottom - Top;
        public double CenterY => (Top + Bottom) / 2;
        public DoubleSize Size => new DoubleSize(Width, Height);

        public DoublePoint TopLeft => new DoublePoint(Left, Top);
        public DoublePoint TopRight => new DoublePoint(Right, Top);
        public DoublePoint BottomLeft => new DoublePoint(Left, Bottom);
        public DoublePoint BottomRight => new DoublePoint(Right, Bottom);
        public DoublePoint TopCenter => new DoublePoint((Left + Right) / 2, Top);
        public DoublePoint BottomCenter => new DoublePoint((Left + Right) / 2, Bottom);
        public DoublePoint CenterLeft => new DoublePoint(Left, (Top + Bottom) / 2);
        public DoublePoint CenterRight => new DoublePoint(Right, (Top + Bottom) / 2);
        public DoublePoint CenterPoint => new DoublePoint((Left + Right) / 2, (Top + Bottom) / 2);

        /// <summary>
        /// どの矩形と Union しても相手がそのまま残る空の矩形
        /// </summary>
        public static Rect Empty() => new Rect { Left = double.PositiveInfinity, Top = double.PositiveInfinity, Right = double.NegativeInfinity, Bottom = double.NegativeInfinity };

        public void Set(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Right = left + width;
            Bottom = top + height;
        }

        public static Rect Union(Rect a, Rect b)
        {
            // Takes the outer edges. When one side is Empty, its infinities lose every Min and
            // Max, so the other rectangle comes back unchanged.
            var l = Math.Min(a.Left, b.Left);
            var t = Math.Min(a.Top, b.Top);
            return new Rect { Left = l, Top = t, Right = Math.Max(a.Right, b.Right), Bottom = Math.Max(a.Bottom, b.Bottom) };
        }

        /// <summary>
        /// 重なる部分。重ならない時は Empty
        /// </summary>
        public static Rect Intersect(Rect a, Rect b)
        {
            // Tolerance 0 still counts rectangles that only touch, which gives a zero-width or
            // zero-height result rather than Empty.
            if (!a.IntersectsWith(b, 0))
            {
                return Empty();
            }
            return new Rect { Left = Math.Max(a.Left, b.Left), Top = Math.Max(a.Top, b.Top), Right = Math.Min(a.Right, b.Right), Bottom = Math.Min(a.Bottom, b.Bottom) };
        }

        public static Rect Inflate(Rect rect, double d) => rect.Inflate(d);

        /// <summary>
        /// 四辺を d だけ外側に広げた矩形
        /// </summary>
        public Rect Inflate(double d) => new Rect { Left = Left - d, Top = Top - d, Right = Right + d, Bottom = Bottom + d };

        /// <summary>
        /// Scales all edges about the origin, not the center: Rect(10, 10, 20, 20) scaled by 2
        /// becomes Left 20, Top 20, Right 60, Bottom 60.
        /// </summary>
        public Rect Scale(double s) => new Rect { Left = Left * s, Top = Top * s, Right = Right * s, Bottom = Bottom * s };

        public Rect Move(double dx, double dy) => new Rect { Left = Left + dx, Top = Top + dy, Right = Right + dx, Bottom = Bottom + dy };

        public Rect Move(DoublePoint d) => Move(d.X, d.Y);

        /// <summary>
        /// tolerance だけ離れていても交差とみなす
        /// </summary>
        public bool IntersectsWith(Rect rect, double tolerance) =>
            rect.Left <= Right + tolerance && rect.Right >= Left - tolerance &&
            rect.Top <= Bottom + tolerance && rect.Bottom >= Top - tolerance;

        /// <summary>
        /// rect が tolerance の誤差で内側にあるか
        /// </summary>
        public bool Contains(Rect rect, double tolerance) =>
            rect.Left >= Left - tolerance && rect.Right <= Right + tolerance &&
            rect.Top >= Top - tolerance && rect.Bottom <= Bottom + tolerance;

        /// <summary>
        /// Points on the edges count as inside.
        /// </summary>
        public bool PtInRect(DoublePoint p) => Left <= p.X && p.X <= Right && Top <= p.Y && p.Y <= Bottom;

        public DoublePoint GetPoint(PointPosition pos)
        {
            switch (pos)
            {
                case PointPosition.TopLeft: return TopLeft;
                case PointPosition.CenterLeft: return CenterLeft;
                case PointPosition.BottomLeft: return BottomLeft;
                case PointPosition.TopCenter: return TopCenter;
                case PointPosition.BottomCenter: return BottomCenter;
                case PointPosition.TopRight: return TopRight;
                case PointPosition.CenterRight: return CenterRight;
                // Any value not listed, including BottomRight, returns BottomRight.
                default: return BottomRight;
            }
        }

        public override bool Equals(object obj)
        {
            var r = obj as Rect;
            // Compares all four edges exactly; a null or non-Rect argument is unequal.
            return r != null && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
        }

        /// <summary>
        /// XOR of the four edge hashes, so equal rectangles hash alike.
        /// </summary>
        public override int GetHashCode() => Left.GetHashCode() ^ Top.GetHashCode() ^ Right.GetHashCode() ^ Bottom.GetHashCode();
    }
}
