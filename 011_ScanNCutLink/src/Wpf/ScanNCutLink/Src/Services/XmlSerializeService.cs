/*
 * Reads and writes objects as XML files with XmlSerializer, each on a thread-pool task so the
 * caller, such as the UI thread, is not blocked while the file is processed; continuations do not
 * resume on the caller's context.
 */
using RenveLor.Core.Services;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;

namespace RenveLor.Wpf.Services
{
    public class XmlSerializeService : IXmlSerializeService
    {
        /// <summary>
        /// xml deserialize 
        /// </summary>
        public async Task<T> DeserializeAsync<T>(string filePath) where T : class
        {
            return await Task.Run(() =>
            {
                T obj = null;
                var xs = new XmlSerializer(typeof(T));
                // A missing path raises FileNotFoundException before any stream is opened.
                if (!File.Exists(filePath))
                {
                    throw new FileNotFoundException();
                }
                using (var fs = new FileStream(filePath, FileMode.Open))
                {
                    // The as T cast yields null rather than throwing if the deserialized object is
                    // not a T.
                    obj = xs.Deserialize(fs) as T;
                }

                return obj;
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// xml serialize 
        /// </summary>
        public async Task SerializeAsync<T>(string filePath, T obj)
        {
            await Task.Run(() =>
            {
                var xs = new XmlSerializer(typeof(T));
                var settings = new XmlWriterSettings()
                {
                    OmitXmlDeclaration = false
                };
                // Creating the writer from a path makes or overwrites the file; disposing it
                // flushes the XML, including the declaration kept by the settings above.
                using (var xw = XmlWriter.Create(filePath, settings))
                {
                    xs.Serialize(xw, obj);
                }
            }).ConfigureAwait(false);
        }
    }
}
