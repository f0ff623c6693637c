/*
 * Window class registered as FloatDialog; FloatDialogController casts its window to this type, and
 * it adds no behavior beyond NSWindow.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views.Windows
{
	[Register("FloatDialog")]
	public class FloatDialog : NSWindow
	{
		public FloatDialog(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public FloatDialog(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
