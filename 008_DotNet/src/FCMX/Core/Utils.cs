/*
 * Converts between protobuf-net objects and byte arrays for the native calls: Serialize builds the
 * input buffer, while Deserialize copies a native result into managed memory, frees it, then
 * decodes it.
 */
using ProtoBuf;
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace FCMX.Core
{
    internal static class Utils
    {
        internal static byte[] ToByte(IntPtr dest, int destLength)
        {
            var rb = new byte[destLength];
            Marshal.Copy(dest, rb, 0, destLength);
            // Frees only after copying, so dest must not be used afterwards.
            NativeMethods.FreeMemory(ref dest);

            return rb;
        }

        internal static byte[] Serialize<T>(T sec)
        {
            byte[] rb = null;

            using (var e = new MemoryStream())
            {
                Serializer.Serialize<T>(e, sec);
                // Rewinds so Read starts at the first serialized byte.
                e.Seek(0, SeekOrigin.Begin);

                rb = new byte[e.Length];
                e.Read(rb, 0, rb.Length);
            }

            return rb;

        }

        internal static T Deserialize<T>( IntPtr dest, int destLength)
        {
            using (MemoryStream d = new MemoryStream(Utils.ToByte(dest, destLength)))
            {
                return Serializer.Deserialize<T>(d);
            }
        }

        internal static byte[] ReadAllBytes(BinaryReader br, long addr)
        {
            br.BaseStream.Seek(addr, SeekOrigin.Begin);
            // Sized from addr to stream end, e.g. length 100, addr 40 gives 60 bytes.
            byte[] ba = new byte[br.BaseStream.Length - addr];
            br.BaseStream.Read(ba, 0, ba.Length);

            return ba;
        }

    }
}
