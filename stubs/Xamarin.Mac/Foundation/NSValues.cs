// Plain stand-in for Xamarin.Mac's Foundation value classes (macOS only): strings, numbers, data, errors, ranges.
using System;
using System.IO;
using System.Text;

namespace Foundation
{
    public class NSString : NSObject, IComparable<NSString>
    {
        private readonly string value;

        public NSString(string str)
        {
            // a null string becomes an empty one here, where Xamarin.Mac's NSString constructor
            // throws ArgumentNullException.
            value = str ?? string.Empty;
        }

        public nint Length => value.Length;

        public static implicit operator string(NSString str)
        {
            return str?.ToString();
        }

        public static explicit operator NSString(string str)
        {
            return str == null ? null : new NSString(str);
        }

        public override string ToString()
        {
            return value;
        }

        public override bool Equals(object obj)
        {
            return obj is NSString other ? other.value == value : obj is string s && s == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public int CompareTo(NSString other)
        {
            return string.CompareOrdinal(value, other?.value);
        }
    }

    public class NSMutableString : NSString
    {
        /// <summary>
        /// appended text goes only to this builder, so Length, Equals and GetHashCode still see the
        /// empty base string, unlike Xamarin.Mac, where they follow the appended contents.
        /// </summary>
        private readonly StringBuilder builder = new StringBuilder();

        public NSMutableString() : base(string.Empty)
        {
        }

        public void Append(NSString str)
        {
            builder.Append(str?.ToString());
        }

        public override string ToString()
        {
            return builder.ToString();
        }
    }

    public class NSNumber : NSObject
    {
        /// <summary>
        /// values are kept as doubles, so 9007199254740993L reads back as 9007199254740992;
        /// Foundation's NSNumber keeps such integers exact.
        /// </summary>
        private readonly double value;

        public NSNumber(double value)
        {
            this.value = value;
        }

        public NSNumber(int value) : this((double)value)
        {
        }

        public NSNumber(long value) : this((double)value)
        {
        }

        public NSNumber(ulong value) : this((double)value)
        {
        }

        public NSNumber(bool value) : this(value ? 1 : 0)
        {
        }

        public int Int32Value => (int)value;

        public long Int64Value => (long)value;

        public ulong UnsignedLongValue => (ulong)value;

        public nint NIntValue => (nint)value;

        public double DoubleValue => value;

        public float FloatValue => (float)value;

        public bool BoolValue => value != 0;

        public static implicit operator NSNumber(int value) => new NSNumber(value);

        public static implicit operator NSNumber(long value) => new NSNumber(value);

        public static implicit operator NSNumber(ulong value) => new NSNumber(value);

        public static implicit operator NSNumber(double value) => new NSNumber(value);

        public static implicit operator NSNumber(bool value) => new NSNumber(value);

        public static explicit operator int(NSNumber number) => number.Int32Value;

        public static explicit operator long(NSNumber number) => number.Int64Value;

        public static explicit operator ulong(NSNumber number) => number.UnsignedLongValue;

        public static explicit operator double(NSNumber number) => number.value;

        public static explicit operator bool(NSNumber number) => number.BoolValue;

        public override bool Equals(object obj)
        {
            return obj is NSNumber other && other.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        public override string ToString()
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class NSData : NSObject
    {
        private readonly byte[] bytes;

        public NSData() : this(new byte[0])
        {
        }

        protected NSData(byte[] bytes)
        {
            this.bytes = bytes ?? new byte[0];
        }

        public NSData(string base64String, NSDataBase64DecodingOptions options)
        {
            // the options are ignored: characters that Foundation skips under
            // IgnoreUnknownCharacters make Convert.FromBase64String throw FormatException here.
            bytes = Convert.FromBase64String(base64String ?? string.Empty);
        }

        public string GetBase64EncodedString(NSDataBase64EncodingOptions options)
        {
            return Convert.ToBase64String(bytes);
        }

        public nuint Length => (nuint)bytes.Length;

        public static NSData FromArray(byte[] buffer)
        {
            return new NSData((byte[])buffer.Clone());
        }

        public static NSData FromFile(string path)
        {
            return File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;
        }

        public static NSData FromStream(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new NSData(memory.ToArray());
            }
        }

        public static NSData FromString(string s)
        {
            return new NSData(Encoding.UTF8.GetBytes(s ?? string.Empty));
        }

        public static NSData FromUrl(NSUrl url)
        {
            if (url.IsFileUrl)
            {
                return FromFile(url.Path);
            }
            using (var client = new System.Net.Http.HttpClient())
            {
                return new NSData(client.GetByteArrayAsync(url.AbsoluteString).Result);
            }
        }

        public byte[] ToArray()
        {
            return (byte[])bytes.Clone();
        }

        public Stream AsStream()
        {
            return new MemoryStream(bytes, false);
        }

        public bool Save(string file, bool atomically)
        {
            // atomically is ignored and write errors throw, where Foundation writes atomically on
            // request and returns false on failure.
            File.WriteAllBytes(file, bytes);
            return true;
        }

        public override string ToString()
        {
            return Encoding.UTF8.GetString(bytes);
        }
    }

    public enum NSDataBase64DecodingOptions : ulong
    {
        None = 0,
        IgnoreUnknownCharacters = 1,
    }

    public enum NSDataBase64EncodingOptions : ulong
    {
        None = 0,
    }

    public class NSError : NSObject
    {
        public NSError(NSString domain, nint code)
        {
            Domain = domain;
            Code = code;
        }

        public string Domain { get; }

        public nint Code { get; }

        /// <summary>
        /// Foundation gives a localized message; this stub only joins domain and code, as in
        /// "NSURLErrorDomain -1009".
        /// </summary>
        public string LocalizedDescription => Domain + " " + Code;
    }

    public enum NSUrlError
    {
        Unknown = -1,
        Cancelled = -999,
        TimedOut = -1001,
        NotConnectedToInternet = -1009,
    }

    public struct NSRange
    {
        public nint Location;
        public nint Length;

        public NSRange(nint start, nint len)
        {
            Location = start;
            Length = len;
        }
    }

    public struct NSOperatingSystemVersion
    {
        public nint Major;
        public nint Minor;
        public nint PatchVersion;

        public NSOperatingSystemVersion(nint major, nint minor, nint patchVersion)
        {
            Major = major;
            Minor = minor;
            PatchVersion = patchVersion;
        }
    }

    public class NSDate : NSObject
    {
        /// <summary>
        /// holds no time at all, unlike Foundation's NSDate, which records the moment it was made.
        /// </summary>
        public static NSDate Now => new NSDate();
    }

    public class NSLocale : NSObject
    {
        public static NSLocale CurrentLocale => new NSLocale();

        public string Identifier => System.Globalization.CultureInfo.CurrentCulture.Name.Replace('-', '_');

        public bool UsesMetricSystem => new System.Globalization.RegionInfo(System.Globalization.CultureInfo.CurrentCulture.Name == string.Empty ? "US" : System.Globalization.CultureInfo.CurrentCulture.Name).IsMetric;

        public string LanguageCode => System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        public string CountryCode => Identifier.Contains("_") ? Identifier.Substring(Identifier.IndexOf('_') + 1) : string.Empty;
    }
}
