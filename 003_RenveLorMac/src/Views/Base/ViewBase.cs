/*
 * Abstract view that fills the redrawn area with BackgroundColor after the normal drawing; a null
 * colour adds nothing.
 */
using System;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.Views.Base
{
	public abstract class ViewBase : NSView
	{
		#region Public Property
		public NSColor BackgroundColor { get; set; }

		#endregion

		#region Constructor
		public ViewBase (IntPtr handle) : base (handle)
		{
		}

		public ViewBase (Foundation.NSCoder coder) : base (coder)
		{
		}
		#endregion

		#region Override

		public override void DrawRect (CGRect dirtyRect)
		{
			base.DrawRect (dirtyRect);

			if (this.BackgroundColor != null) {
				this.BackgroundColor.SetFill ();
				// Only the dirty rectangle is filled, not the whole bounds.
				NSGraphics.RectFill (dirtyRect);
			}
		}
		#endregion
	}
}
