/*
 * Sets up vertical scrolling that others can follow through the clip view's bounds-changed
 * notifications, and sizes the scroll view to whatever view it is placed in.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Scroll view that fills its superview and reports its scrolling (bounds changes of its clip view).
    /// </summary>
    [Register("ScrollTrackedView")]
    public class ScrollTrackedView : NSScrollView
    {
        public ScrollTrackedView()
        {
            Initialize();
        }

        public ScrollTrackedView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ScrollTrackedView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
            HasVerticalScroller = true;
            // Without this the clip view does not post NSView.BoundsChangedNotification, so
            // scrolling would go unreported.
            ContentView.PostsBoundsChangedNotifications = true;
        }

        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            if (Superview != null)
            {
                // The frame is filled once on insertion; the autoresizing mask keeps it matched to
                // later size changes.
                Frame = Superview.Bounds;
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            }
        }
    }
}
