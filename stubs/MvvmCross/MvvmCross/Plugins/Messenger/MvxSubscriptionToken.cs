// Stands in for MvvmCross's Messenger plugin (not served here): keeps a subscription's action alive;
// disposing it unsubscribes.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action disposeMe;
        private readonly object[] dependentObjects;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            this.disposeMe = disposeMe;
            this.dependentObjects = dependentObjects;
        }

        public Guid Id { get; private set; }

        public void Dispose()
        {
            disposeMe();
        }
    }
}
