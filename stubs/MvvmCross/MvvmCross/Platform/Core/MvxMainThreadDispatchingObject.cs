// Stands in for MvvmCross (not served here): base giving InvokeOnMainThread through the registered dispatcher.
using System;
using MvvmCross.Platform;

namespace MvvmCross.Platform.Core
{
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            IMvxMainThreadDispatcher dispatcher;
            if (Mvx.IoCProvider.TryResolve(out dispatcher))
            {
                dispatcher.RequestMainThreadAction(action, maskExceptions);
            }
            else
            {
                action();
            }
        }
    }
}
