using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Pop-up button whose width follows the title of the chosen item.
    /// </summary>
    [Register("AutoWidthPopupButton")]
    public class AutoWidthPopupButton : NSPopUpButton
    {
        // room for the bezel and the arrows
        private const int arrowWidth = 30;

        public AutoWidthPopupButton(IntPtr handle) : base(handle)
        {
            // Resized after each selection so the width follows the new title.
            Activated += (o, e) => SizeToFit();
        }

        [Export("initWithCoder:")]
        public AutoWidthPopupButton(NSCoder coder) : base(coder)
        {
            Activated += (o, e) => SizeToFit();
        }

        public override void SizeToFit()
        {
            var title = SelectedItem?.Title ?? "";
            // The width is the title plus 30: a 70-point title gives 100. The origin and height
            // stay unchanged.
            SetFrameSize(new CGSize(new NSAttributedString(title, Font).Size.Width + arrowWidth, Frame.Height));
        }
    }
}
