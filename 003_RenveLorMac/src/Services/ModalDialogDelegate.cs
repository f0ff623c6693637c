/*
 * Closes out the modal session of one window and then brings the application's other visible
 * windows back to the front. On close, the delegate stops modal mode for its window and raises
 * every other visible window. A change of screen reorders all visible windows in the same way.
 */
using AppKit;
using RenveLor.Core.Utils;
using Foundation;
using System;
using System.Threading.Tasks;

namespace RenveLor.Mac.Services
{
    public class ModalDialogDelegate : NSWindowDelegate
    {
        /// <summary>
        /// The window is held weakly; once it is collected, StopModal only writes a log entry.
        /// </summary>
        private readonly WeakReference<NSWindow> windowWeakReference;
        public override void DidChangeScreen(NSNotification notification)
        {
            OrderWindws(null);
        }

        public ModalDialogDelegate(NSWindow window)
            : base()
        {
            windowWeakReference = new WeakReference<NSWindow>(window);
        }
        public override void WillClose(NSNotification notification)
        {
            StopModal();
            OrderWindws(notification.Object as NSWindow);
        }

        public static void OrderWindws(NSWindow closingWindow)
        {
            foreach (NSWindow win in NSApplication.SharedApplication.Windows)
            {
                // The closing window is skipped because it is still visible while WillClose runs.
                if (win != closingWindow && win.IsVisible)
                {
                    win.MakeKeyAndOrderFront(null);
                    win.OrderWindow(NSWindowOrderingMode.Above, 0);
                }
            }
        }

        private void StopModal()
        {
            NSWindow window;
            if (windowWeakReference.TryGetTarget(out window))
            {
                if (window != NSApplication.SharedApplication.ModalWindow)
                {
                    // The window is not yet the modal window, so this waits 100 ms off the main
                    // thread, logs, and then tries again on the main thread. It repeats until the
                    // window becomes the modal window.
                    Task.Run(() =>
                    {
                        System.Threading.Thread.Sleep(100);
                        LogOutputUtil.WriteAsync(CYROVIA.LogOutput.Event.Detail, "Modal", "Waiting modal thread finished.", 4).Wait();

                        InvokeOnMainThread(() => { StopModal(); });
                    });
                    return;
                }
                
                // Modal mode ends only when this window is the current modal window.
                NSApplication.SharedApplication.StopModal();
                return;
            }

            LogOutputUtil.WriteAsync(CYROVIA.LogOutput.Event.Detail, "Modal", "weak reaference dead.", 4).Wait();
        }
    }
}
