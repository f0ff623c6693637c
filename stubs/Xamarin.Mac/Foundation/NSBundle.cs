// Plain stand-in for Xamarin.Mac's Foundation.NSBundle (macOS only).
namespace Foundation
{
    public class NSBundle : NSObject
    {
    }
}
