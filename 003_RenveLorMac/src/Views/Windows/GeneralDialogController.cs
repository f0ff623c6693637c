/*
 * Controller for a general dialog window that hosts a content view controller, optionally passing
 * a title to the base controller, and paints the window with the panel background color once the
 * NIB has awoken.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using SkiaSharp;

namespace RenveLor.Mac.Views.Windows
{
	[Register("GeneralDialogController")]
	public class GeneralDialogController : WindowControllerBase
	{
		NSViewController vcb;

		public GeneralDialogController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public GeneralDialogController(NSCoder coder) : base(coder)
        {
        }

		public GeneralDialogController(AppKit.NSViewController contentViewController) : base("GeneralDialog", contentViewController)
        {
			this.vcb = contentViewController;
        }

		public GeneralDialogController(AppKit.NSViewController contentViewController, string title) : base("GeneralDialog", contentViewController, title)
		{
			this.vcb = contentViewController;
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Applied when the NIB awakes, so both content constructors get the same background.
			Window.BackgroundColor = ColorUtil.PanelBackgroundColor;
		}

		public new GeneralDialog Window
		{
			get { return (GeneralDialog)base.Window; }
		}
	}
}
