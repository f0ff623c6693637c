/*
 * Window controller that holds a title for WindowBase to apply on load; the parameterless form
 * loads the WindowBase nib.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Mac.Utils;

namespace RenveLor.Mac.Views.Base
{
	public class WindowControllerBase : NSWindowController
	{
		public WindowControllerBase (IntPtr handle) : base (handle)
		{
		}

		[Export("initWithCoder:")]
		public WindowControllerBase (NSCoder coder) : base (coder)
		{
		}

		public WindowControllerBase () : base ("WindowBase")
		{
		}

		public WindowControllerBase (string windowNibName, NSViewController contentViewController, string title = null) : base (windowNibName)
		{
			this.ContentViewController = contentViewController;
			// Without an explicit title, it falls back to the content controller's Title, which
			// may itself be null.
			this.WindowTitle = title ?? ContentViewController.Title;
		}

		public string WindowTitle { get; set; }
	}
}
