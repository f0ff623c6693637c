// Plain stand-in for Xamarin.Mac's CoreAnimation.CALayer (macOS only): keeps the values a view's layer is given.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
    public class CALayer : NSObject
    {
        public CGColor BackgroundColor { get; set; }

        public CGColor BorderColor { get; set; }

        public nfloat BorderWidth { get; set; }

        public nfloat CornerRadius { get; set; }

        public bool MasksToBounds { get; set; }

        public float Opacity { get; set; } = 1;
    }
}
