/*
 * Reads and writes objects of any type as XML files with XmlSerializer. Each operation runs on a
 * thread-pool task, so callers can await it without blocking. Continuations are not marshalled
 * back to the caller's context.
 */
using RenveLor.Core.Services;
using RenveLor.Core.Managers;
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using System.Xml;

namespace RenveLor.Mac.Services
{
    public class XmlSerializeService:IXmlSerializeService
    {
        public XmlSerializeService ()
        {
        }

        public async Task<T> DeserializeAsync<T>(string filePath) where T : class
        {
            return await Task.Run(()=>
            {
                T obj = null;
                XmlSerializer serializer = new XmlSerializer(typeof(T));

                //ファイルが存在しているかチェック
                if(!System.IO.File.Exists(filePath)){
                    throw new System.IO.FileNotFoundException();
                }

                using (System.IO.FileStream f = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
                using (XmlReader r = XmlReader.Create(f, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                {
                    obj = serializer.Deserialize(r) as T;
                }

                return obj;
            }
            ).ConfigureAwait(false);
        }

        public async Task SerializeAsync<T>(string filePath, T obj)
        {
            await Task.Run(()=>
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlWriterSettings ws = new XmlWriterSettings();
                ws.OmitXmlDeclaration = false;

                // XmlWriter.Create with a path creates the file or overwrites an existing one.
                using (XmlWriter w = XmlWriter.Create(filePath, ws))
                {
                    serializer.Serialize(w, obj);
                }
            }
            ).ConfigureAwait(false);
        }
    }
}
