/*
 * Registers OffsetView, a plain NSView subclass, whose two native constructors both call an empty
 * Initialize for shared setup.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.Views
{
	[Register ("OffsetView")]
	public class OffsetView : NSView
	{
		#region Constructors

		public OffsetView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public OffsetView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion
	}
}
