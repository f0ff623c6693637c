/*
 * Shows view models or windows as modal dialogs attached to a parent window, centred on it and
 * kept inside its screen. ShowWindow stores the window, positions it, hooks WillClose, makes it a
 * child of the parent, records a view with the analytics service and then blocks in the modal loop
 * run by WindowManager. Closing the window, directly or through Dismiss, raises WillClose, which
 * calls StopModal. StopModal retries on the main thread until the closing window is the
 * application's current modal window, so a nested modal above it finishes first.
 */
using MvvmCross.Platform.Core;
using MvvmCross.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using AppKit;
using System;
using System.Threading.Tasks;
using System.Threading;

namespace RenveLor.Mac.Services
{
    public abstract class DialogServiceBase : MvxMainThreadDispatchingObject
    {
        protected MainWindow MainWindow
        {
            get
            {
                return WindowManager.MainWindow;
            }
        }
        /// <summary>
        /// Hops to a thread-pool task before dispatching, so the caller returns at once instead of
        /// waiting for the action to run on the main thread.
        /// </summary>
        protected void BeginInvokeOnMainThread(Action action)
        {
            Task.Run(() =>
            {
                InvokeOnMainThread(action);
            });
        }

        /// <summary>
        /// Wraps the view model's view controller in a titled dialog controller and shows its
        /// window through the overload below.
        /// </summary>
        public nint ShowWindow(MvxViewModel viewModel, string title, NSWindow parent = null)
        {
            var window = new RenveLor.Mac.Views.Windows.GeneralDialogController(ViewUtil.CreateViewController(viewModel), title);

            return ShowWindow(window.Window, parent);
        }

        /// <summary>
        /// メインウィンドウとほかのウィンドウでモーダルループを開始する
        /// </summary>
        /// <param name="window">表示されるウィンドウ</param>
        /// <param name="parent">モーダルループしたいウィンドウ</param>
        /// <param name="releasedWhenClosed">閉じられたとき、廃棄する</param>
        /// <param name="trackView">Google Analyticsで対象ウィンドウを自動検出するか</param>
        public nint ShowWindow(NSWindow window, NSWindow parent = null, bool releasedWhenClosed = true, bool trackView = true)
        {
            // A null window starts no modal loop and yields 0.
            if (window == null)
                return 0;

            // Only the most recently shown window is remembered, so Dismiss closes that one.
            this.window = window;

            // With no explicit parent the app's main window is used; if that is also null, the
            // window is neither positioned nor attached as a child.
            if (parent == null) parent = NSApplication.SharedApplication.MainWindow;

            AdjustWindowFrame(window, parent);

            // This must be hooked before the modal loop starts, because closing the window is what
            // ends the loop.
            window.WillClose += Window_WillClose;

            if (parent != null) parent.AddChildWindow(window, NSWindowOrderingMode.Above);

            if (trackView)
            {
                //Google Analytics viewトラッキング
                Type trackType = window.ContentViewController?.GetType() ?? window.GetType();
                CDI.Resolve<IGoogleAnalyticsService>().TrackView(trackType.ToString());
            }

            return WindowManager.RunModalForWindow(window, releasedWhenClosed);
        }

        protected static void AdjustWindowFrame(NSWindow window, NSWindow parentWindow)
        {
            if (parentWindow != null)
            {
                // 表示位置を指定するの場合、親ウィンドウがある
                CoreGraphics.CGRect parentFrame = parentWindow.Frame;

                // A parent whose Screen is null is on no screen: the main screen's frame becomes
                // the centring base and the clamping below is skipped.
                bool shouldOmitToScreen = parentWindow.Screen != null;

                //親ウィンドウがスクリーン外にいる場合、メインスクリーンを基準にします
                if (!shouldOmitToScreen)
                {
                    parentFrame = NSScreen.MainScreen.Frame;
                }

                //親ウィンドウの中央に表示する
                CoreGraphics.CGRect newFrame = new CoreGraphics.CGRect(
                    (parentFrame.Width - window.Frame.Width) / 2 + parentFrame.X,
                    (parentFrame.Height - window.Frame.Height) / 2 + parentFrame.Y,
                    window.Frame.Width, window.Frame.Height);

                //Frameが親ウィンドウのスクリーンからかぶった場合、もっともいい位置に調整する
                if (shouldOmitToScreen)
                {
                    CoreGraphics.CGRect screenRect = parentWindow.Screen.VisibleFrame;

                    //右
                    if (newFrame.X + newFrame.Width > screenRect.Width + screenRect.X)
                    {
                        newFrame.X = screenRect.Width + screenRect.X - newFrame.Width;
                    }

                    //下
                    if (newFrame.Y + newFrame.Height > screenRect.Height + screenRect.Y)
                    {
                        newFrame.Y = screenRect.Height + screenRect.Y - newFrame.Height;
                    }

                    //左
                    if (newFrame.X < screenRect.Left)
                    {
                        newFrame.X = screenRect.Left;
                    }

                    //上
                    if (newFrame.Y < screenRect.Top)
                    {
                        newFrame.Y = screenRect.Top;
                    }
                }

                window.SetFrame(newFrame, false);
            }
        }

        NSWindow window;

        public void Dismiss()
        {
            if (window != null)
            {
                window.Close();
                window = null;
            }
        }

        void Window_WillClose(object sender, EventArgs e)
        {
            // The sender may be the window itself or a notification carrying it; a weak reference
            // keeps a pending retry from holding the window alive.
            StopModal(new WeakReference<NSWindow>(sender as NSWindow ?? (sender as Foundation.NSNotification)?.Object as NSWindow));
        }

        void StopModal(WeakReference<NSWindow> reference)
        {
            if(reference.TryGetTarget(out NSWindow currentModalWindow))
            {
                // If another modal window is on top, stopping now would end the wrong loop, so the
                // check repeats every 100 ms until this window is the modal one; a collected
                // window ends the retries.
                if(NSApplication.SharedApplication.ModalWindow != currentModalWindow)
                {
                    //子Windowにモードがあれば、モーダルループを終えられないため、モードを終えるまで待つ必要があります
                    Task.Run(() => {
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
