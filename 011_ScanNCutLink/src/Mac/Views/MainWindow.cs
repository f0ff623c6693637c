/*
 * Main application window class registered for the nib; it adds no behaviour of its own and only
 * passes its constructors and AwakeFromNib on to NSWindow.
 */
using System;

using AppKit;
using TORMENEX.Core.Model;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using Foundation;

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

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
		}

		#endregion
	}
}
