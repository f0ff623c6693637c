/*
 * Messenger notification that says which view (a ControlModeTypes value) changed dock state and
 * whether it is now floating; both values are set in the constructor and stay publicly settable.
 */
using RenveLor.Core.Services;
using MvvmCross.Plugins.Messenger;

namespace RenveLor.Core.MvxMessages
{
    public class DockFloatMessage : MvxMessage
    {
        public DockFloatMessage(object sender, ControlModeTypes type, bool isFloat) : base(sender)
        {
            this.ViewType = type;
            this.IsFloated = isFloat;
        }

        /// <summary>
        /// 対象ビューの種類を取得、設定する
        /// </summary>
        public ControlModeTypes ViewType { get; set; }

        /// <summary>
        /// フロート状態かどうかを取得、設定する
        /// </summary>
        public bool IsFloated { get; set; }
    }
}
