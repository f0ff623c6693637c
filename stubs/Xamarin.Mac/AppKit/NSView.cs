// Plain stand-in for Xamarin.Mac's AppKit.NSView (macOS only).
using System.Collections.Generic;
using Foundation;

namespace AppKit
{
    public class NSView : NSObject
    {
        private readonly List<NSView> subviews = new List<NSView>();

        public NSView[] Subviews
        {
            get { return subviews.ToArray(); }
        }

        public void AddSubview(NSView aView)
        {
            subviews.Add(aView);
        }
    }
}
