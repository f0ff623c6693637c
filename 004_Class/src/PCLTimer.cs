using System;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;

namespace CYROVIA
{
    /// <summary>
    /// A timer for Portable Class Library.
    /// </summary>
    public class PCLTimer : CancellationTokenSource
    {
        /// <summary>
        /// Specify when callback is not repeated.
        /// </summary>
        public const int NotRepeat = -1;

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Threading.Timer"/> class, using a 32-bit 
        /// signed integer to measure time intervals.
        /// </summary>
        /// <param name="callback">A System.Threading.TimerCallback delegate representing a method to be executed.</param>
        /// <param name="state">An object containing information to be used by the callback method, or null.</param>
        /// <param name="millisecondsDueTime">The amount of time to delay before the callback parameter invokes its methodInfo.
        /// Specify System.Threading.Timeout.Infinite to prevent the timer from starting. 
        /// Specify zero (0) to start the timer immediately.</param>
        /// <param name="millisecondsPeriod">The time interval between invocations of the callback methodInfo, 
        /// or System.Threading.Timeout.Infinite to disable periodic signaling.</param>
        /// <param name="waitForCallbackBeforeNextPeriod">Specify True if you want callback is completed before next period.  Otherwise,
        /// If next period comes, callback is called regardless.</param>
        /// <exception cref="T:System.ArgumentException">The value of dueTime or period
        /// is negative and not equal to System.Threading.Timeout.Infinite.</exception>
        public PCLTimer(Action<object> callback, object state, int millisecondsDueTime, int millisecondsPeriod,
            bool waitForCallbackBeforeNextPeriod = false)
        {
            // A negative due time always throws, Timeout.Infinite (-1) included, so the first
            // callback is always scheduled.
            if (millisecondsDueTime < 0)
                throw new ArgumentException("Argument millisecondsDueTime must be greater than or equal to 0.");
            // The period must be NotRepeat (-1) or positive; zero and other negatives throw.
            if ((millisecondsPeriod != NotRepeat) && (millisecondsPeriod <= 0))
                throw new ArgumentException("Argument millisecondsPeriod must be greater than 0.");

            // The continuation runs only if the first delay completed. Cancelling or disposing
            // before then means the callback never runs at all.
            Task.Delay(millisecondsDueTime, Token).ContinueWith(async (t, s) =>
            {
                Stopwatch stopWatch = new Stopwatch();
                // This is the target time for the next call, measured from the loop start. Delays
                // aim at it so they don't drift: with period 100 and 30 ms spent, the wait is 70.
                long dueTime = 0;
                stopWatch.Start();
                Tuple<Action<object>, object> tuple = (Tuple<Action<object>, object>) s;
                while (!IsCancellationRequested)
                {
                    dueTime += millisecondsPeriod;

                    if (waitForCallbackBeforeNextPeriod)
                    {
                        // The clock is paused while awaiting the callback, so its run time is
                        // excluded. The next call comes a full period after the callback ends.
                        stopWatch.Stop();
                        await Task.Run(() => { tuple.Item1(tuple.Item2); }).ConfigureAwait(false);
                        stopWatch.Start();
                    }
                    else
                    {
                        // Fire and forget: calls can overlap when the callback outlasts the
                        // period, and its exceptions are never observed.
                        Task.Run(() => { tuple.Item1(tuple.Item2); }); //Ignore warning. it is correct code.
                    }

                    // With NotRepeat, the loop stops after one call, before dueTime (-1) is used.
                    if (millisecondsPeriod == NotRepeat)
                        break;

                    // Checked again because cancellation may arrive while the callback runs.
                    if (IsCancellationRequested)
                        break;

                    // A value of zero or less means the loop is behind schedule. The next call
                    // then runs at once, so missed periods run back to back.
                    long elapsedTime = dueTime - stopWatch.ElapsedMilliseconds;
                    if (elapsedTime > 0)
                        await Task.Delay((int)elapsedTime, Token).ConfigureAwait(false);
                }
            }, Tuple.Create(callback, state), CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.Default); //Ignore warning. it is correct code.
        }
        #endregion

        /// <summary>
        /// Release the resources
        /// </summary>
        /// <param name="disposing">Specify true if calling from Dispose.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling ends the loop at its next check or pending delay.
                Cancel();
            }

            base.Dispose(disposing);
        }
    }
}
