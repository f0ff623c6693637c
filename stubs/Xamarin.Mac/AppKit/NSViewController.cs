// Plain stand-in for Xamarin.Mac's AppKit.NSViewController (macOS only): View loads on first use, then ViewDidLoad.
using System;
using Foundation;

namespace AppKit
{
    public class NSViewController : NSObject
    {
        private NSView view;

        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        public NSViewController(NSCoder coder)
        {
        }

        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
        {
            NibName = nibNameOrNull;
        }

        public string NibName { get; private set; }

        public NSView View
        {
            get
            {
                if (view == null)
                {
                    LoadView();
                    ViewDidLoad();
                }
                return view;
            }
            set { view = value; }
        }

        public virtual void LoadView()
        {
            view = new NSView();
        }

        public virtual void ViewDidLoad()
        {
        }
    }
}
