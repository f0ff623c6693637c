/*
 * Opens message dialogs through the inherited ShowWindow. Each call pairs a new view with a new
 * view model that is given this service and the message data. The single-line and multi-line
 * variants differ only in their view and view model types. ShowError hands its error code to an
 * extension helper.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Wpf.Views;

namespace RenveLor.Wpf.Services
{
    public class MessageDialogService : WindowServiceBase, IMessageDialogService
    {
        /// <summary>
        /// メッセージダイアログの表示要求
        /// </summary>
        /// <param name="messageData">表示情報</param>
        public void Show(MessageData messageData)
        {
            ShowWindow(new MessageDialogView(),
                new MessageDialogViewModel(this, messageData), false);
        }

        /// <summary>
        /// エラーメッセージの表示要求
        /// </summary>
        /// <param name="code">エラーコード</param>
        public void ShowError(ErrorCode code)
        {
            // Calls the extension helper in its static form with this instance, so error display
            // goes through the same service.
            MessageDialogServiceExtension.ShowError(this, code);
        }

        /// <summary>
        /// メッセージダイアログの表示要求(メッセージ複数行表示可能なメッセージダイアログ)
        /// </summary>
        /// <param name="messageData">表示情報</param>
        public void ShowMultiLine(MessageData messageData)
        {
            ShowWindow(new MessageMultiLineDialogView(),
                new MessageMultiLineDialogViewModel(this, messageData), false);
        }
    }
}
