using CYROVIA;

namespace RenveLor.Core.Models
{
    /// <summary>
    /// ログの出力種別
    /// </summary>
    public static class TrackingInformation
    {
        /// <summary>
        /// アプリケーション障害（重大ログとして出力）
        /// </summary>
        public const uint ApplicationFaultEmail = LogOutput.TypeCritical;
    }
}
