/*
 * Shared base for Mac dialog services that shows a window as a modal child of a parent, placed
 * over that parent. ShowWindow records the window for Dismiss, subscribes Window_WillClose and
 * then enters the modal run. On close, StopModal waits on the main thread until the closing window
 * is the application's modal window before stopping the session.
 */
using System;
using MvvmCross.Platform.Core;
using MvvmCross.Core.ViewModels;
using AppKit;
using RenveLor.Mac.Utils;
using CoreGraphics;
using Foundation;
using System.Threading.Tasks;
using RenveLor.Mac.Views.Windows;
using RenveLor.Mac.Views;
using RenveLor.Core.Models;
using System.Diagnostics;
using System.Threading;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    public abstract class DialogServiceBase : MvxMainThreadDispatchingObject
    {

        /// <summary>
        /// Most recently shown window. Each ShowWindow overwrites it, and Dismiss closes only this
        /// one.
        /// </summary>
        NSWindow window;

        protected void BeginInvokeOnMainThread(Action action)
        {
			// Queues the action through the thread pool, so the caller returns at once even when
			// it is already on the main thread.
			Task.Run(() => {
				base.InvokeOnMainThread(action);
			});
        }

        protected MainWindow MainWindow
        {
            get
            {
                return WindowManager.MainWindow;
            }
        }

        /// <summary>
        /// Each ViewModels except main window must show in the different windows, 
        /// because we can not create any IMvxView windows not derived from MainWindow.
        /// </summary>
        /// <returns>Modal dialog's return value</returns>
        /// <param name="viewModel">View model.</param>
        /// <param name="parent">Parent.</param>
        public nint ShowWindow(MvxViewModel viewModel, NSWindow parent = null)
        {
            GeneralDialogController controller = new GeneralDialogController(ViewUtil.CreateViewController(viewModel));
            return ShowWindow(controller.Window, parent);
        }

        protected bool CheckCaller(string caller)
        {
            // Walks every frame of the current stack and compares the declaring type's simple
            // name, without namespace, to caller.
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame[] stf = st.GetFrames();
            foreach(StackFrame frame in stf)
            {
                if (frame.GetMethod().DeclaringType.Name == caller)
                {
                    return true;
                }
            }
            return false;
        }

        public nint ShowWindow(MvxViewModel viewModel, string title, NSWindow parent = null)
        {
            return ShowWindow(new GeneralDialogController(ViewUtil.CreateViewController(viewModel), title).Window, parent);
        }

        // 引数で指定された Window を 指定された Window をparent(指定無い場合はアプリのmain windowでShowDialog)を の親にしてShowDialog する
        public nint ShowWindow(NSWindow window, NSWindow parent = null, bool releasedWhenClosed = true, bool trackView = true, bool onlyOnMainWindow = false, bool isAlwaysForeground = false)
        {

            if (window == null)
            {
                return 0;
            }

            if (onlyOnMainWindow)
            {
                parent = MainWindow;
            }
            if (isAlwaysForeground)
            {
                window.Level = NSWindowLevel.Floating;
            }

            this.window = window;

            if (parent == null)
            {
                // A null parent falls back to the application's current main window, then to
                // WindowManager.MainWindow; parent stays null if both are null.
                parent = NSApplication.SharedApplication.MainWindow ?? MainWindow;
            }

            AdjustWindowFrame(window, parent);

            // The close handler is attached before the modal run starts, since closing the window
            // is what stops the modal session.
            window.WillClose += Window_WillClose;


            if (parent != null)
            {
                parent.AddChildWindow(window, NSWindowOrderingMode.Above);
            }

            if (trackView)
            {
                // Analytics gets the content view controller's type name, or the window's own type
                // when it has no content view controller.
                var viewType = window.ContentViewController?.GetType() ?? window.GetType();

                CDI.Resolve<IGoogleAnalyticsService>().TrackView(viewType.ToString());
            }

            return WindowManager.RunModalForWindow(window, releasedWhenClosed);

        }


        protected static void AdjustWindowFrame(NSWindow window, NSWindow parentWindow)
        {
            if (parentWindow != null)
            {
                // Despite its name, screenFrame holds the parent window's frame, so the dialog is
                // centred over the parent. Only a parent without a screen falls back to the main
                // screen's frame, and that case skips clamping.
                var screenFrame = parentWindow.Frame;

                // if Window still not set, use main
                bool useScreen = parentWindow.Screen != null;
                if (!useScreen)
                {
                    //NOTE: Frameを使った計算では補正込みの値か取れない。本来であればScreenFrameを使いたかった。
                    screenFrame = NSScreen.MainScreen.Frame;
                }

                // centering on screen visible frame
                var targetFrame = new CGRect((screenFrame.Width - window.Frame.Width) / 2 + screenFrame.X,
                                             (screenFrame.Height - window.Frame.Height) / 2 + screenFrame.Y,
                                             window.Frame.Width, window.Frame.Height);

                // Example: a parent at (100, 100) sized 800 by 600 with a 400 by 300 dialog gives
                // the origin (100 + 200, 100 + 150) = (300, 250).
                if (useScreen)
                {
                    // keep inside of screen
                    var visibleFrame = parentWindow.Screen.VisibleFrame;
                    if (targetFrame.X + targetFrame.Width > visibleFrame.Width + visibleFrame.X)
                    {
                        targetFrame.X = visibleFrame.Width + visibleFrame.X - targetFrame.Width;
                    }
                    if (targetFrame.Y + targetFrame.Height > visibleFrame.Height + visibleFrame.Y)
                    {
                        targetFrame.Y = visibleFrame.Height + visibleFrame.Y - targetFrame.Height;
                    }
                    // The far edges are corrected before the near ones, so a dialog larger than
                    // the visible frame ends up at the visible frame's X and Y origin.
                    if (targetFrame.X < visibleFrame.Left)
                    {
                        targetFrame.X = visibleFrame.Left;
                    }
                    if (targetFrame.Y < visibleFrame.Top)
                    {
                        targetFrame.Y = visibleFrame.Top;
                    }
                }


                // keep size for autolayout (see also IMvxWindow.IView)
                window.SetFrame(targetFrame, false);
            }
        }

        public void Dismiss()
        {
            if (window != null)
            {
                // Close is queued on the main thread and the field is cleared at once, so a second
                // Dismiss does nothing.
                window.BeginInvokeOnMainThread(window.Close);
                window = null;
            }
        }

        /// <summary>
        /// The sender may be the window itself or a notification carrying it. The weak reference
        /// keeps the retry loop from holding the window alive.
        /// </summary>
        private void Window_WillClose(object sender, EventArgs e)
        {
            // terminate modal runloop
            StopModal(new WeakReference<NSWindow>(sender as NSWindow ?? (sender as NSNotification)?.Object as NSWindow));
        }

        private void StopModal(WeakReference<NSWindow> reference)
        {
            if (reference.TryGetTarget(out NSWindow window))
            {
                // While another window is modal, this retries every 100 ms on the main thread
                // until this window becomes modal or has been collected. StopModal then ends the
                // current modal session.
                if (NSApplication.SharedApplication.ModalWindow != window)
                {
                    Task.Run(() =>
                    {
                        Thread.Sleep(100);
                        InvokeOnMainThread(() => StopModal(reference));
                    });
                    return;
                }
                NSApplication.SharedApplication.StopModal();
            }
        }
    }
}
