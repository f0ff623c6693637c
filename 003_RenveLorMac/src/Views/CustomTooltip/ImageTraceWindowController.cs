/*
 * Provides a single shared controller for the window loaded from the "ImageTraceWindow" nib. Its
 * title and comment properties are exported with manual change notifications, so views bound to
 * them by key-value observing refresh whenever either value is set.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.CustomTooltip
{
    [Register ("ImageTraceWindowController")]
    public class ImageTraceWindowController : NSWindowController
    {
        static ImageTraceWindowController instance;
        public static ImageTraceWindowController Instance
        {
            get
            {
                // Created lazily on first access through the nib-loading constructor, then reused
                // for every later access.
                instance = instance ?? new ImageTraceWindowController();
                return instance;
            }
        }

        public ImageTraceWindowController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageTraceWindowController(NSCoder coder) : base(coder)
        {
        }

        public ImageTraceWindowController() : base("ImageTraceWindow")
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        /// <summary>
        /// Casts the base window to ImageTraceWindow, so the nib's window must be of that class.
        /// </summary>
        public new ImageTraceWindow Window
        {
            get { return (ImageTraceWindow)base.Window; }
        }

        string tooltipTitle;

        [Export("TooltipTitle")]
        public string TooltipTitle
        {
            get { return tooltipTitle; }
            // The will and did change calls around the assignment make observers bound to
            // TooltipTitle reread the value.
            set
            {
                this.WillChangeValue("TooltipTitle");
                tooltipTitle = value;
                this.DidChangeValue("TooltipTitle");
            }
        }

        string tooltipComment;

        [Export("TooltipComment")]
        public string TooltipComment
        {
            get { return tooltipComment; }
            set
            {
                this.WillChangeValue("TooltipComment");
                tooltipComment = value;
                this.DidChangeValue("TooltipComment");
            }
        }
    }
}
