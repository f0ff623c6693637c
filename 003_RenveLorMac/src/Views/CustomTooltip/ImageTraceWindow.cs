/*
 * Registers a window class for a nib, with no behaviour beyond the base NSWindow.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace RenveLor.Mac.Views.CustomTooltip
{
    [Register ("ImageTraceWindow")]
    public class ImageTraceWindow : NSWindow
    {
        public ImageTraceWindow (IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageTraceWindow (NSCoder coder) : base (coder)
        {
        }

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }
}
