/*
 * Messenger notification with no payload; subscribers receive only the sender passed to the
 * MvxMessage base.
 */
using MvvmCross.Plugins.Messenger;

namespace RenveLor.Core.MvxMessages
{
    /// <summary>
    /// 単位設定が変更された場合の通知メッセージ。
    /// </summary>
    public class UnitSettingUpdatedMessage : MvxMessage
    {
        public UnitSettingUpdatedMessage(object sender)
            : base(sender)
        {
        }
    }
}
