/*
 * An AppKit view registered with the Objective-C runtime under its class name, whose native
 * constructors both call one shared Initialize step.
 */
using System;
using System.Resources;

namespace RenveLor.Mac.Views
{
	[Foundation.Register (nameof(PropertyContentView))]
    public class PropertyContentView : AppKit.NSView
    {
		public PropertyContentView (IntPtr handle) : base (handle)
		{
			this.Initialize ();
		}

		/// <summary>
		/// Called when the view is unarchived from a nib or storyboard.
		/// </summary>
		[Foundation.Export ("initWithCoder:")]
		public PropertyContentView (Foundation.NSCoder coder) : base (coder)
		{
			this.Initialize ();
		}

		void Initialize ()
		{
			
		}
	}
}
