// Stands in for MvvmCross (not served here): dispatcher over the main thread's SynchronizationContext.
// Without a context, or on the main thread, the action runs at once.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Core
{
    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher, IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext context;
        private readonly int mainThreadId;

        public MvxMainThreadDispatcher(SynchronizationContext context)
        {
            this.context = context;
            mainThreadId = Environment.CurrentManagedThreadId;
        }

        public bool IsOnMainThread
        {
            get { return context == null || Environment.CurrentManagedThreadId == mainThreadId; }
        }

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                Run(action, maskExceptions);
            }
            else
            {
                context.Post(_ => Run(action, maskExceptions), null);
            }
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                Run(action, maskExceptions);
                return Task.CompletedTask;
            }
            var completion = new TaskCompletionSource<bool>();
            context.Post(_ =>
            {
                try
                {
                    Run(action, maskExceptions);
                    completion.SetResult(true);
                }
                catch (Exception e)
                {
                    completion.SetException(e);
                }
            }, null);
            return completion.Task;
        }

        private static void Run(Action action, bool maskExceptions)
        {
            if (!maskExceptions)
            {
                action();
                return;
            }
            try
            {
                action();
            }
            catch (Exception e)
            {
                MvxTrace.Error("Exception masked on the main thread: " + e);
            }
        }
    }
}
