/*
 * Supplies the font lists and text metrics the editor needs on macOS by reading installed families
 * from the AppKit font manager. GetFontDisplayInfoList builds the family list, with each family
 * carrying its typefaces, and the default, lookup and conversion methods then pick entries from
 * such lists. Typeface weight and style are kept as NSNumber values and converted to and from the
 * ScanCanvas.Text weight and style types, so a stored font can be matched back to an installed
 * face.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using CoreText;
using Foundation;
using ScanCanvas.Text;
using ResourceStrings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Services
{
    class FontService : IFontService
    {
        public FontDisplayInfo GetDefaultFont(List<FontDisplayInfo> fontList)
        {
            // With no recent fonts, the default is the family of one named font; otherwise it is
            // the first entry that is not a separator.
            if (FontManager.Instance.RecentFonts.Count == 0)
            {
                var font = NSFont.FromFontName("Antique Oakland", 14.0f);
                // Matching is by family source name, so this yields null if that family is not in
                // fontList.
                var aFamily = fontList.FirstOrDefault(p => p.FontFamilySourceName == font.FamilyName);
                return aFamily;
            }
            return fontList.FirstOrDefault(p => !p.IsSeparator);
        }

        public FontTypefaceInfo GetDefaultFontTypeface(List<FontTypefaceInfo> typefaceList)
        {
            // Returns null for an empty list.
            return typefaceList.FirstOrDefault();
        }

        public FontDisplayInfo GetSeparatorFontDisplayInfo(string text)
        {
            // Separator entries have no source family and are flagged so that selectors such as
            // GetDefaultFont can skip them.
            return new FontDisplayInfo()
            {
                DisplayName = text,
                FontFamilySourceName = "",
                IsSeparator = true
            };
        }

        public List<FontDisplayInfo> GetFontDisplayInfoList()
        {
            var list = new List<FontDisplayInfo>();
            // The list starts with the LABEL_FONT_ALL separator, and the families follow sorted by
            // display name, whatever order the font manager reports them in.
            list.Add(GetSeparatorFontDisplayInfo(ResourceStrings.LABEL_FONT_ALL));

            var itemList = new List<FontDisplayInfo>();
            foreach (var fontFamily in NSFontManager.SharedFontManager.AvailableFontFamilies)
            {
                var fontDisplayInfo = createFontDisplayInfo(fontFamily);
                // Families that yield no typefaces or fail while loading come back as null and are
                // dropped.
                if (fontDisplayInfo != null)
                {
                    itemList.Add(fontDisplayInfo);
                }
            }
            list.AddRange(itemList.OrderBy(f => f.DisplayName).ToList());
            return list;
        }

        private FontDisplayInfo createFontDisplayInfo(string fontFamily)
        {
            try
            {
                var typefaceList = new List<FontTypefaceInfo>();
                // Each member is an AppKit array of PostScript name, style name, weight and
                // traits, read by index below.
                foreach (NSArray memberArray in NSFontManager.SharedFontManager.AvailableMembersOfFontFamily(fontFamily))
                {
                    var typeface = new FontTypefaceInfo();
                    typeface.FaceName = memberArray.GetItem<NSString>(0);
                    typeface.FontWeight = memberArray.GetItem<NSNumber>(2);
                    typeface.FontStyle = memberArray.GetItem<NSNumber>(3);
                    // The typeface display name is the localized form of the style name at index
                    // 1.
                    typeface.DisplayName = NSFontManager.SharedFontManager.LocalizedNameForFamily(fontFamily, (string)memberArray.GetItem<NSString>(1));
                    typeface.isBoldSimulated = false;
                    typeface.isItalicSimulated = false;

                    typefaceList.Add(typeface);
                }

                if (typefaceList.Count == 0)
                {
                    return null;
                }

                var fontDisplayInfo = new FontDisplayInfo();
                // Only the localized family name is read from this Core Text font, so the size
                // passed is 0.
                CTFont fontDataForFamily = new CTFont(fontFamily, 0);
                fontDisplayInfo.DisplayName = fontDataForFamily.GetLocalizedName(CTFontNameKey.Family);
                fontDisplayInfo.FontFamilySourceName = fontFamily;
                fontDisplayInfo.FontFamily = fontFamily;
                fontDisplayInfo.FontTypefaceInfoList = typefaceList;
                fontDisplayInfo.IsSeparator = false;

                return fontDisplayInfo;
            }
            catch (Exception)
            {
                // A failure while reading one family skips that family instead of aborting the
                // whole list.
                return null;
            }
        }

        public FontTypefaceInfo ConvertTypefaceFromLibraryValue(List<FontTypefaceInfo> typefaceList, FontWeight weight, ScanCanvas.Text.FontStyle style, string faceName)
        {
            // Lookup order is exact face name, then weight and style both equal to the Mac values,
            // then the first typeface; an empty list gives null.
            if (!String.IsNullOrEmpty(faceName))
            {
                var t = typefaceList.Where(p => p.FaceName == faceName).FirstOrDefault();
                if (t != null)
                {
                    return t;
                }
            }

            var typeface = typefaceList.Where(p => ((NSNumber)p.FontWeight).Int32Value == weight.MacFontWeight && (ulong)((NSNumber)p.FontStyle).UnsignedLongValue == style.MacFontStyle).FirstOrDefault();
            return typeface ?? GetDefaultFontTypeface(typefaceList);
        }

        public ScanCanvas.Text.FontInfo CovertTypefaceToLibraryValue(FontTypefaceInfo typeface, string fontName)
        {
            // Turns the stored NSNumber weight and traits back into library values and keeps the
            // face name, which ConvertTypefaceFromLibraryValue checks first.
            var weight = FontWeight.FromMac(((NSNumber)typeface.FontWeight).Int32Value);
            var style = ScanCanvas.Text.FontStyle.FromMac((ulong)((NSNumber)typeface.FontStyle).UnsignedLongValue);

            return new FontInfo(fontName, style, weight, typeface.FaceName);
        }

        public FontDisplayInfo GetFontDisplayInfo(string fontName)
        {
            var nsFont = NSFont.FromFontName(fontName, 12f);
            // Returns null when no font has that name, or when no system collection entry has a
            // display name equal to the font's family name.
            return nsFont == null ? null : FontManager.GetSystemFontCollection()
            .Find(font =>
            {
                return font.DisplayName == nsFont.FamilyName;
            });
        }

        public double GetTextActualWidth(string text, FontDisplayInfo fontFamily, FontTypefaceInfo fontStyle, double fontSize)
        {
            // Width is measured with the family source name at the given size.
            var font = NSFont.FromFontName(fontFamily.FontFamilySourceName, (nfloat)fontSize);
            return (double)Utils.CommonUtil.GetTextSize(text, font).Width;
        }

        public double GetTextBaseline(FontDisplayInfo fontFamily, double fontSize)
        {
            var font = NSFont.FromFontName(fontFamily.FontFamilySourceName, (nfloat)fontSize);
            // AppKit gives the descender as a negative offset below the baseline, so negating it
            // yields a positive distance: a descender of -3.5 returns 3.5.
            return (double)-font.Descender;
        }

        /// <summary>
        /// Returns a dictionary of Windows font name as key, and Macintosh font name as value.
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.Dictionary<string, string> GetOsFontCompatibilityValues()
        {
            // Each FontNames entry becomes a value keyed by GetWindowsFontName of that entry; two
            // entries producing the same key make ToDictionary throw.
            return FontManager.FontNames.ToDictionary(FontManager.GetWindowsFontName);
        }

        public Dictionary<string, string> GetSvgFontCompatibilityValues()
        {
            return FontManager.SvgFontNames.ToDictionary(FontManager.FontNames);
        }
    }
}
