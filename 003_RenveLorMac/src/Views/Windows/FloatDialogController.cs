/*
 * Controller for a floating dialog that wraps a content view controller, takes its title, and
 * keeps the window attached as a child above the main window. On load it registers the window with
 * WindowManager and hooks window events: minimizing detaches it, restoring reattaches it, and
 * becoming main or starting a move raises it to the end of the main window's child list.
 */
using System;
using System.Linq;
using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Utils;
using SkiaSharp;

namespace RenveLor.Mac.Views.Windows
{
	[Register("FloatDialogController")]
	public class FloatDialogController : WindowControllerBase
	{
		NSViewController vc;

        public FloatDialogController (IntPtr handle) : base (handle)
        {
        }

        [Export ("initWithCoder:")]
        public FloatDialogController (NSCoder coder) : base (coder)
        {
        }

        public FloatDialogController (AppKit.NSViewController contentViewController) : base ("FloatDialog", contentViewController)
        {
			this.vc = contentViewController;
			// Goes through the exported property so title bindings are notified.
			this.WindowTitleValue = vc.Title;
			this.Window.BackgroundColor = ColorUtil.PanelBackgroundColor;
		}

		public override void WindowDidLoad()
		{
			WindowManager.Add(Window);
		    MainWindow?.AddChildWindow(Window, NSWindowOrderingMode.Above);
			Window.WillMiniaturize += (sender, e) => {
				this.MainWindow?.RemoveChildWindow(Window);
            };
            Window.DidDeminiaturize += (sender, e) => {
                this.MainWindow?.AddChildWindow(Window, NSWindowOrderingMode.Above);
            };
            Window.DidBecomeMain += (sender, e) => {
                OrderToTop();
            };
            Window.WillMove += (sender, e) => {
                OrderToTop();
            };
        }

        public new FloatDialog Window
		{
			get { return (FloatDialog)base.Window; }
		}

		private MainWindow MainWindow => WindowManager.MainWindow;

        /// <summary>
        /// Re-adds the window as a child so it becomes the last child; it returns early when it is
        /// already last, and the remove step keeps it from being added twice.
        /// </summary>
        private void OrderToTop()
        {
            if (this.MainWindow == null) return;

            if (this.MainWindow.ChildWindows.Contains(Window))
            {
                if (this.MainWindow.ChildWindows.Last() == Window) return;
                this.MainWindow.RemoveChildWindow(Window);
            }

            this.MainWindow.AddChildWindow(Window, NSWindowOrderingMode.Above);
        }

        [Export("WindowTitle")]
        public string WindowTitleValue
        {
            get
            {
                return WindowTitle;
            }

            set
            {
                WillChangeValue("WindowTitle");
                WindowTitle = value;
                DidChangeValue("WindowTitle");
            }
        }
    }
}
