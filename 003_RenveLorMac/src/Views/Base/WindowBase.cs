/*
 * Window that takes its title from its WindowControllerBase when loaded from a nib, and exposes
 * that controller through a typed property.
 */
using System;
using AppKit;
using Foundation;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views.Base
{
	public class WindowBase : NSWindow
	{
		public WindowBase (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public WindowBase (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			Title = WindowController.WindowTitle;
		}

		public new WindowControllerBase WindowController {
			get {
				// The cast throws if a different controller type owns the window.
				return (WindowControllerBase)base.WindowController;
			}
			set {
				base.WindowController = value;
			}
		}
	}
}
