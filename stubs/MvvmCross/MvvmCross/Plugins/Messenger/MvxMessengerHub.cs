// Stands in for MvvmCross's Messenger plugin (not served here): weak subscriptions (the token holds
// the action), delivery on the publishing thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugins.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        private readonly Dictionary<Type, Dictionary<Guid, WeakReference>> subscriptions = new Dictionary<Type, Dictionary<Guid, WeakReference>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            var id = Guid.NewGuid();
            lock (subscriptions)
            {
                Dictionary<Guid, WeakReference> ofType;
                if (!subscriptions.TryGetValue(typeof(TMessage), out ofType))
                {
                    subscriptions[typeof(TMessage)] = ofType = new Dictionary<Guid, WeakReference>();
                }
                // No subscriber-change message is published when subscriptions change, while
                // MvvmCross's hub publishes an MvxSubscriberChangeMessage.
                ofType[id] = new WeakReference(deliveryAction);
            }
            return new MvxSubscriptionToken(id, () => Unsubscribe<TMessage>(id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            Unsubscribe<TMessage>(subscriptionToken.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }
            var actions = new List<Action<TMessage>>();
            lock (subscriptions)
            {
                Dictionary<Guid, WeakReference> ofType;
                if (!subscriptions.TryGetValue(typeof(TMessage), out ofType))
                {
                    return;
                }
                foreach (var pair in ofType.ToList())
                {
                    var action = pair.Value.Target as Action<TMessage>;
                    if (action == null)
                    {
                        ofType.Remove(pair.Key);
                    }
                    else
                    {
                        actions.Add(action);
                    }
                }
            }
            foreach (var action in actions)
            {
                action(message);
            }
        }

        private void Unsubscribe<TMessage>(Guid id)
        {
            lock (subscriptions)
            {
                Dictionary<Guid, WeakReference> ofType;
                if (subscriptions.TryGetValue(typeof(TMessage), out ofType))
                {
                    ofType.Remove(id);
                }
            }
        }
    }
}
