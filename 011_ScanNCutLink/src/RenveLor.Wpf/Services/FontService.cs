/*
 * Builds the font list for a font picker and converts font settings between WPF types and the
 * library's weight and style values. GetFontDisplayInfoList produces a heading row, the fonts
 * bundled under the application's resource folder, a second heading row, then the system fonts
 * that draw a visible outline, each group sorted by name. Every entry comes from
 * createFontDisplayInfo, which keeps one typeface per style and weight, drops simulated bold or
 * italic when a real face exists, and falls back to DefaultFontFamily for previewing names the
 * font cannot draw. Display names are picked from each font's localized names by closeness to the
 * current UI culture. DefaultFontFamily is read lazily and cached in one field shared by all
 * members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using RenveLor.Core.Services;
using System.Windows.Controls;
using RenveLor.Resources.Strings;
using System;
using System.Globalization;
using System.Windows.Markup;
using ScanCanvas.Text;
using RenveLor.Core.Models;

namespace RenveLor.Wpf.Services
{
    public class FontService : IFontService
    {
        /// <summary>
        /// Pack URI base for application resources; combined with resourcePath it makes
        /// Fonts.GetFontFamilies enumerate the fonts bundled under Resources/Font.
        /// </summary>
        private const string uri = "pack://application:,,,/";
        private const string resourcePath = "./Resources/Font/";
        /// <summary>
        /// Backing field for DefaultFontFamily; stays null until the property is first read.
        /// </summary>
        private FontFamily defaultFontFamily;

        public FontDisplayInfo GetDefaultFont(List<FontDisplayInfo> fontList)
        {
            // Heading rows are skipped, so for a list built by GetFontDisplayInfoList this is the
            // first recommended font, or the first system font when no bundled font loaded; null
            // when the list holds only heading rows.
            return fontList.FirstOrDefault(p => !p.IsSeparator);
        }

        public FontTypefaceInfo GetDefaultFontTypeface(List<FontTypefaceInfo> typefaceList)
        {
            // In WPF, Normal and Regular both have weight 400. A typeface of weight 400 and Normal
            // style wins; otherwise the first typeface is used, and null only for an empty list.
            System.Windows.FontWeight[] defaultWeights = { System.Windows.FontWeights.Normal, System.Windows.FontWeights.Regular };
            return typefaceList.FirstOrDefault(p => defaultWeights.Contains((System.Windows.FontWeight)p.FontWeight) && (System.Windows.FontStyle)p.FontStyle == System.Windows.FontStyles.Normal)
                ?? typefaceList.FirstOrDefault();
        }

        public FontDisplayInfo GetSeparatorFontDisplayInfo(string text)
        {
            // IsSeparator marks a heading row that GetDefaultFont skips; it uses DefaultFontFamily
            // so the heading label draws in the UI font.
            return new FontDisplayInfo
            {
                DisplayName = text,
                FontFamily = DefaultFontFamily,
                FontFamilySourceName = "",
                IsSeparator = true
            };
        }

        public List<FontDisplayInfo> GetFontDisplayInfoList()
        {
            var list = new List<FontDisplayInfo>();
            // The resulting order is heading, recommended fonts, heading, all fonts; the heading
            // texts come from the localized resource strings.
            list.Add(GetSeparatorFontDisplayInfo(RenveLor.Resources.Strings.Resources.LABEL_FONT_RECOMMEND));
            var recommendedFonts = new List<FontDisplayInfo>();

            // Bundled fonts are built with addSimulateStyle false, so only real faces are listed,
            // and they are not run through IsFontShowable.
            foreach (var fontFamily in Fonts.GetFontFamilies(new Uri(uri), resourcePath))
            {
                var fontDisplayInfo = createFontDisplayInfo(fontFamily, false);
                if (fontDisplayInfo != null)
                {
                    recommendedFonts.Add(fontDisplayInfo);
                }
            }
            list.AddRange(recommendedFonts.OrderBy(f => f.DisplayName).ToList());

            list.Add(GetSeparatorFontDisplayInfo(RenveLor.Resources.Strings.Resources.LABEL_FONT_ALL));
            var fonts = new List<FontDisplayInfo>();

            // System fonts keep simulated faces and must also pass IsFontShowable; families for
            // which createFontDisplayInfo returns null are left out.
            foreach (var fontFamily in Fonts.SystemFontFamilies)
            {
                var fontDisplayInfo = createFontDisplayInfo(fontFamily, true);
                if (fontDisplayInfo != null &&IsFontShowable(fontDisplayInfo))
                {
                    fonts.Add(fontDisplayInfo);
                }
            }
            list.AddRange(fonts.OrderBy(f => f.DisplayName).ToList());

            return list;
        }

        public FontDisplayInfo GetFontDisplayInfo(string fontName)
        {
            // Matches DisplayName with string ==, an exact, case-sensitive ordinal comparison
            // against the names FontManager supplies.
            return FontManager.GetSystemFontCollection().Find(font => font.DisplayName == fontName);
        }

        /// <summary>
        /// Returns null when the family has no typeface that yields a glyph typeface, when no
        /// typeface survives the filtering below, or when any exception is thrown while reading the
        /// font.
        /// </summary>
        private FontDisplayInfo createFontDisplayInfo(FontFamily fontFamily, bool addSimulateStyle = true)
        {
            try
            {
                var defaultTypeface = getGlyphTypeface(fontFamily);
                if (defaultTypeface == null)
                    return null;

                var fontTypefaceInfoList = new List<FontTypefaceInfo>();
                var hasItalicInstalled = false;
                var hasBoldInstalled = false;
                // Stretch Normal and Medium both get sort key 0 and other stretches get their
                // OpenType value (1 to 9); OrderBy is stable and Distinct keeps the first item,
                // and TypefaceComparer ignores stretch. So if a family has Bold Condensed (key 3)
                // and Bold Normal (key 0), only Bold Normal remains.
                foreach (var t in fontFamily.GetTypefaces()
                    .OrderBy(t => (t.Stretch == System.Windows.FontStretches.Normal || t.Stretch == System.Windows.FontStretches.Medium) ? 0 : t.Stretch.ToOpenTypeStretch())
                    .Distinct(new TypefaceComparer()))
                {
                    if (!addSimulateStyle && (t.IsBoldSimulated || t.IsObliqueSimulated))
                        continue;

                    var fontInfo = new FontTypefaceInfo
                    {
                        FontWeight = t.Weight,
                        FontStyle = t.Style,
                        DisplayName = getDisplayName(t.FaceNames),
                        isBoldSimulated = t.IsBoldSimulated,
                        isItalicSimulated = t.IsObliqueSimulated
                    };
                    fontTypefaceInfoList.Add(fontInfo);

                    // Both flags are sticky: once a real italic or a real bold face is seen, later
                    // typefaces cannot reset them.
                    if (!hasItalicInstalled)
                    {
                        hasItalicInstalled = (t.Style == System.Windows.FontStyles.Italic);
                    }
                    if (!hasBoldInstalled)
                    {
                        // Only a weight exactly equal to Bold (700) counts, so a family whose
                        // heaviest real face is SemiBold still keeps its simulated bold faces.
                        hasBoldInstalled = (t.Weight == System.Windows.FontWeights.Bold && !t.IsBoldSimulated);
                    }
                }

                if (hasBoldInstalled || hasItalicInstalled)
                {
                    // Walks backwards so RemoveAt does not shift entries not yet visited. With a
                    // real Bold face, simulated bold faces go; with a real Italic face, simulated
                    // oblique faces and every Oblique-style face go.
                    for(int i = fontTypefaceInfoList.Count - 1; i >= 0; --i)
                    {
                        if ((hasBoldInstalled && fontTypefaceInfoList[i].isBoldSimulated)
                            || (hasItalicInstalled && fontTypefaceInfoList[i].isItalicSimulated)
                            || (hasItalicInstalled && (System.Windows.FontStyle)fontTypefaceInfoList[i].FontStyle == System.Windows.FontStyles.Oblique)
                            )
                        {
                            fontTypefaceInfoList.RemoveAt(i);
                        }
                    }
                }

                // Every typeface may have been filtered away, for example a bundled family whose
                // only faces are simulated; the caller then leaves the family out.
                if (fontTypefaceInfoList.Count == 0)
                    return null;

                var fontDisplayInfo = new FontDisplayInfo()
                {
                    DisplayName = getDisplayName(fontFamily.FamilyNames),
                    FontFamilySourceName = fontFamily.Source,
                    FontFamily = (defaultTypeface.Symbol || !hasFontNameGlyphs(defaultTypeface, getDisplayName(fontFamily.FamilyNames))) ? DefaultFontFamily : fontFamily,
                    FontTypefaceInfoList = fontTypefaceInfoList,
                    IsSeparator = false
                };

                return fontDisplayInfo;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public FontFamily DefaultFontFamily
        {
            get
            {
                // Uses the FontFamily a new TextBlock reports, which is WPF's default text family;
                // the value is cached so the TextBlock is created only once.
                return defaultFontFamily ?? (defaultFontFamily = new TextBlock().FontFamily);
            }
        }

        private GlyphTypeface getGlyphTypeface(FontFamily fontFamily)
        {
            // Takes the first typeface that resolves to a glyph typeface; null when none does,
            // which makes createFontDisplayInfo drop the family.
            foreach (var typeface in fontFamily.GetTypefaces())
            {
                GlyphTypeface glyph;
                if (typeface.TryGetGlyphTypeface(out glyph))
                    return glyph;
            }

            return null;
        }

        private bool hasFontNameGlyphs(GlyphTypeface glyph, string displayName)
        {
            // Returns false on the first character with no glyph; an empty name returns true.
            foreach (var character in displayName)
                if (!glyph.CharacterToGlyphMap.ContainsKey(character))
                    return false;

            return true;
        }

        private bool IsFontShowable(FontDisplayInfo fontDisplayInfo)
        {
            // Draws the display name at size 72 in the entry's stored family, which may be the
            // DefaultFontFamily fallback; a non-empty outline means the font is shown.
            var formattedText = formatText(fontDisplayInfo.DisplayName, (FontFamily)fontDisplayInfo.FontFamily, GetDefaultFontTypeface(fontDisplayInfo.FontTypefaceInfoList), 72);
            var geometry = formattedText.BuildGeometry(new System.Windows.Point());
            if (!geometry.IsEmpty())
            {
                return true;
            }

            // Second chance: collects every ASCII code point (below 128) the font maps to a glyph
            // and draws them together. If the font maps only the space character, the outline is
            // still empty and the font is hidden.
            var systemSpeciallySymbols = new string(getGlyphTypeface((FontFamily)fontDisplayInfo.FontFamily).CharacterToGlyphMap.Keys
                .Where(c => c < 128)
                .Select(c => (char)c)
                .ToArray());
            var systemSpeciallyFormattedText = formatText(systemSpeciallySymbols, (FontFamily)fontDisplayInfo.FontFamily, GetDefaultFontTypeface(fontDisplayInfo.FontTypefaceInfoList), 72);
            var systemSpeciallyGeometry = systemSpeciallyFormattedText.BuildGeometry(new System.Windows.Point());
            if (!systemSpeciallyGeometry.IsEmpty())
            {
                return true;
            }

            return false;
        }

        private FormattedText formatText(string text, FontFamily fontFamily, FontTypefaceInfo fontStyle, double fontSize)
        {
            // Stretch is always Normal, whatever stretch the chosen typeface had.
            var typeface = new Typeface(
                fontFamily,
                (System.Windows.FontStyle)fontStyle.FontStyle,
                (System.Windows.FontWeight)fontStyle.FontWeight,
                System.Windows.FontStretches.Normal);

            // The brush does not affect the outline or the width measured from this text, so black
            // serves both.
            return new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                System.Windows.FlowDirection.LeftToRight,
                typeface,
                fontSize,
                System.Windows.Media.Brushes.Black);
        }

        public double GetTextActualWidth(string text, FontDisplayInfo fontFamily, FontTypefaceInfo fontStyle, double fontSize)
        {
            // Resolves the family from FontFamilySourceName, not from the stored FontFamily, so a
            // fallback preview family never changes the measured width.
            // WidthIncludingTrailingWhitespace counts trailing spaces.
            var formattedText = formatText(text, FontFamilyManager.GetFontFamily(fontFamily.FontFamilySourceName), fontStyle, fontSize);
            return formattedText.WidthIncludingTrailingWhitespace;
        }

        public double GetTextBaseline(FontDisplayInfo fontFamily, double fontSize)
        {
            // Baseline is a fraction of the em size, so a baseline of 0.9 at size 20 gives 18.
            return FontFamilyManager.GetFontFamily(fontFamily.FontFamilySourceName).Baseline * fontSize;
        }

        private string getDisplayName(LanguageSpecificStringDictionary nameDictionary)
        {
            // An exact match of the current UI culture's IETF tag is returned at once.
            XmlLanguage userLang = XmlLanguage.GetLanguage(CultureInfo.CurrentUICulture.IetfLanguageTag);
            string rv;
            if (nameDictionary.TryGetValue(userLang, out rv))
                return rv;

            // Otherwise the highest-scoring name wins; strict > keeps the first of equal scores,
            // and starting at -1 picks some name even when every score is 0. An empty dictionary
            // yields string.Empty.
            int relatedness = -1;
            string relatedName = string.Empty;
            foreach (var keyValue in nameDictionary)
            {
                var kvRelatedness = getRelatedness(keyValue.Key, userLang);
                if (kvRelatedness > relatedness)
                {
                    relatedness = kvRelatedness;
                    relatedName = keyValue.Value;
                }
            }
            return relatedName;
        }

        /// <summary>
        /// Scores 2 for the same language, 1 for a related one and 0 for no match or when either
        /// tag is not a known culture.
        /// </summary>
        private int getRelatedness(XmlLanguage keyLang, XmlLanguage userLang)
        {
            CultureInfo keyCultureInfo;
            CultureInfo userCultureInfo;
            try
            {
                keyCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(keyLang.IetfLanguageTag);
                userCultureInfo = CultureInfo.GetCultureInfoByIetfLanguageTag(userLang.IetfLanguageTag);
                // A specific user culture is replaced by its parent, so a user on en-US is
                // compared as en.
                if (!userCultureInfo.IsNeutralCulture)
                {
                    userCultureInfo = userCultureInfo.Parent;
                }
            } catch(ArgumentException)
            {
                return 0;
            }

            // For key en and user en-US, en is a prefix of en-US, and it also equals the user's
            // parent culture, so the score is 2.
            if (IsPrefixOf(keyLang.IetfLanguageTag, userLang.IetfLanguageTag) || userCultureInfo.Equals(keyCultureInfo))
            {
                return 2;
            }
            // For key en-GB and user en-US, trimming gives en, which prefixes en-GB, so the score
            // is 1.
            if (IsPrefixOf(TrimSuffix(userLang.IetfLanguageTag), keyLang.IetfLanguageTag) || userCultureInfo.Equals(keyCultureInfo.Parent))
            {
                // if tags match with respect to omitting suffix, then those are next best
                return 1;
            }
            else
            {
                // just give up the match
                return 0;
            }
        }

        private string TrimSuffix(string tag)
        {
            // index > 0 leaves tags with no hyphen, or with only a leading one, unchanged;
            // zh-Hant-TW becomes zh-Hant.
            int index = tag.LastIndexOf('-');
            if (index > 0)
            {
                return tag.Substring(0, index);
            }
            return tag;
        }

        private bool IsPrefixOf(string prefix, string tag)
        {
            // The prefix must be strictly shorter and followed by a hyphen in the tag, so en
            // prefixes en-US but not eng, and equal strings return false.
            if (prefix.Length < tag.Length &&
                tag[prefix.Length] == '-' &&
                string.CompareOrdinal(prefix, 0, tag, 0, prefix.Length) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Converts the library weight and style to WPF values and looks for an exact match; with
        /// no match it falls back to GetDefaultFontTypeface, so the result is null only for an
        /// empty list.
        /// </summary>
        public FontTypefaceInfo ConvertTypefaceFromLibraryValue(List<FontTypefaceInfo> typefaceList, FontWeight weight, FontStyle style, string faceName)
        {
            var uiWeight = covertFontWeightFromLibraryValue(weight.WinFontWeight);
            var uiStyle = covertFontStyleFromLibraryValue(style.WinFontStyle);

            var typefaceInfo = typefaceList.Where(p => (System.Windows.FontWeight)p.FontWeight == uiWeight && (System.Windows.FontStyle)p.FontStyle == uiStyle)
                .FirstOrDefault();
            if (typefaceInfo == null)
                return GetDefaultFontTypeface(typefaceList);
            else return typefaceInfo;
        }

        /// <summary>
        /// Only weight and style come from the typeface; the font name is taken from the caller.
        /// </summary>
        public FontInfo CovertTypefaceToLibraryValue(FontTypefaceInfo typeface, string fontName)
        {
            var uiWeight = (System.Windows.FontWeight)typeface.FontWeight;
            var weight = FontWeight.FromWin(covertFontWeightToLibraryValue(uiWeight));

            var uiStyle = (System.Windows.FontStyle)typeface.FontStyle;
            var style = FontStyle.FromWin(covertFontStyleToLibraryValue(uiStyle));

            return new FontInfo(fontName, style, weight, "");
        }

        /// <summary>
        /// WPF weights with the same number compare equal, so the first check that matches decides
        /// the result: Regular returns WinFontWeights.Normal, Heavy returns Black, UltraBold
        /// returns ExtraBold. Any weight not listed, such as 450, returns Normal.
        /// </summary>
        private WinFontWeight covertFontWeightToLibraryValue(System.Windows.FontWeight fontWeight)
        {
            if (fontWeight == System.Windows.FontWeights.Black)
                return WinFontWeights.Black;
            if (fontWeight == System.Windows.FontWeights.Bold)
                return WinFontWeights.Bold;
            if (fontWeight == System.Windows.FontWeights.DemiBold)
                return WinFontWeights.DemiBold;
            if (fontWeight == System.Windows.FontWeights.ExtraBlack)
                return WinFontWeights.ExtraBlack;
            if (fontWeight == System.Windows.FontWeights.ExtraBold)
                return WinFontWeights.ExtraBold;
            if (fontWeight == System.Windows.FontWeights.ExtraLight)
                return WinFontWeights.ExtraLight;
            if (fontWeight == System.Windows.FontWeights.Heavy)
                return WinFontWeights.Heavy;
            if (fontWeight == System.Windows.FontWeights.Light)
                return WinFontWeights.Light;
            if (fontWeight == System.Windows.FontWeights.Medium)
                return WinFontWeights.Medium;
            if (fontWeight == System.Windows.FontWeights.Normal)
                return WinFontWeights.Normal;
            if (fontWeight == System.Windows.FontWeights.Regular)
                return WinFontWeights.Regular;
            if (fontWeight == System.Windows.FontWeights.SemiBold)
                return WinFontWeights.SemiBold;
            if (fontWeight == System.Windows.FontWeights.Thin)
                return WinFontWeights.Thin;
            if (fontWeight == System.Windows.FontWeights.UltraBlack)
                return WinFontWeights.UltraBlack;
            if (fontWeight == System.Windows.FontWeights.UltraBold)
                return WinFontWeights.UltraBold;
            if (fontWeight == System.Windows.FontWeights.UltraLight)
                return WinFontWeights.UltraLight;

            return WinFontWeights.Normal;
        }

        /// <summary>
        /// A value that matches none of the listed constants maps to WPF Normal.
        /// </summary>
        private System.Windows.FontWeight covertFontWeightFromLibraryValue(WinFontWeight fontWeight)
        {
            if (fontWeight == WinFontWeights.Black)
                return System.Windows.FontWeights.Black;
            if (fontWeight == WinFontWeights.Bold)
                return System.Windows.FontWeights.Bold;
            if (fontWeight == WinFontWeights.DemiBold)
                return System.Windows.FontWeights.DemiBold;
            if (fontWeight == WinFontWeights.ExtraBlack)
                return System.Windows.FontWeights.ExtraBlack;
            if (fontWeight == WinFontWeights.ExtraBold)
                return System.Windows.FontWeights.ExtraBold;
            if (fontWeight == WinFontWeights.ExtraLight)
                return System.Windows.FontWeights.ExtraLight;
            if (fontWeight == WinFontWeights.Heavy)
                return System.Windows.FontWeights.Heavy;
            if (fontWeight == WinFontWeights.Light)
                return System.Windows.FontWeights.Light;
            if (fontWeight == WinFontWeights.Medium)
                return System.Windows.FontWeights.Medium;
            if (fontWeight == WinFontWeights.Normal)
                return System.Windows.FontWeights.Normal;
            if (fontWeight == WinFontWeights.Regular)
                return System.Windows.FontWeights.Regular;
            if (fontWeight == WinFontWeights.SemiBold)
                return System.Windows.FontWeights.SemiBold;
            if (fontWeight == WinFontWeights.Thin)
                return System.Windows.FontWeights.Thin;
            if (fontWeight == WinFontWeights.UltraBlack)
                return System.Windows.FontWeights.UltraBlack;
            if (fontWeight == WinFontWeights.UltraBold)
                return System.Windows.FontWeights.UltraBold;
            if (fontWeight == WinFontWeights.UltraLight)
                return System.Windows.FontWeights.UltraLight;

            return System.Windows.FontWeights.Normal;
        }

        /// <summary>
        /// Any style other than the three listed maps to Normal.
        /// </summary>
        private WinFontStyles covertFontStyleToLibraryValue(System.Windows.FontStyle fontStyle)
        {
            if (fontStyle == System.Windows.FontStyles.Normal)
                return WinFontStyles.Normal;
            if (fontStyle == System.Windows.FontStyles.Italic)
                return WinFontStyles.Italic;
            if (fontStyle == System.Windows.FontStyles.Oblique)
                return WinFontStyles.Oblique;
            return WinFontStyles.Normal;
        }

        private System.Windows.FontStyle covertFontStyleFromLibraryValue(WinFontStyles fontStyle)
        {
            switch (fontStyle)
            {
                case WinFontStyles.Normal:
                    return System.Windows.FontStyles.Normal;
                case WinFontStyles.Italic:
                    return System.Windows.FontStyles.Italic;
                case WinFontStyles.Oblique:
                    return System.Windows.FontStyles.Oblique;
                default:
                    return System.Windows.FontStyles.Normal;
            }
        }

        public Dictionary<string, string> GetOsFontCompatibilityValues()
        {
            // Maps each FontManager font name to its Windows name; ToDictionary throws if a name
            // appears twice.
            return FontManager.FontNames.ToDictionary(f => f, f =>
               FontManager.GetWindowsFontName(f)
            );
        }

        public Dictionary<string, string> GetSvgFontCompatibilityValues()
        {
            var winFsvgImportFontNames = new List<string>(FontManager.FontNames);
            // Works on a copy, so FontManager.FontNames itself is not changed; one entry is
            // replaced by its SVG-import variant before the Windows names are looked up.
            winFsvgImportFontNames[winFsvgImportFontNames.IndexOf(FontManager.CalgaryMediumItalicFontName)] = FontManager.CalgaryMediumItalicFontNameForWinSvgImport;

            // Zip pairs the two lists by position and stops at the shorter one, so SvgFontNames
            // must be in the same order as FontNames; duplicate SVG names make ToDictionary throw.
            return FontManager.SvgFontNames.Zip(winFsvgImportFontNames.Select(FontManager.GetWindowsFontName), (k, v) => new KeyValuePair<string, string>(k, v)).ToDictionary(kv => kv.Key, kv => kv.Value);
        }
    }

    /// <summary>
    /// Equality by family, style and weight only, ignoring stretch, for the Distinct call in
    /// createFontDisplayInfo.
    /// </summary>
    class TypefaceComparer : IEqualityComparer<Typeface>
    {
        public bool Equals(Typeface x, Typeface y)
        {
            return x.FontFamily == y.FontFamily
                && x.Style == y.Style
                && x.Weight == y.Weight;
        }

        public int GetHashCode(Typeface obj)
        {
            // Combines the same three fields Equals compares, so typefaces that differ only in
            // stretch hash alike.
            return obj.FontFamily.GetHashCode() * 31 * 17
                 + obj.Style.GetHashCode() * 17
                 + obj.Weight.GetHashCode();
        }
    }
}
