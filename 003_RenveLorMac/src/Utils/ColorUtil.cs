/*
 * Converts colors for AppKit: HTML-style color strings and nullable long values become NSColor,
 * and NSColor becomes long. String input is parsed, turned into an ARGB integer and passed through
 * the long path.
 */
using System;
using AppKit;
using static CYROVIA.LogOutput;
using RenveLor.Core.Utils;
using RenveLor.Resources.Controls;
using ScanCanvas;
using ScanCanvas.Misc;

namespace RenveLor.Mac.Utils
{
	static class ColorUtil
	{
		public static NSColor ConvertNSColorFromString(this string colorString)
		{
			try
			{
				Color color = ColorTranslator.FromHtml(colorString);
				return ConvertNSColorFromlong(color.ToArgb());
			}
			catch (Exception ex)
			{
				// Blocks until the log write finishes, then returns transparent instead of
				// throwing.
				LogOutputUtil.WriteAsync(Event.error, "ConvertNSColorFromString", ex.Message, 8).Wait();
				return NSColor.Clear;
			}
		}

		public static NSColor PanelBackgroundColor
		{
			get { return ConvertNSColorFromString(Colors.PanelBackgroundColor); }
		}

		/// <summary>
		/// NSColorに変換
		/// </summary
		public static NSColor ConvertNSColorFromlong(long? colorNum)
		{
			// A missing value yields transparent rather than an exception.
			if (!colorNum.HasValue)
			{
				return NSColor.Clear;
			}

			return Util.ToNSColor(colorNum.Value);
		}

		/// <summary>
		/// NSColorからlongに変換
		/// </summary
		public static long ConvertLongFromNSColor(NSColor color)
		{
			if (color == null)
			{
				// A null color maps to 0.
				return 0;
			}
			return Util.FromNSColor(color);
		}
	}
}
