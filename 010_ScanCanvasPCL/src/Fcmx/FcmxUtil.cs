/*
 * Shared conversion helpers for the Fcmx readers and writers. They parse strings leniently, floor
 * doubles to ints, map units and line types to integer codes and back, and build fixed-length
 * UTF-8 byte buffers. The parsers return 0 instead of throwing. The reverse mappings fall back to
 * sc or Line for unknown codes, while ToInt(Unit) throws.
 */
using System;
using System.Globalization;
using System.Text;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// 変換関数
	/// </summary>
	public static class FcmxUtil
	{
		/// <summary>
		/// stringからintへ
		/// </summary>
		public static int ToInt(string value)
		{
			// Null, empty and unparsable input all give 0, the same as "0". For example, "12.5"
			// and "3000000000" both give 0.
			if (string.IsNullOrEmpty(value))
			{
				return 0;
			}
			int result;
			if (Int32.TryParse(value, out result))
			{
				return result;
			}
			return 0;
		}

		/// <summary>
		/// stringからdoubleへ
		/// </summary>
		public static double ToDouble(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return 0;
			}
			double result;
			// The invariant culture makes "1,234.5" parse as 1234.5 whatever the machine's locale.
			if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return 0;
		}

		/// <summary>
		/// doubleからintへ
		/// </summary>
		public static int ToInt(this double value)
		{
			// This floors rather than truncates: 2.7 gives 2 and -2.3 gives -3.
			return (int)Math.Floor(value);
		}

		/// <summary>
		/// Unitからintへ
		/// </summary>
		public static int ToInt(UnitConverter.Unit unit)
		{
			// The codes 0 to 3 are the inverse of ToUnit. An unlisted unit throws.
			switch (unit)
			{
				case UnitConverter.Unit.mm:
					return 0;
				case UnitConverter.Unit.inch:
					return 1;
				case UnitConverter.Unit.pixel:
					return 2;
				case UnitConverter.Unit.sc:
					return 3;
				default:
					throw new ArgumentException("unit not found");
			}
		}

		/// <summary>
		/// intからUnitへ
		/// </summary>
		public static UnitConverter.Unit ToUnit(int unit)
		{
			switch (unit)
			{
				case 0:
					return UnitConverter.Unit.mm;
				case 1:
					return UnitConverter.Unit.inch;
				case 2:
					return UnitConverter.Unit.pixel;
				case 3:
					return UnitConverter.Unit.sc;
				default:
					// Unknown codes, such as 9, read as sc rather than failing.
					return UnitConverter.Unit.sc;
			}
		}

		/// <summary>
		/// LineTypeをintへ変換
		/// </summary>
		public static int ToInt(LineProperty.LineType lineType)
		{
			switch (lineType)
			{
				case LineProperty.LineType.Line:
					return 0;
				case LineProperty.LineType.DashedLine1_1:
					return 1;
				case LineProperty.LineType.DashedLine1_3:
					return 2;
				case LineProperty.LineType.DashedLine3_1:
					return 3;
				case LineProperty.LineType.DashedLine3_3:
					return 4;
				case LineProperty.LineType.DashedLine3_6:
					return 5;
				case LineProperty.LineType.DashedLine3_9:
					return 6;
				case LineProperty.LineType.DashedLine9_3:
					return 7;
			}
			// Unlisted line types are written as 0, the code for a solid line.
			return 0;
		}

		/// <summary>
		/// intをLineTypeへ変換
		/// </summary>
		public static LineProperty.LineType ToLineType(int lineType)
		{
			switch (lineType)
			{
				case 0:
					return LineProperty.LineType.Line;
				case 1:
					return LineProperty.LineType.DashedLine1_1;
				case 2:
					return LineProperty.LineType.DashedLine1_3;
				case 3:
					return LineProperty.LineType.DashedLine3_1;
				case 4:
					return LineProperty.LineType.DashedLine3_3;
				case 5:
					return LineProperty.LineType.DashedLine3_6;
				case 6:
					return LineProperty.LineType.DashedLine3_9;
				case 7:
					return LineProperty.LineType.DashedLine9_3;
				default:
					// Unknown codes read as a solid line.
					return LineProperty.LineType.Line;
			}
		}

        /// <summary>
        /// ヘッダーのLineTypeをLineProperty.LineTypeへ変換
        /// </summary>
        internal static LineProperty.LineType? ToLineType(Fcmxcore.OriginalPieceHeaderSection.LineType lineType)
        {
            switch (lineType)
            {
                case Fcmxcore.OriginalPieceHeaderSection.LineType.Line:
                    return LineProperty.LineType.Line;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine1_1:
                    return LineProperty.LineType.DashedLine1_1;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine1_3:
                    return LineProperty.LineType.DashedLine1_3;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine3_1:
                    return LineProperty.LineType.DashedLine3_1;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine3_3:
                    return LineProperty.LineType.DashedLine3_3;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine3_6:
                    return LineProperty.LineType.DashedLine3_6;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine3_9:
                    return LineProperty.LineType.DashedLine3_9;
                case Fcmxcore.OriginalPieceHeaderSection.LineType.DashedLine9_3:
                    return LineProperty.LineType.DashedLine9_3;
            }
            // Every path returns a value, and unlisted header values give Line.
            return LineProperty.LineType.Line;
        }

        /// <summary>
        /// stringをbyte配列に変換
        /// </summary>
        public static byte[] GetBytes(string str, int byteLength)
		{
			// A null str makes Encoding.UTF8.GetBytes throw.
			byte[] utf8Bytes = Encoding.UTF8.GetBytes(str);
			byte[] bytes = new byte[byteLength];
			// The output is cut to byteLength, and leftover bytes stay zero as padding. For
			// example, a 3-byte string with length 5 gives 3 bytes and then 2 zeros, and a cut can
			// split a multi-byte character.
			for (int i = 0; i < Math.Min(utf8Bytes.Length, bytes.Length); i++)
			{
				bytes[i] = utf8Bytes[i];
			}
			return bytes;
		}
	}
}
