/*
 * Resolves a font name to a FontFamily and caches the result per name for the life of the process;
 * the lock lets several threads look up fonts. A name starting with "./" is read as a pack path
 * inside the application. Other names are matched against the family names of fonts bundled under
 * Resources/Font. A name that matches none becomes a system FontFamily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ScanCanvas.Text
{
    /// <summary>
    /// フォント名(またはフォントのSource)からFontFamilyを得る。同梱フォント(Resources/Font)を先に探す
    /// </summary>
    public static class FontFamilyManager
    {
        private static readonly Uri BaseUri = new Uri("pack://application:,,,/");
        private const string ResourcePath = "./Resources/Font/";
        private static readonly Dictionary<string, FontFamily> families = new Dictionary<string, FontFamily>();

        public static FontFamily GetFontFamily(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                // Null or empty falls back to the Windows default text box font, which then also
                // serves as the cache key.
                name = Global.WindowsDefaultTextBoxFont;
            }
            lock (families)
            {
                FontFamily family;
                if (!families.TryGetValue(name, out family))
                {
                    family = name.StartsWith("./") ? new FontFamily(BaseUri, name)
                        : GetBundledFontFamilies().FirstOrDefault(f => f.FamilyNames.Values.Contains(name)) ?? new FontFamily(name);
                    // The result is cached even when it came from the system fallback, so a name
                    // that missed the bundled fonts is not looked up again.
                    families.Add(name, family);
                }
                return family;
            }
        }

        private static IEnumerable<FontFamily> GetBundledFontFamilies()
        {
            try
            {
                // ToList enumerates inside the try, so failures during enumeration are caught too.
                // The bundled list is read again on every cache miss.
                return Fonts.GetFontFamilies(BaseUri, ResourcePath).ToList();
            }
            catch (Exception)
            {
                // 同梱フォントを持たないアプリケーション(サムネイル作成など)
                return Enumerable.Empty<FontFamily>();
            }
        }
    }
}
