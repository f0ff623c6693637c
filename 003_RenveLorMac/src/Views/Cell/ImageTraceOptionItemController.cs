/*
 * A collection item that shows one image-trace option. The data source fills its image, title and
 * detail through key-value-observed properties that the item's nib can bind to. The item loads its
 * view when it is created and gives it a layer, so a mouse click can tint the background light
 * blue.
 */
using AppKit;
using Foundation;
using System;

namespace RenveLor.Mac.Views.Cell
{
    [Register("ImageTraceOptionItemController")]
    public class ImageTraceOptionItemController : NSCollectionViewItem
    {
        string imagePath;
        NSImage image;
        string optionTitle;
        string optionDetail;

        public ImageTraceOptionItemController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ImageTraceOptionItemController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public ImageTraceOptionItemController()
            : base("ImageTraceOptionItem", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            // Reading View loads the item's view, and the layer set up here is what MouseDown
            // colors.
            this.View.WantsLayer = true;

        }

        /// <summary>
        /// The cast fails if the loaded view is not an ImageTraceOptionItem.
        /// </summary>
        public new ImageTraceOptionItem View
        {
            get { return (ImageTraceOptionItem)base.View; }
        }

        [Export("ImagePath")]
        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                // Each setter is wrapped in change notifications so bound nib controls refresh.
                WillChangeValue("ImagePath");
                imagePath = value;
                DidChangeValue("ImagePath");
            }
        }

        [Export("Image")]
        public NSImage Image
        {
            get { return image; }
            set
            {
                WillChangeValue("Image");
                image = value;
                DidChangeValue("Image");
            }
        }

        [Export("OptionTitle")]
        public string OptionTitle
        {
            get { return optionTitle; }
            set
            {
                WillChangeValue("OptionTitle");
                optionTitle = value;
                DidChangeValue("OptionTitle");
            }
        }

        [Export("OptionDetail")]
        public string OptionDetail
        {
            get { return optionDetail; }
            set
            {
                WillChangeValue("OptionDetail");
                optionDetail = value;
                DidChangeValue("OptionDetail");
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            // The tint is set on every click, and nothing in this class clears it again.
            View.Layer.BackgroundColor = NSColor.FromRgb(0xbf, 0xd9, 0xff).CGColor;
        }
    }
}
