/*
 * Describes one font menu entry: display and source names, an untyped font family object and its
 * typeface list.
 */
using System.Collections.Generic;

namespace RenveLor.Core.Services
{
    public class FontDisplayInfo
    {
        public string DisplayName { get; set; }
        public string FontFamilySourceName { get; set; }
        public object FontFamily { get; set; }
        public List<FontTypefaceInfo> FontTypefaceInfoList { get; set; }
        public bool IsSeparator { get; set; } // メニューの区切文字リストかどうか
    }
}
