// Stands in for MvvmCross's Messenger plugin (not served here): base of messages.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            if (sender == null)
            {
                throw new ArgumentNullException("sender");
            }
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
