// Plain stand-in for Xamarin.Mac's AppKit.NSWindow (macOS only).
using Foundation;

namespace AppKit
{
    public class NSWindow : NSObject
    {
        public NSView ContentView { get; set; } = new NSView();

        public NSViewController ContentViewController { get; set; }

        public bool IsVisible { get; set; }

        public void MakeKeyAndOrderFront(NSObject sender)
        {
            IsVisible = true;
        }
    }
}
