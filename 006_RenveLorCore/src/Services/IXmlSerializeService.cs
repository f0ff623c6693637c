/*
 * Reads and writes objects as XML files asynchronously; DeserializeAsync accepts only reference
 * types.
 */
using System.Threading.Tasks;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 設定ファイル(XML)の読み書き
    /// </summary>
    public interface IXmlSerializeService
    {
        Task<T> DeserializeAsync<T>(string filePath) where T : class;

        Task SerializeAsync<T>(string filePath, T obj);
    }
}
