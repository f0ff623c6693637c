/*
 * Stores and loads objects as DataContract XML, one whole file at a time.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace CYROVIA
{
    /// <summary>
    /// reads and writes [DataContract] objects as XML files
    /// </summary>
    public static class Serializer
    {
        public static async Task SerializeAsXmlAsync<T>(string filename, T obj)
        {
            using (var stream = new MemoryStream())
            {
                // Serializes into memory first, so a failure while writing the object leaves an
                // existing file untouched.
                new DataContractSerializer(typeof(T)).WriteObject(stream, obj);
                await File.WriteAllBytesAsync(filename, stream.ToArray()).ConfigureAwait(false);
            }
        }

        public static async Task<T> DeserializeFromXmlAsync<T>(string filename)
        {
            // Reads the file completely before parsing. ConfigureAwait(false) lets the rest run
            // off the caller's context.
            byte[] data = await File.ReadAllBytesAsync(filename).ConfigureAwait(false);
            using (var stream = new MemoryStream(data))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
