/*
 * Reads resources embedded in this assembly under names prefixed with "Contents/". It returns text
 * for JSON, CSV, SVG and license files and raw bytes for sticker images. Every accessor goes
 * through open, so a missing resource gives an empty string from the text reader and null from the
 * byte reader instead of an exception.
 */
using System.IO;
using System.Reflection;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// アプリに同梱するコンテンツ（形状一覧、シール、ライセンス）を読み込みます。
    /// コンテンツはRenveLor.Coreの埋め込みリソース "Contents/..." です。
    /// </summary>
    public static class ContentsLoader
    {
        private static Stream open(string name)
        {
            // GetManifestResourceStream returns null when no resource has exactly this name, which
            // is why both readers check for null. Names are case-sensitive and joined with forward
            // slashes, for example "Contents/sticker/" + fileName.
            return typeof(ContentsLoader).GetTypeInfo().Assembly.GetManifestResourceStream("Contents/" + name);
        }

        private static string readString(string name)
        {
            using (var stream = open(name))
            {
                if (stream == null)
                {
                    return "";
                }
                using (var reader = new StreamReader(stream))
                {
                    // StreamReader detects the encoding from a byte order mark and otherwise
                    // decodes as UTF-8.
                    return reader.ReadToEnd();
                }
            }
        }

        private static byte[] readBytes(string name)
        {
            using (var stream = open(name))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    // The whole resource is copied into memory, so the returned array stays valid
                    // after the stream is disposed.
                    return memory.ToArray();
                }
            }
        }

        public static string GetShapesJsonString() => readString("shapes.json");

        public static string GetBordersJsonString() => readString("borders.json");

        public static string GetLogosJsonString() => readString("logos.json");

        public static string GetRhinestoneJsonString() => readString("rhinestone.json");

        public static string GetStampJsonString() => readString("stamp.json");

        public static string GetLineEmbossingJsonString() => readString("lineEmbossing.json");

        public static string GetRegionEmbossingJsonString() => readString("regionEmbossing.json");

        public static string GetFoilingJsonString() => readString("foiling.json");

        public static string GetRollFeederJsonString() => readString("rollFeeder.json");

        public static string GetPerforatingJsonString() => readString("perforating.json");

        public static string GetVinylBladeJsonString() => readString("vinylBlade.json");

        public static string GetStickerCsvString() => readString("sticker.csv");

        /// <summary>
        /// fileName is appended unchanged, so it must include the extension and match the embedded
        /// name exactly.
        /// </summary>
        public static byte[] GetStickerImageData(string fileName) => readBytes("sticker/" + fileName);

        /// <summary>
        /// 形状のSVGファイル（Contents/種類/ファイル名）
        /// </summary>
        public static string GetContentSvgData(string type, string fileName) => readString(type + "/" + fileName);

        public static string GetLicenseString() => readString("license.txt");

        /// <summary>
        /// Reads the same license.txt resource as GetLicenseString.
        /// </summary>
        public static string GetLicenseStringMac() => readString("license.txt");
    }
}
