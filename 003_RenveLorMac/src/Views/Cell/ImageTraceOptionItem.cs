/*
 * Registers a plain view class under the name ImageTraceOptionItem so the item nib can create it.
 * Its initialization does nothing.
 */
using AppKit;
using Foundation;
using System;

namespace RenveLor.Mac.Views.Cell
{
    [Register("ImageTraceOptionItem")]
    public class ImageTraceOptionItem : NSView
    {
        public ImageTraceOptionItem(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageTraceOptionItem(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {

        }
    }
}
