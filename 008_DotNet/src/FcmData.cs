using Fcmcore;
using ProtoBuf;
using System.IO;

namespace FCM.Core
{
    /// <summary>
    /// Reader for .fcm files: a binary header ends in a thumbnail, and a protobuf message follows
    /// it.
    /// </summary>
    public static class FcmData
    {
        /// <summary>
        /// .fcm coordinates per mm (1 unit = 10 um)
        /// </summary>
        public const double UNIT_UM = 100;

        /// <summary>
        /// read .fcm data
        /// </summary>
        public static LoadFcmData FromFCM(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream))
            {
                // past the header, as ThumbnailProvider walks it: #FCM, version, file length, header length, 8 bytes,
                // three comments (a count byte, then count x 2 bytes), cut data Id, the thumbnail's length, the thumbnail
                reader.ReadBytes(24);
                for (int i = 0; i < 3; i++)
                {
                    // The count is a single byte with 2 bytes per entry, so the skip ranges from 0
                    // to 510 bytes.
                    reader.ReadBytes(reader.ReadByte() * 2);
                }
                reader.ReadBytes(2);
                reader.ReadBytes(reader.ReadInt32());
                // Deserialize reads from the current position to the end of the stream. Everything
                // after the thumbnail must be the protobuf body.
                return Serializer.Deserialize<LoadFcmData>(stream);
            }
        }
    }
}
