/*
 * Holds the fixed built-in font name lists, a recent-fonts list and a lazily loaded list of OS
 * fonts. FontNames and SvgFontNames are read as pairs by index. The OS font list is fetched from
 * the font service once and cached in a static field.
 */
using System.Collections.Generic;
using RenveLor.Core.Services;
using TORMENEX.Core.Model;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// フォント一覧と最近使ったフォント。
    /// FontNamesはカットデータ互換の内蔵フォント名、SvgFontNamesは同じ順のSVG上のフォント名です。
    /// </summary>
    public class FontManager
    {
        /// <summary>
        /// Capacity passed to RecentFonts.
        /// </summary>
        private const int recentFontsSize = 5;

        public const string CalgaryMediumItalicFontName = "Calgary Medium Italic";

        public const string CalgaryMediumItalicFontNameForWinSvgImport = "Calgary";

        /// <summary>
        /// Index-paired with SvgFontNames, so both arrays must keep the same length and order.
        /// </summary>
        public static readonly string[] FontNames = { CalgaryMediumItalicFontName };

        public static readonly string[] SvgFontNames = { "CalgaryMediumItalic" };

        private static FontManager instance;

        private static List<FontDisplayInfo> systemFontCollection;

        public static FontManager Instance
        {
            get { return instance ?? (instance = new FontManager()); }
        }

        public RecentUsedContainer<FontDisplayInfo> RecentFonts { get; } = new RecentUsedContainer<FontDisplayInfo>(recentFontsSize);

        /// <summary>
        /// OSのフォント一覧（最初の呼び出しで読み込みます）
        /// </summary>
        public static List<FontDisplayInfo> GetSystemFontCollection()
        {
            // Fetched once and then reused for every caller; later calls return the same list
            // object.
            return systemFontCollection ?? (systemFontCollection = CDI.Resolve<IFontService>().GetFontDisplayInfoList());
        }

        /// <summary>
        /// Windowsでのフォント名
        /// </summary>
        public static string GetWindowsFontName(string fontName)
        {
            // Returns the input unchanged.
            return fontName;
        }
    }
}
