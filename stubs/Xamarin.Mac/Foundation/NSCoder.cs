// Plain stand-in for Xamarin.Mac's Foundation.NSCoder (macOS only).
namespace Foundation
{
    public class NSCoder : NSObject
    {
    }
}
