/*
 * Window class registered under the name MessageDialog so nibs can create it; it keeps the base
 * behaviour unchanged.
 */
using System;
using Foundation;
using AppKit;

namespace RenveLor.Mac.Views.Windows
{
	[Register("MessageDialog")]
	public class MessageDialog : NSWindow
	{
		public MessageDialog(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MessageDialog(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
