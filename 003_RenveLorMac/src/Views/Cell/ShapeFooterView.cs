/*
 * Registered view, creatable from a nib or a native handle, that adds no drawing or behaviour of
 * its own.
 */
using System;
using CoreGraphics;
using Foundation;
using AppKit;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("ShapeFooterView")]
	public class ShapeFooterView : NSView
	{
		public ShapeFooterView(IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export("initWithCoder:")]
		public ShapeFooterView(NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}
	}
}
