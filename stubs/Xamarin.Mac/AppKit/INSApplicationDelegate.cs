// Plain stand-in for Xamarin.Mac's AppKit.INSApplicationDelegate protocol interface (macOS only).
namespace AppKit
{
    public interface INSApplicationDelegate
    {
    }
}
