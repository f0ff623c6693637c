/*
 * Deserializes an XML string into T with XmlSerializer, returning null instead of throwing on any
 * failure.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RenveLor.Core.Utils
{
    public class XmlSerializeUtil
    {
        public static T LoadFromString<T>(object xml) where T : class
        {
            try
            {
                // Null or non-string input returns null without any parsing.
                if (xml == null || !(xml is string))
                {
                    return default(T);
                }

                T returnValue = default(T);

                XmlSerializer serializer = new XmlSerializer(typeof(T));
                // DTD processing is prohibited, so a document containing a DOCTYPE makes the
                // reader throw, and the catch turns that into null.
                using (StringReader reader = new StringReader((string)xml))
                using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                {
                    returnValue = serializer.Deserialize(xmlReader) as T;
                }

                return returnValue;
            }
            catch (Exception)
            {
                return default(T);
            }
        }
    }
}
