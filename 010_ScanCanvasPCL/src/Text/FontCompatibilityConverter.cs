/*
 * Maps font names to replacement names through a lookup table that is copied at construction, so
 * later edits to the caller's dictionary have no effect.
 */
using System.Collections.Generic;

namespace ScanCanvas.Text
{
    public class FontCompatibilityConverter
    {
        protected Dictionary<string, string> Fonts { get; }
        public FontCompatibilityConverter()
        {
            Fonts = new Dictionary<string, string>();
        }
        public FontCompatibilityConverter(Dictionary<string, string> fonts)
        {
            Fonts = new Dictionary<string, string>(fonts);
        }
        /// <summary>
        /// Names without an entry come back unchanged, and a null name throws from ContainsKey.
        /// </summary>
        public string Convert(string fontName)
        {
            if (Fonts.ContainsKey(fontName))
            {
                return Fonts[fontName];
            }
            return fontName;
        }
    }
}
