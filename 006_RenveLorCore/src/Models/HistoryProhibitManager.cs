/*
 * Suspends history on an IHistoryManager while an instance lives, for use in a using block. The
 * constructor raises ProhibitionStarted and calls Prohibit(true). Dispose calls Unprohibit(true),
 * or Unprohibit(false) after Cancel has run, and then raises ProhibitionEnded.
 */
using ScanCanvas;
using System;

namespace RenveLor.Core.Models
{
    public class HistoryProhibitManager : IDisposable
    {
        /// <summary>
        /// Static, so subscribers hear about every instance.
        /// </summary>
        public static event Action ProhibitionStarted;
        public static event Action ProhibitionEnded;



        private bool shouldCancel = false;

        private IHistoryManager historyManager = null;



        public HistoryProhibitManager(IHistoryManager historyManager)
        {
            ProhibitionStarted?.Invoke();

            this.historyManager = historyManager;
            this.historyManager.Prohibit(true);
        }



        public void Dispose()
        {
            if (shouldCancel)
            {
                historyManager.Unprohibit(false);
            }
            else
            {
                historyManager.Unprohibit(true);
            }

            ProhibitionEnded?.Invoke();
        }

        public void Cancel()
        {
            shouldCancel = true;
        }
    }
}
