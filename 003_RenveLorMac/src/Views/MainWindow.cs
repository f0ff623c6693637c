/*
 * Main application window, registered with the Objective-C runtime as MainWindow, and creatable
 * from a native handle or a nib coder.
 */
using System;
using RenveLor.Core.Services;
using Foundation;
using AppKit;

namespace RenveLor.Mac.Views
{
	[Register("MainWindow")]
	public class MainWindow : NSWindow
	{
		#region Constructors

		public MainWindow(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public MainWindow(NSCoder coder) : base(coder)
		{
		}

		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

	}
}
