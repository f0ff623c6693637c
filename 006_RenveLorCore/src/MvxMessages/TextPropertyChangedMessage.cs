/*
 * Notification with no payload; it carries only the sender given to MvxMessage.
 */
using MvvmCross.Plugins.Messenger;

namespace RenveLor.Core.MvxMessages
{
    public class TextPropertyChangedMessage : MvxMessage
    {
        public TextPropertyChangedMessage(object sender)
            : base(sender)
        {
        }
    }
}
