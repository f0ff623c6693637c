/*
 * Messenger notification with no payload; subscribers get only the sender passed to the MvxMessage
 * base.
 */
using MvvmCross.Plugins.Messenger;

namespace RenveLor.Core.MvxMessages
{
    /// <summary>
    /// ファイルの状態が更新された場合の通知メッセージ。
    /// </summary>
    public class FileStateUpdatedMessage : MvxMessage
    {
        public FileStateUpdatedMessage(object sender)
            : base(sender)
        {
        }
    }
}
