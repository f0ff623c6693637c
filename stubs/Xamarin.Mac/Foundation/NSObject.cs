// Plain stand-in for Xamarin.Mac's Foundation.NSObject (macOS only).
using System;

namespace Foundation
{
    public class NSObject
    {
        public NSObject()
        {
        }

        public NSObject(IntPtr handle)
        {
        }
    }
}
