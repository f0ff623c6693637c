/*
 * Window class registered as GeneralDialog, deriving from WindowBase; GeneralDialogController
 * casts its window to this type, and it adds no behavior of its own.
 */
using System;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views.Windows
{
	[Register("GeneralDialog")]
	public class GeneralDialog : WindowBase
	{
		public GeneralDialog(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public GeneralDialog(NSCoder coder) : base(coder)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}
	}
}
