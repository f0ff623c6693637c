/*
 * An MvvmCross messenger message that carries nothing except its sender.
 */
using MvvmCross.Plugins.Messenger;
namespace RenveLor.Mac.MvxMessages
{
    public class ControlModeMessage : MvxMessage
    {
        public ControlModeMessage(object sender) : base(sender) { }
    }
}
