// Plain stand-in for Xamarin.Mac's System.nfloat (macOS only): a 64-bit floating point value, as on 64-bit macOS.
using System.Globalization;

namespace System
{
    [Serializable]
    public struct nfloat : IComparable, IComparable<nfloat>, IEquatable<nfloat>, IFormattable
    {
        private readonly double v;

        public nfloat(double v)
        {
            this.v = v;
        }

        public nfloat(float v)
        {
            this.v = v;
        }

        public static readonly nfloat MaxValue = new nfloat(double.MaxValue);
        public static readonly nfloat MinValue = new nfloat(double.MinValue);
        public static readonly nfloat Epsilon = new nfloat(double.Epsilon);
        public static readonly nfloat NaN = new nfloat(double.NaN);

        public static implicit operator nfloat(float v) => new nfloat(v);
        public static implicit operator nfloat(int v) => new nfloat(v);
        public static implicit operator nfloat(long v) => new nfloat(v);
        public static implicit operator nfloat(nint v) => new nfloat((double)v);
        public static explicit operator nfloat(double v) => new nfloat(v);
        public static explicit operator nfloat(decimal v) => new nfloat((double)v);
        public static implicit operator double(nfloat v) => v.v;
        public static explicit operator float(nfloat v) => (float)v.v;
        public static explicit operator int(nfloat v) => (int)v.v;
        public static explicit operator long(nfloat v) => (long)v.v;
        public static explicit operator nint(nfloat v) => (nint)v.v;
        public static explicit operator nuint(nfloat v) => (nuint)v.v;
        public static explicit operator decimal(nfloat v) => (decimal)v.v;

        public static nfloat operator +(nfloat v) => v;
        public static nfloat operator -(nfloat v) => new nfloat(-v.v);
        public static nfloat operator ++(nfloat v) => new nfloat(v.v + 1);
        public static nfloat operator --(nfloat v) => new nfloat(v.v - 1);
        public static nfloat operator +(nfloat l, nfloat r) => new nfloat(l.v + r.v);
        public static nfloat operator -(nfloat l, nfloat r) => new nfloat(l.v - r.v);
        public static nfloat operator *(nfloat l, nfloat r) => new nfloat(l.v * r.v);
        public static nfloat operator /(nfloat l, nfloat r) => new nfloat(l.v / r.v);
        public static nfloat operator %(nfloat l, nfloat r) => new nfloat(l.v % r.v);
        public static bool operator ==(nfloat l, nfloat r) => l.v == r.v;
        public static bool operator !=(nfloat l, nfloat r) => l.v != r.v;
        public static bool operator <(nfloat l, nfloat r) => l.v < r.v;
        public static bool operator >(nfloat l, nfloat r) => l.v > r.v;
        public static bool operator <=(nfloat l, nfloat r) => l.v <= r.v;
        public static bool operator >=(nfloat l, nfloat r) => l.v >= r.v;

        public static bool IsNaN(nfloat f) => double.IsNaN(f.v);

        public static bool IsInfinity(nfloat f) => double.IsInfinity(f.v);

        public static nfloat Parse(string s) => new nfloat(double.Parse(s, CultureInfo.CurrentCulture));

        public static bool TryParse(string s, out nfloat result)
        {
            double d;
            var ok = double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out d);
            result = new nfloat(d);
            return ok;
        }

        /// <summary>
        /// a non-nfloat argument gives 1 here, where Xamarin.Mac's nfloat throws ArgumentException
        /// (null gives 1 in both).
        /// </summary>
        public int CompareTo(object obj) => obj is nfloat other ? CompareTo(other) : 1;

        public int CompareTo(nfloat other) => v.CompareTo(other.v);

        public bool Equals(nfloat other) => v.Equals(other.v);

        public override bool Equals(object obj) => obj is nfloat other && Equals(other);

        public override int GetHashCode() => v.GetHashCode();

        public override string ToString() => v.ToString(CultureInfo.CurrentCulture);

        public string ToString(string format) => v.ToString(format, CultureInfo.CurrentCulture);

        public string ToString(string format, IFormatProvider provider) => v.ToString(format, provider);
    }
}
