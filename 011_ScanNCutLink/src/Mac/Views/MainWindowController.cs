/*
 * Loads the MainWindow nib and, once the window is awake, attaches a new MainWindowDelegate, so
 * close requests go through that delegate's checks. Window recasts the base window to MainWindow.
 */
using AppKit;
using TORMENEX.Core.Model;
using Foundation;
using System;

namespace RenveLor.Mac.Views
{
	[Register("MainWindowController")]
	public class MainWindowController : NSWindowController
    {
        public MainWindowController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public MainWindowController(NSCoder coder) : base(coder)
        {
        }

        public MainWindowController() : base("MainWindow")
        {
            
        }

		public override void AwakeFromNib()
		{
            base.AwakeFromNib();
            this.Window.Delegate = new MainWindowDelegate();
		}

		public new MainWindow Window
		{
			get { return (MainWindow)base.Window; }
		}
	}

}
