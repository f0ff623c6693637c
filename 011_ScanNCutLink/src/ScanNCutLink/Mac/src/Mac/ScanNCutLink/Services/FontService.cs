/*
 * Builds macOS font lists from NSFontManager and translates typefaces between AppKit weight and
 * trait numbers and the ScanCanvas FontWeight, FontStyle and FontInfo types.
 * GetFontDisplayInfoList yields a leading separator followed by every installed family with at
 * least one usable member, sorted by localized name, each carrying its typefaces. GetDefaultFont
 * and GetDefaultFontTypeface pick from those lists. ConvertTypefaceFromLibraryValue and
 * CovertTypefaceToLibraryValue map a typeface in each direction. The remaining methods measure
 * text and build name conversion tables from FontManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using CoreText;
using Foundation;
using AppKit;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using ScanCanvas.Text;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Services
{
    public class FontService : IFontService
    {
        public FontService()
        {
        }

        /// <summary>
        /// デフォルトフォント取得
        /// </summary>
        /// <param name="fontList">フォントリスト</param>
        /// <returns>デフォルトフォント</returns>
        public FontDisplayInfo GetDefaultFont(List<FontDisplayInfo> fontList)
        {
            // With no recently used fonts, the entry whose family source name equals the named
            // font's family is chosen; otherwise the first non-separator entry is chosen, which
            // skips the leading separator. Either branch yields null when nothing matches.
            if (FontManager.Instance.RecentFonts.Count == 0)
            {
                //クイックアクセスがない場合は特定のフォントを使用する
                NSFont defaultFont = NSFont.FromFontName("Antique Oakland", 14);
                return fontList.FirstOrDefault(p => p.FontFamilySourceName == defaultFont.FamilyName);
            }
            else
            {
                return fontList.FirstOrDefault(p => p.IsSeparator == false);
            }
        }

        /// <summary>
        /// デフォルト文字装飾取得
        /// </summary>
        /// <param name="typefaceList">文字装飾リスト</param>
        /// <returns>デフォルト文字装飾</returns>
        public FontTypefaceInfo GetDefaultFontTypeface(List<FontTypefaceInfo> typefaceList)
        {
            return typefaceList.FirstOrDefault();
        }

        /// <summary>
        /// フォント区切り表示情報取得
        /// </summary>
        /// <param name="text">表示名</param>
        /// <returns>フォント区切り表示情報</returns>
        public FontDisplayInfo GetSeparatorFontDisplayInfo(string text)
        {
            // Separator entries carry an empty family source name and leave the typeface list
            // unset.
            return new FontDisplayInfo
            {
                DisplayName = text,
                FontFamilySourceName = "",
                IsSeparator = true
            };
        }

        /// <summary>
        /// フォント表示情報リスト取得
        /// </summary>
        /// <returns>フォント表示情報リスト</returns>
        public List<FontDisplayInfo> GetFontDisplayInfoList()
        {
            var revList = new List<FontDisplayInfo>();
            // The separator is added before the sorted families, so it stays first whatever the
            // font names are.
            revList.Add(GetSeparatorFontDisplayInfo(RenveLor.Resources.Strings.Resources.LABEL_FONT_ALL));

            {
                var fontTypefaceList = new List<FontDisplayInfo>();
                foreach (var item in NSFontManager.SharedFontManager.AvailableFontFamilies)
                {
                    FontDisplayInfo displayInfo = createFontDisplayInfo(item);
                    // Families that throw or have no members come back null and are left out.
                    if (displayInfo != null)
                    {
                        fontTypefaceList.Add(displayInfo);
                    }
                }

                // Families are sorted by localized display name with the default culture-aware
                // string comparison.
                revList.AddRange(fontTypefaceList
                    .OrderBy(f => f.DisplayName)
                    .ToList());
            }

            return revList;
        }

        /// <summary>
        /// 指定したフォントファミリー名からフォント表示情報を取得する
        /// </summary>
        /// <param name="fontFamily">フォントファミリー名</param>
        /// <returns>フォント表示情報 | null</returns>
        private FontDisplayInfo createFontDisplayInfo(string fontFamily)
        {
            try
            {
                //フォントのメンバーリストを取得
                var typefaceList = new List<FontTypefaceInfo>();
                // Each member is an array holding the PostScript name, face name, weight and
                // traits, which are read below by index 0 to 3.
                var members = NSFontManager.SharedFontManager.AvailableMembersOfFontFamily(fontFamily);

                foreach (var item in members)
                {
                    FontTypefaceInfo typefaceInfo = new FontTypefaceInfo();
                    typefaceInfo.FaceName = (string)item.GetItem<NSString>(0);          //フェイスに対応するフォントのPostScriptName
                    typefaceInfo.FontWeight = item.GetItem<NSNumber>(2);                //フォントの太さ
                    typefaceInfo.FontStyle = item.GetItem<NSNumber>(3);                 //フォントスタイル
                    // The face name at index 1 is localized for display, while FaceName keeps the
                    // PostScript name used for exact matching in ConvertTypefaceFromLibraryValue.
                    typefaceInfo.DisplayName = NSFontManager.SharedFontManager.LocalizedNameForFamily(fontFamily, (string)item.GetItem<NSString>(1));
                    // Flow系から流用する。
                    // FlowにはItalicなどの操作がないので、疑似にも默认値を入れます。
                    typefaceInfo.isBoldSimulated = false;          // 仿粗体
                    typefaceInfo.isItalicSimulated = false;        // 仿斜体
                    typefaceList.Add(typefaceInfo);
                }

                if (typefaceList.Count == 0)
                {
                    return null;
                }

                //フォント作成
                FontDisplayInfo fontInfo = new FontDisplayInfo();
                // Size 0 lets Core Text use its default size; only the localized family name is
                // read from this font.
                CTFont font = new CTFont(fontFamily, 0);
                fontInfo.DisplayName = font.GetLocalizedName(CTFontNameKey.Family);
                // Both name fields hold the unlocalized family name; only DisplayName is
                // localized.
                fontInfo.FontFamilySourceName = fontFamily;
                fontInfo.FontFamily = fontFamily;
                fontInfo.FontTypefaceInfoList = typefaceList;
                fontInfo.IsSeparator = false;

                return fontInfo;
            }
            catch (Exception)
            {
                //表示できないフォントを排除する
                return null;
            }
        }

        /// <summary>
        /// ライブラリの値をもとにJapaneseFontTypefaceInfoの選択値を取得する
        /// </summary>
        /// <param name="typefaceList">現在選択されているフォントファミリーに設定されている装飾リスト</param>
        /// <param name="weight">ライブラリから取得したタイプフェイス</param>
        /// <param name="style">ライブラリから取得した文字の装飾</param>
        /// <param name="faceName">フェイス名</param>
        /// <returns>フォントファミリーに設定されている装飾のうち、指定された太さ、スタイルを満たしたもの。</returns>
        public FontTypefaceInfo ConvertTypefaceFromLibraryValue(List<FontTypefaceInfo> typefaceList, FontWeight weight, FontStyle style, string faceName)
        {
            // An exact PostScript face name wins. If it is empty or not in the list, the first
            // typeface with equal weight and trait numbers is used, then the first typeface. The
            // result is null only for an empty list.
            if (!string.IsNullOrEmpty(faceName))
            {
                FontTypefaceInfo picked = typefaceList.Where(p => p.FaceName == faceName).FirstOrDefault();
                if (picked != null)
                {
                    return picked;
                }
            }
            //faceNameを持っていない場合、(もしくは一致しない場合)
            //スタイル、ウエイトの組み合わせのみで判定する
            return typefaceList.Where(p => ((NSNumber)p.FontWeight).Int32Value == weight.MacFontWeight &&
                                    ((NSNumber)p.FontStyle).UnsignedLongValue == style.MacFontStyle).FirstOrDefault()
                                ?? GetDefaultFontTypeface(typefaceList);                                //なければデフォルトを返します
        }

        /// <summary>
        /// Japaneseフォント装飾情報から、ライブラリが認識できる装飾情報を得る。
        /// </summary>
        /// <param name="typeface">フォント装飾情報</param>
        /// <param name="fontName">フォント名</param>
        /// <returns>ライブラリが認識できる装飾情報</returns>
        public FontInfo CovertTypefaceToLibraryValue(FontTypefaceInfo typeface, string fontName)
        {
            //Mac用のフォント太さ、スタイル変数からライブラリーで使われた値に化します。
            ScanCanvas.Text.FontWeight weight = ScanCanvas.Text.FontWeight.FromMac(((NSNumber)typeface.FontWeight).Int32Value);
            // This is the inverse of ConvertTypefaceFromLibraryValue: the stored NSNumber weight
            // and traits go through FromMac, and the PostScript face name is passed through.
            ScanCanvas.Text.FontStyle style = ScanCanvas.Text.FontStyle.FromMac(((NSNumber)typeface.FontStyle).UnsignedLongValue);

            return new FontInfo(fontName, style, weight, typeface.FaceName);
        }

        /// <summary>
        /// 指定したフォント名を持つJapaneseFontDisplayInfoを返す
        /// </summary>
        /// <param name="fontName">フォント名</param>
        /// <returns>指定されたフォント情報</returns>
        public FontDisplayInfo GetFontDisplayInfo(string fontName)
        {
            // The font name is resolved at size 12 only to get its family, which is then compared
            // with DisplayName in the system collection; an unknown font name gives null.
            var FontFamilyList = FontManager.GetSystemFontCollection();
            //指定されたフォント名を持つフォント情報を探す
            var nsFont = NSFont.FromFontName(fontName, 12);
            return nsFont == null ? null : FontFamilyList.Find(font => font.DisplayName == nsFont.FamilyName);
        }

        /// <summary>
        /// 指定された文字列をレンダリングした場合の文字列幅を取得します。
        /// </summary>
        /// <param name="text">レンダリングする文字列</param>
        /// <param name="fontFamily">フォントファミリー</param>
        /// <param name="fontStyle">フォントスタイル</param>
        /// <param name="fontSize">フォントサイズ</param>
        /// <returns>レンダリングする文字の幅</returns>
        public double GetTextActualWidth(string text, FontDisplayInfo fontFamily, FontTypefaceInfo fontStyle, double fontSize)
        {
            // The whole string gets one font, created from the family source name at the requested
            // size, and the width of the laid-out string is returned.
            NSMutableAttributedString attributedString = new NSMutableAttributedString(text);
            attributedString.AddAttribute(NSStringAttributeKey.Font,
                                           NSFont.FromFontName(fontFamily.FontFamilySourceName, (nfloat)fontSize), new NSRange(0, attributedString.Length));
            return (double)attributedString.Size.Width;
        }

        /// <summary>
        /// 指定した書式から文字列中のテキストを描画するときの、ベースラインの座標を取得します
        /// </summary>
        /// <param name="fontFamily">書式であるフォント名</param>
        /// <param name="fontSize">書式であるフォントサイズ</param>
        /// <returns>ベースラインの座標</returns>
        public double GetTextBaseline(FontDisplayInfo fontFamily, double fontSize)
        {
            // AppKit reports the descender as a negative offset below the baseline, so negating it
            // gives the baseline's height above the bottom of the line; a descender of -3.5 yields
            // 3.5.
            return -(double)NSFont.FromFontName(fontFamily.FontFamilySourceName, (nfloat)fontSize).Descender;
        }

        /// <summary>
        /// MacOS向けの変換テーブルから、コードで表示される値をOSに合わせたものに変換を行う
        /// </summary>
        /// <returns>OSに合わせたフォント名Dictionary</returns>
        public Dictionary<string, string> GetOsFontCompatibilityValues()
        {
            // Keys are the Windows names of each entry in FontNames, and the values are the
            // entries themselves; ToDictionary throws ArgumentException if two entries map to the
            // same Windows name.
            return FontManager.FontNames.ToDictionary(conv => FontManager.GetWindowsFontName(conv));
        }

        /// <summary>
        /// MacOS向けの変換テーブルから、SVGフォント名の変換テーブルを作成する
        /// </summary>
        /// <returns>SVGフォント名の変換テーブル</returns>
        public Dictionary<string, string> GetSvgFontCompatibilityValues()
        {
            // SVG names and font names are paired by position, so both lists must line up; Zip
            // stops at the shorter list, and a repeated SVG name makes ToDictionary throw.
            return (FontManager.SvgFontNames.Zip(FontManager.FontNames, (k, v) => new { key = k, value = v })).ToDictionary(kv => kv.key, kv => kv.value);
        }
    }
}
