// Plain stand-in for the macOS main run loop (macOS only): calls made from other threads wait in a queue
// that the application's loop runs; with no loop running they run at once.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
    public static class MainThread
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static Thread thread;

        public static bool IsMain => thread == null || Thread.CurrentThread == thread;

        // the host's loop calls this once on the thread that becomes the main thread
        public static void Attach()
        {
            thread = Thread.CurrentThread;
        }

        public static void Invoke(Action action)
        {
            if (IsMain)
            {
                action();
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                queue.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
                if (error != null)
                {
                    throw error;
                }
            }
        }

        public static void BeginInvoke(Action action)
        {
            if (thread == null)
            {
                action();
                return;
            }
            queue.Add(action);
        }

        // runs the next call that waits in the queue (waiting up to timeout for one); false: none came
        public static bool RunOne(int timeoutMilliseconds)
        {
            Action action;
            if (!queue.TryTake(out action, timeoutMilliseconds))
            {
                return false;
            }
            action();
            return true;
        }
    }
}

namespace Foundation
{
    public class NSRunLoop : NSObject
    {
        public static NSRunLoop Current { get; } = new NSRunLoop();

        public static NSRunLoop Main => Current;

        // runs the calls waiting for the main thread
        public void RunUntil(NSDate date)
        {
            // The date is ignored, unlike Xamarin.Mac, where RunUntil runs the loop until that
            // date; here only the calls already queued run.
            while (MainThread.RunOne(0))
            {
            }
        }
    }
}
