namespace RenveLor.Core.Services
{
    /// <summary>
    /// アプリケーション全体に関連する処理を集約しています。<br/>
    /// </summary>
    public interface IApplicationService
    {
        /// <summary>
        /// アプリケーションを再起動します。<br/>
        /// </summary>
        void Restart();
    }
}
