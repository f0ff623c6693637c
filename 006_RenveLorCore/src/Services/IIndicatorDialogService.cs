using System;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// インジケーターダイアログサービス
    /// </summary>
    public interface IIndicatorDialogService : IWindowService
    {
        /// <summary>
        /// ダイアログを表示します。<br/>
        /// </summary>
        /// <param name="message">表示するメッセージ</param>
        void Show(String message);

        /// <summary>
        /// May return before action completes. The extensions that need a result poll for
        /// completion after calling it.
        /// </summary>
        void Show(string message, Action action);

        /// <summary>
        /// Expected to return only after action has run, because the extensions read its result
        /// right away.
        /// </summary>
        void ShowSynchronously(string message, Action action);

        /// <summary>
        /// ダイアログ表示中にメッセージを更新します。
        /// </summary>
        /// <param name="message"></param>
        void UpdateMessage(string message);
    }
}
