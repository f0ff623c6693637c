// Plain stand-in for Xamarin.Mac's Foundation.NSProcessInfo (macOS only): answers from the running system.
using System;
using System.Runtime.InteropServices;

namespace Foundation
{
    public class NSProcessInfo
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        public string OperatingSystemName => Environment.OSVersion.Platform.ToString();

        public string OperatingSystemVersionString => RuntimeInformation.OSDescription;
    }
}
