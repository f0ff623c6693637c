/*
 * Pumps the current dispatcher's queue by pushing a nested frame that a Background-priority
 * callback then ends.
 */
using System.Windows;
using System.Windows.Threading;

namespace ScanCanvas.Messages
{
    ///
    /// Event.
    ///
    public class Events :
        IEvents
    {
        ///
        /// To dipatch events.
        ///
        public void DoEvents()
        {
            DispatcherFrame currentFrame = new DispatcherFrame();

            // Background is lower than input and render priority, so pending work at those levels
            // runs before the frame exits.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrames), currentFrame);

            System.Windows.Threading.Dispatcher.PushFrame(currentFrame);
        }

        public object ExitFrames(object f)
        {
            ((DispatcherFrame)f).Continue = false;

            return null;
        }
    }
}
