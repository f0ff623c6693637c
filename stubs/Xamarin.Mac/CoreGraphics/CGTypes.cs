// Plain stand-in for Xamarin.Mac's CoreGraphics value types (macOS only): points, sizes, rectangles,
// affine transforms, colours and bitmaps (the pixels of a CGImage are kept as RGBA bytes).
using System;

namespace CoreGraphics
{
    public struct CGPoint : IEquatable<CGPoint>
    {
        public static readonly CGPoint Empty;

        public nfloat X;
        public nfloat Y;

        public CGPoint(nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }

        public CGPoint(double x, double y)
        {
            X = (nfloat)x;
            Y = (nfloat)y;
        }

        public bool IsEmpty => X == 0 && Y == 0;

        public static bool operator ==(CGPoint l, CGPoint r) => l.X == r.X && l.Y == r.Y;
        public static bool operator !=(CGPoint l, CGPoint r) => !(l == r);
        public static CGPoint operator +(CGPoint l, CGSize r) => new CGPoint(l.X + r.Width, l.Y + r.Height);
        public static CGPoint operator -(CGPoint l, CGSize r) => new CGPoint(l.X - r.Width, l.Y - r.Height);

        public bool Equals(CGPoint other) => this == other;

        public override bool Equals(object obj) => obj is CGPoint other && this == other;

        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();

        public override string ToString() => "{X=" + X + ", Y=" + Y + "}";
    }

    public struct CGSize : IEquatable<CGSize>
    {
        public static readonly CGSize Empty;

        public nfloat Width;
        public nfloat Height;

        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }

        public CGSize(double width, double height)
        {
            Width = (nfloat)width;
            Height = (nfloat)height;
        }

        public bool IsEmpty => Width == 0 && Height == 0;

        public static bool operator ==(CGSize l, CGSize r) => l.Width == r.Width && l.Height == r.Height;
        public static bool operator !=(CGSize l, CGSize r) => !(l == r);
        public static CGSize operator +(CGSize l, CGSize r) => new CGSize(l.Width + r.Width, l.Height + r.Height);
        public static CGSize operator -(CGSize l, CGSize r) => new CGSize(l.Width - r.Width, l.Height - r.Height);

        public bool Equals(CGSize other) => this == other;

        public override bool Equals(object obj) => obj is CGSize other && this == other;

        public override int GetHashCode() => Width.GetHashCode() ^ Height.GetHashCode();

        public override string ToString() => "{Width=" + Width + ", Height=" + Height + "}";
    }

    public struct CGRect : IEquatable<CGRect>
    {
        public static readonly CGRect Empty;

        public CGPoint Location;
        public CGSize Size;

        public CGRect(CGPoint location, CGSize size)
        {
            Location = location;
            Size = size;
        }

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public CGRect(double x, double y, double width, double height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public nfloat X { get { return Location.X; } set { Location.X = value; } }
        public nfloat Y { get { return Location.Y; } set { Location.Y = value; } }
        public nfloat Width { get { return Size.Width; } set { Size.Width = value; } }
        public nfloat Height { get { return Size.Height; } set { Size.Height = value; } }
        public nfloat Left => X;
        public nfloat Top => Y;
        public nfloat Right => X + Width;
        public nfloat Bottom => Y + Height;
        public bool IsEmpty => Width <= 0 || Height <= 0;

        public nfloat GetMinX() => X;
        public nfloat GetMinY() => Y;
        public nfloat GetMidX() => X + Width / 2;
        public nfloat GetMidY() => Y + Height / 2;
        public nfloat GetMaxX() => X + Width;
        public nfloat GetMaxY() => Y + Height;

        public bool Contains(CGPoint point) => point.X >= X && point.X < Right && point.Y >= Y && point.Y < Bottom;

        public bool Contains(CGRect rect) => rect.X >= X && rect.Right <= Right && rect.Y >= Y && rect.Bottom <= Bottom;

        public bool IntersectsWith(CGRect rect) => rect.X < Right && X < rect.Right && rect.Y < Bottom && Y < rect.Bottom;

        public CGRect Inset(nfloat dx, nfloat dy) => new CGRect(X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);

        public void Offset(nfloat dx, nfloat dy)
        {
            X += dx;
            Y += dy;
        }

        public CGRect UnionWith(CGRect rect)
        {
            var x = (nfloat)Math.Min(X, rect.X);
            var y = (nfloat)Math.Min(Y, rect.Y);
            return new CGRect(x, y, (nfloat)Math.Max(Right, rect.Right) - x, (nfloat)Math.Max(Bottom, rect.Bottom) - y);
        }

        public static CGRect FromLTRB(nfloat left, nfloat top, nfloat right, nfloat bottom) => new CGRect(left, top, right - left, bottom - top);

        public static bool operator ==(CGRect l, CGRect r) => l.Location == r.Location && l.Size == r.Size;
        public static bool operator !=(CGRect l, CGRect r) => !(l == r);

        public bool Equals(CGRect other) => this == other;

        public override bool Equals(object obj) => obj is CGRect other && this == other;

        public override int GetHashCode() => Location.GetHashCode() ^ Size.GetHashCode();

        public override string ToString() => "{X=" + X + ",Y=" + Y + ",Width=" + Width + ",Height=" + Height + "}";
    }

    public struct CGAffineTransform
    {
        public nfloat xx, yx, xy, yy, x0, y0;

        public CGAffineTransform(nfloat xx, nfloat yx, nfloat xy, nfloat yy, nfloat x0, nfloat y0)
        {
            this.xx = xx;
            this.yx = yx;
            this.xy = xy;
            this.yy = yy;
            this.x0 = x0;
            this.y0 = y0;
        }

        public static CGAffineTransform MakeIdentity() => new CGAffineTransform(1, 0, 0, 1, 0, 0);

        public CGPoint TransformPoint(CGPoint point) => new CGPoint(xx * point.X + xy * point.Y + x0, yx * point.X + yy * point.Y + y0);
    }

    public class CGColor : Foundation.NSObject
    {
        public CGColor(nfloat red, nfloat green, nfloat blue, nfloat alpha)
        {
            Components = new[] { red, green, blue, alpha };
        }

        public nfloat[] Components { get; }

        public nfloat Alpha => Components[3];
    }

    public class CGImage : Foundation.NSObject
    {
        // width*height pixels, 4 bytes each (R, G, B, A), rows top to bottom
        internal CGImage(nint width, nint height, byte[] rgba)
        {
            Width = width;
            Height = height;
            Pixels = rgba ?? new byte[width * height * 4];
        }

        public nint Width { get; }

        public nint Height { get; }

        /// <summary>
        /// Pixels exists only in this stub: the real CGImage exposes no byte array like this and
        /// gives its pixels through a data provider. Here a null array passed to the internal
        /// constructor becomes a zero-filled buffer of width × height × 4 bytes.
        /// </summary>
        public byte[] Pixels { get; }
    }
}
