// Plain stand-in for Xamarin.Mac's AppKit.NSViewController (macOS only): the view loads from the controller's nib
// on first use, then ViewDidLoad; appearing and disappearing follow the window.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSViewController : NSResponder
    {
        private NSView view;

        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        public NSViewController(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// The bundle argument is ignored in this stub; AppKit looks for the nib in that bundle, or
        /// in the main bundle when it is null.
        /// </summary>
        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
        {
            NibName = nibNameOrNull;
        }

        public string NibName { get; private set; }

        public virtual string Title { get; set; }

        public NSObject RepresentedObject { get; set; }

        public CGSize PreferredContentSize { get; set; }

        public NSViewController PresentingViewController { get; private set; }

        public bool IsViewLoaded => view != null;

        public NSView View
        {
            get
            {
                if (view == null)
                {
                    LoadView();
                    if (view != null)
                    {
                        view.NextResponder = this;
                        view.ViewController = this;
                    }
                    ViewDidLoad();
                }
                return view;
            }
            set
            {
                view = value;
                if (value != null)
                {
                    value.NextResponder = this;
                    value.ViewController = this;
                }
            }
        }

        public virtual void LoadView()
        {
            // no nib name: the nib named after the controller's class, as AppKit looks for it
            view = NibLoader.LoadView(NibName ?? GetType().GetCustomAttributes(typeof(RegisterAttribute), false).OfType<RegisterAttribute>().FirstOrDefault()?.Name ?? GetType().Name, this);
        }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewDidAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }

        public virtual void ViewDidDisappear()
        {
        }

        // AppKit tells the controller of each view that comes onto or leaves a window on screen, outer views first
        internal static void Tell(NSView view, Action<NSViewController> appearance)
        {
            if (view == null)
            {
                return;
            }
            if (view.ViewController != null)
            {
                appearance(view.ViewController);
            }
            foreach (var sub in view.Subviews)
            {
                Tell(sub, appearance);
            }
        }

        public virtual void ViewWillLayout()
        {
        }

        public virtual void ViewDidLayout()
        {
        }

        /// <summary>
        /// This stub closes the view's window however the controller was presented; AppKit
        /// dismisses the controller from its presenter.
        /// </summary>
        public void DismissController(NSObject sender)
        {
            View.Window?.Close();
        }

        public void PresentViewControllerAsModalWindow(NSViewController viewController)
        {
            var window = new NSWindow { ContentViewController = viewController };
            viewController.PresentingViewController = this;
            NSApplication.SharedApplication.RunModalForWindow(window);
        }
    }
}
