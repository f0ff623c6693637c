/*
 * A table cell view that exposes its image under the key-value name "ItemImage" so that nib
 * bindings can display it. When it is created, it looks for an ImageWithCustomTooltipView among
 * its subviews, and SetCustomTooltip hands a tooltip controller to that subview.
 */
using System;

using Foundation;
using AppKit;
using RenveLor.Mac.Views.CustomControl;

namespace RenveLor.Mac.Views.Cell
{
    [Register("ControlCellVIew")]
    public class ControlCellVIew : NSTableCellView
    {
        ImageWithCustomTooltipView imageTootip = null;

        public ControlCellVIew(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ControlCellVIew(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        void Initialize()
        {
            // check  imageTootip
            foreach (var view in this.Subviews)
            {
                // If there are several such subviews, the last one found is kept.
                if (view is ImageWithCustomTooltipView)
                {
                    imageTootip = view as ImageWithCustomTooltipView;
                }
            }
        }

        public void SetCustomTooltip(NSWindowController wc)
        {
            // Without that subview the call does nothing.
            if (imageTootip != null)
            {
                imageTootip.SetCustomTooltip(wc);
            }
        }

        NSImage _image;
        [Export("ItemImage")]
        public NSImage ItemImage
        {
            get { return _image; }
            set
            {
                // The change notifications let views bound to "ItemImage" update.
                WillChangeValue("ItemImage");
                _image = value;
                DidChangeValue("ItemImage");
            }
        }
    }
}
