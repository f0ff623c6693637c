/*
 * Declares AboutView, a ViewBase subclass registered with the Objective-C runtime under that name;
 * both native constructors run an empty Initialize hook.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	[Register ("AboutView")]
	public class AboutView : ViewBase
	{
		#region Constructors

		public AboutView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public AboutView (NSCoder coder) : base (coder)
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
