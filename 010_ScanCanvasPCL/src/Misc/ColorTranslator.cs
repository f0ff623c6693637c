/*
 * Parses HTML-style color text into Color values and splits an ARGB number into its four bytes.
 * The lenient overload wraps the strict one and turns any failure into a default color.
 */
using System;

namespace ScanCanvas.Misc
{
    /// <summary>
    /// HTML 形式の色と ARGB 値の変換 (System.Drawing.ColorTranslator 互換)
    /// </summary>
    public static class ColorTranslator
    {
        /// <summary>
        /// #RGB, #RRGGBB (不透明), #AARRGGBB, 色の名前
        /// </summary>
        public static Color FromHtml(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                // Null or empty input yields Color(0) instead of an exception.
                return new Color(0);
            }
            if (html.StartsWith("#"))
            {
                var hex = html.Substring(1);
                if (hex.Length == 3)
                {
                    // Each of the three digits is doubled, so #1A2 becomes 11AA22.
                    hex = string.Concat(hex[0], hex[0], hex[1], hex[1], hex[2], hex[2]);
                }
                var value = Convert.ToInt64(hex, 16);
                // Six digits get their alpha forced to FF. Any other length is used as given, so
                // eight digits keep their own alpha. Invalid hex throws from Convert.ToInt64.
                return new Color(hex.Length == 6 ? value | 0xFF000000 : value);
            }
            var named = System.Drawing.Color.FromName(html);
            if (!named.IsKnownColor)
            {
                // Unknown names throw, and the lenient overload relies on that to fall back to its
                // default.
                throw new FormatException(html);
            }
            return new Color((uint)named.ToArgb());
        }

        /// <summary>
        /// html が空・解釈できない時は defaultColor。allowName が偽なら色の名前は受け付けない
        /// </summary>
        public static Color FromHtml(string html, long defaultColor, bool allowName)
        {
            // Blank text, or a name when names are not allowed, goes straight to the default
            // without parsing.
            if (string.IsNullOrWhiteSpace(html) || (!allowName && !html.Trim().StartsWith("#")))
            {
                return new Color(defaultColor);
            }
            try
            {
                return FromHtml(html.Trim());
            }
            catch (Exception)
            {
                return new Color(defaultColor);
            }
        }

        public static void ToARGB(long argb, out byte a, out byte r, out byte g, out byte b)
        {
            // For example, 0x80FF0000 gives a = 0x80, r = 0xFF, g = 0 and b = 0.
            a = (byte)((argb >> 24) & 0xFF);
            r = (byte)((argb >> 16) & 0xFF);
            g = (byte)((argb >> 8) & 0xFF);
            b = (byte)(argb & 0xFF);
        }
    }
}
