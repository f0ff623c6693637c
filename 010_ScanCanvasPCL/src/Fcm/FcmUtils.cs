/*
 * Turns raw label bytes into text.
 */
using System.Linq;
using System.Text;

namespace ScanCanvas.Fcm
{
    public static class FcmUtils
    {
        /// <summary>
        /// Null or empty input gives an empty string. Otherwise every zero byte, wherever it is, is
        /// dropped and the rest is decoded as UTF-8, so 0x41 0x00 0x42 gives "AB".
        /// </summary>
        public static string BytesToString(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
            {
                return "";
            }
            var b = bytes.Where(n => n != 0x00).Select(n => n).ToArray();
            return Encoding.UTF8.GetString(b, 0, b.Count());
        }    
    }
}
