using Fcmxcore;
using System;

namespace FCMX.Core
{
    public static class FCMXDLL
    {
      
        /// <summary>
        /// format FCMXData to xml string
        /// </summary>
        /// <param name="sec">FCMXData</param>
        /// <returns>xml string</returns>
        public static string ToXml(Fcmxcore.FcmxData sec)
        {
            // The native side takes and returns protobuf-encoded FcmxData, and the XML result
            // comes back in its Data field.
            var ba = Utils.Serialize<Fcmxcore.FcmxData>(sec);
            var data = IntPtr.Zero;
            var datalength = 0;
            NativeMethods.Fcmx_ToXml(ba, ba.Length, ref data, ref datalength);

            // Deserialize copies the native buffer and then frees it, so data must not be read
            // after this call.
            return Utils.Deserialize<Fcmxcore.FcmxData>(data, datalength).Data;
        }


        /// <summary>
        /// format xml string to FCMXData
        /// </summary>
        /// <param name="xml">xml string</param>
        /// <returns>FCMXData</returns>
        public static Fcmxcore.FcmxData FromXml(string xml)
        {

            // The XML is wrapped in the Data field of an FcmxData message before it is passed to
            // the native call.
            var ba = Utils.Serialize(new Fcmxcore.FcmxData() { Data = xml });
            var data = IntPtr.Zero;
            var datalength = 0;
            NativeMethods.Fcmx_FromXml(ba, ba.Length, ref data, ref datalength);

            return Utils.Deserialize<Fcmxcore.FcmxData>(data, datalength);
        }
    }
}
