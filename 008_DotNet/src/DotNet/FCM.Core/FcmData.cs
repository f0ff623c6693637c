using Fcmcore;
using ProtoBuf;
using System.IO;

namespace FCM.Core
{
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
            {
                // past the identifier (#FCM)
                stream.Position = 4;
                return Serializer.Deserialize<LoadFcmData>(stream);
            }
        }
    }
}
