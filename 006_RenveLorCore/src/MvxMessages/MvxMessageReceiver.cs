/*
 * Holds one messenger subscription for message type T: the constructor subscribes through the
 * messenger resolved from Mvx, each message goes to the given callback, and the finalizer
 * unsubscribes with the stored token.
 */
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System;

namespace RenveLor.Core.MvxMessages
{
    public class MvxMessageReceiver<T> where T : MvxMessage
    {
        private MvxSubscriptionToken token;
        private Action<T> ActionOnReceiveMessage;

        public MvxMessageReceiver(Action<T> actionOnReceiveMessage)
        {
            ActionOnReceiveMessage = actionOnReceiveMessage;

            token = Mvx.Resolve<IMvxMessenger>()
                .Subscribe<T>(ReceiveMessageHandler);
        }

        protected virtual void ReceiveMessageHandler(T message)
        {
            // With a null callback, received messages do nothing.
            ActionOnReceiveMessage?.Invoke(message);
        }

        ~MvxMessageReceiver()
        {
            Mvx.Resolve<IMvxMessenger>().Unsubscribe<T>(token);
        }
    }
}
