/*
 * An AppKit view exposed to the Objective-C runtime, whose two construction paths share one
 * Initialize step.
 */
using System;

using AppKit;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
    [Register("ToolBarView")]
    public class ToolBarView : ViewBase
    {
        public ToolBarView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        /// <summary>
        /// Runs when the view is decoded from an archived nib or storyboard.
        /// </summary>
        [Export("initWithCoder:")]
        public ToolBarView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }
    }
}
