using RenveLor.Core.Models;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// メッセージダイアログサービス
    /// </summary>
    public interface IMessageDialogService : IWindowService
    {
        /// <summary>
        /// ダイアログを表示します。<br/>
        /// </summary>
        /// <param name="messageData"></param>
        void Show(MessageData messageData);

        /// <summary>
        /// エラーメッセージを表示します。<br/>
        /// </summary>
        /// <param name="code">表示するメッセージの識別子</param>
        void ShowError(ErrorCode code);

        /// <summary>
        /// Takes the same input as Show, for messages whose text spans several lines.
        /// </summary>
        void ShowMultiLine(MessageData messageData);
    }
}
