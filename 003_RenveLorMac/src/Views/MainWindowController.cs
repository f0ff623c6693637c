/*
 * Controls the main window. When it loads from the nib, it hooks the window's close check to
 * WindowShouldClose, which asks the application manager whether closing is allowed and stores the
 * answer in IsClosing. It also closes the shared color panel whenever the window closes.
 */
using System;
using AppKit;
using Foundation;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Mac.Views;
using TORMENEX.Core.Model;

namespace RenveLor.Mac.Views
{
	[Register("MainWindowController")]
	public class MainWindowController : NSWindowController
	{
		public bool IsClosing;

		#region Constructors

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

		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			MainWindow mainWindow = this.Window;
			mainWindow.WindowShouldClose += (sender) => this.WindowShouldClose(sender);
			this.Window.WillClose += (o, e) => NSColorPanel.SharedColorPanel.Close();
		}

		public bool WindowShouldClose(NSObject sender)
		{
			var bRet = ApplicationManager.Instance.CanClose();
			this.IsClosing = bRet;

			if (this.IsClosing)
			{
				var window = sender as MainWindow;
				// When closing is allowed, the sender is made the main window if it is a
				// MainWindow that is not already main.
				if (window != null && !window.IsMainWindow)
					window.MakeMainWindow();
			}

			// This quit event is sent on every close attempt, even when CanClose refuses.
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Quit, "", 1);

			return bRet;
		}

		/// <summary>
		/// Hides the base property with a cast, so a window that is not a MainWindow throws here.
		/// </summary>
		new public MainWindow Window
		{
			get { return (MainWindow)base.Window; }
		}
	}
}
