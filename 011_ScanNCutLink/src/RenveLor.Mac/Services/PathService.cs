using System.IO;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// Mac用 パス管理サービスクラス
    /// </summary>
    public class PathService : IPathService
    {
        /// <summary>
        /// 画像リソースキー文字列から画像のパスを取得する
        /// </summary>
        /// <param name="key">リソースキー</param>
        /// <returns>画像のパス</returns>
        public string GetImagePath(string key)
        {
            return Path.GetFileName(key);
        }
    }
}
