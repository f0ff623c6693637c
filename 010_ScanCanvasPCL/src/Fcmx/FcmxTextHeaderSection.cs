/*
 * Converts text layout data between TextPath objects and text header sections. The OS code picks
 * the font fields: Mac data uses the Mac font name, trait mask, weight and face name, and leaves
 * the Windows font empty. Other data uses the Windows font name, style and weight, and blanks the
 * Mac fields. Fitting settings are copied both ways and written as 0 when absent. The integer
 * style and weight codes pass through private helpers, and out-of-range codes read back as Normal.
 */
using System;
using Fcmxcore;
using static ScanCanvas.Global;
using ScanCanvas.Text;

namespace ScanCanvas.Fcmx
{
	public class FcmxTextHeaderSection
	{
		private static string GetMacFontName(TextPath textPath)
		{
			// The Mac name is written only for text from a Mac. Other text gets an empty string.
			if (textPath.OsType == OsType.Mac)
			{
				return textPath.FontName;
			}
			return "";
		}

		/// <summary>
		/// TextPath生成
		/// </summary>
		public static TextPath ToTextPath(string text, string fontName,
			int fontStyle, int fontWeight, double width, double height,
			double fontSize, double letterSpacing, int letterSpacingUnit,
			int osType, string macFontName, ulong macFontTraitMask, int macFontWeight,
			double scaleX, double scaleY, string faceName,
			double fittingOrigin, int fittingHorizontalAlign, int fittingVerticalAlign, int fittingDirectin)
		{
			TextPath textPath;
			if (osType == (int)OsType.Mac)
			{
				textPath = new TextPath(text, "", null, null, fontSize,
										letterSpacing, FcmxUtil.ToUnit(letterSpacingUnit),
										macFontName, macFontTraitMask, macFontWeight, scaleX, scaleY, faceName);
			}
			else
			{
				textPath = new TextPath(text, fontName, ToFontStyle(fontStyle), ToFontWeight(fontWeight), fontSize, letterSpacing,
										FcmxUtil.ToUnit(letterSpacingUnit), "", 0, -1, scaleX, scaleY, "");
			}
			// The integer codes are cast straight to the enums, so their numbering must match the
			// enum values.
			textPath.FittingInfo = new FittingInfo(null)
			{
				RelativeOrigin = fittingOrigin,
				XPosition = (AlignPosition)fittingHorizontalAlign,
				YPosition = (GeometryPosition)fittingVerticalAlign,
				Direction = (FittingDirection)fittingDirectin,
			};
			return textPath;
		}

		/// <summary>
		/// テキストセクションの生成
		/// </summary>
		public static TextHeaderSection ToXml(TextPath textPath)
		{
			// Flip flags follow the sign of the scale: ScaleX -1.5 gives IsFlipHorizontal true.
			// When FittingInfo is null, all four fitting fields become 0.
			var textHeader = new TextHeaderSection()
			{
				Text = textPath.Text,
				WinFontName = textPath.FontName,
				WinFontStyle = GetFontStyle(textPath.FontStyle.WinFontStyle),
				WinFontWeight = GetFontWeight(textPath.FontWeight.WinFontWeight),
				Width = textPath.Width,
				Height = textPath.Height,
				WinFontSize = textPath.FontSize,
				LetterSpacing = textPath.LetterSpacing,
				LetterSpacingUnit = FcmxUtil.ToInt(textPath.LetterSpacingUnit),
				Os = (int)textPath.OsType,
				MacFontName = GetMacFontName(textPath),
				MacFontTraitMask = textPath.FontStyle.MacFontStyle,
				MacFontWeight = textPath.FontWeight.MacFontWeight,
				IsFlipHorizontal = textPath.ScaleX < 0,
				IsFlipVertical = textPath.ScaleY < 0,
				MacFontFaceName = textPath.FontFaceName,
				ScaleX = textPath.ScaleX,
				ScaleY = textPath.ScaleY,
				FittingOrigin = textPath.FittingInfo?.RelativeOrigin ?? 0,
				FittingHorizontalAlign = (int?)textPath.FittingInfo?.XPosition ?? 0,
				FittingVerticalAlign = (int?)textPath.FittingInfo?.YPosition ?? 0,
				FittingDirection = (int?)textPath.FittingInfo?.Direction ?? 0
			};
			return textHeader;
		}

		/// <summary>
		/// XMLから読み込み
		/// </summary>
		public static TextPath FromXml(TextHeaderSection textHeader)
		{
			// A null header yields a null TextPath rather than a default one.
			if (textHeader == null)
			{
				return null;
			}
			// Both the Windows and the Mac font names pass through OsFontCompatibilityConverter
			// before the TextPath is built.
			return ToTextPath(
				textHeader.Text,
				OsFontCompatibilityConverter.Convert(textHeader.WinFontName),
				textHeader.WinFontStyle,
				textHeader.WinFontWeight,
				textHeader.Width,
				textHeader.Height,
				textHeader.WinFontSize,
				textHeader.LetterSpacing,
				textHeader.LetterSpacingUnit,

				textHeader.Os, OsFontCompatibilityConverter.Convert(textHeader.MacFontName),
				textHeader.MacFontTraitMask, textHeader.MacFontWeight,
				textHeader.ScaleX, textHeader.ScaleY, textHeader.MacFontFaceName,
				textHeader.FittingOrigin, textHeader.FittingHorizontalAlign, textHeader.FittingVerticalAlign, textHeader.FittingDirection);
		}

		/// <summary>
		/// WinFontWeight形式から整数形式へ変換する
		/// </summary>
		private static int GetFontWeight(WinFontWeight? fontWeight)
		{
			// A null weight is written as 0.
			if (fontWeight == null)
			{
				return 0;
			}
			return WinFontWeights.GetFontWeight(fontWeight.Value);
		}

		/// <summary>
		/// 整数形式からWinFontWeight形式へ変換する
		/// </summary>
		private static WinFontWeight ToFontWeight(int fontWeight)
		{
			// Only codes 0 to 15 are mapped. Others, such as -1 or 20, read as Normal.
			if (fontWeight >= 0 && fontWeight < 16)
			{
				return WinFontWeights.ToFontWeight(fontWeight);
			}
			return WinFontWeights.Normal;
		}

		/// <summary>
		/// WinFontStyle形式から整数形式へ変換する
		/// </summary>
		private static int GetFontStyle(WinFontStyles? fontStyle)
		{
			// A null style is written as 0, the same code as Normal, so the two are
			// indistinguishable on reading.
			if (fontStyle == null)
			{
				return 0;
			}
			switch (fontStyle)
			{
				case WinFontStyles.Normal:
					return 0;
				case WinFontStyles.Italic:
					return 1;
				case WinFontStyles.Oblique:
					return 2;
				default:
					// Any other style value throws and aborts ToXml.
					throw new ArgumentException("FontStyle not found");
			}
		}

		/// <summary>
		/// 整数形式からWinFontStyle形式へ変換する
		/// </summary>
		private static WinFontStyles ToFontStyle(int fontStyle)
		{
			// This is the inverse of GetFontStyle. Unknown codes fall back to Normal.
			switch (fontStyle)
			{
				case 0:
					return WinFontStyles.Normal;
				case 1:
					return WinFontStyles.Italic;
				case 2:
					return WinFontStyles.Oblique;
				default:
					return WinFontStyles.Normal;
			}
		}
	}
}
