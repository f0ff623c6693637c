/*
 * Builds a byte buffer by appending, in a fixed order, a text header, a mode integer, a zero
 * block, a constant byte table, the thumbnail length and bytes, and a closing tag with an integer.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ScanCanvas.Tiling
{
    public static class BinFile
    {
        public static byte[] Create(byte[] thumbnailData, bool isRoll)
        {
            var ret = new List<byte>();

            ret.AddRange(Encoding.UTF8.GetBytes("#BIN0100"));
            // Writes 3 when isRoll is true and 1 otherwise, as a 4-byte integer in the machine's
            // byte order.
            ret.AddRange(BitConverter.GetBytes(isRoll ? 3 : 1));
            ret.AddRange(new byte[12]);
            ret.AddRange(new byte[] { 0x01, 0x20, 0x00, 0x01, 0x20, 0x00, 0x01, 0x20, 0x00, 0x00, 0x00 });
            // The length prefix tells a reader where the thumbnail bytes end.
            ret.AddRange(BitConverter.GetBytes(thumbnailData.Length));
            ret.AddRange(thumbnailData);
            ret.AddRange(Encoding.UTF8.GetBytes("1APP"));
            ret.AddRange(BitConverter.GetBytes(100));

            return ret.ToArray();
        }
    }
}
