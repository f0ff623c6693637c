// Plain stand-in for Xamarin.Mac's AppKit.NSApplicationDelegate (macOS only).
using Foundation;

namespace AppKit
{
    public class NSApplicationDelegate : NSObject, INSApplicationDelegate
    {
    }
}
