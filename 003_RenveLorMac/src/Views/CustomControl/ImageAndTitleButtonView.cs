using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Button that shows its image above its title.
    /// </summary>
    [Register("ImageAndTitleButtonView")]
    public class ImageAndTitleButtonView : NSButton
    {
        private const int margin = 8;

        public ImageAndTitleButtonView(IntPtr handle) : base(handle)
        {
            ImagePosition = NSImagePosition.ImageAbove;
        }

        [Export("initWithCoder:")]
        public ImageAndTitleButtonView(NSCoder coder) : base(coder)
        {
            ImagePosition = NSImagePosition.ImageAbove;
        }

        /// <summary>
        /// Widens the button about its centre when its title does not fit.
        /// </summary>
        public void AdjustBounds()
        {
            // The title needs 8 points on each side: an 84-point title needs a width of 100.
            var width = new NSAttributedString(Title, Font).Size.Width + margin * 2;
            if (width > Frame.Width)
            {
                // Grows equally on both sides and never shrinks. Going from 80 to 100 moves X left
                // by 10.
                Frame = new CGRect(Frame.X - (width - Frame.Width) / 2, Frame.Y, width, Frame.Height);
            }
        }
    }
}
