/*
 * Keeps a list of font family names, lowercased as they are added, and reports whether a given
 * family is in that list by comparing its lowercased form.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure.Svg
{
	public class SvgImportConfig : ISvgImportConfig
	{
		List<string> TextFonts { get; } = new List<string>();
		public SvgImportConfig() { }
		public SvgImportConfig(IEnumerable<string> fonts)
		{
			AddFont(fonts);
		}

		public void AddFont(IEnumerable<string> fonts)
		{
			TextFonts.AddRange(fonts.Select(font => font.ToLower()));
		}

		public virtual bool CanCreateTextObject(string fontFamily)
		{
			return TextFonts.Contains(fontFamily.ToLower());
		}
	}
}
