using System;
using System.ComponentModel;
using Foundation;
using AppKit;
using RenveLor.Core.ViewModels;

namespace RenveLor.Mac.Views.Windows
{
	/// <summary>
	/// The progress window: the message of its view model and a turning indicator. One on screen stays its caller's
	/// (that caller's Dismiss closes it), so the next caller to show one gets a window of its own.
	/// </summary>
	[Register("IndicatorWindowController")]
	public class IndicatorWindowController : NSWindowController
	{
		static IndicatorWindowController instance;
		IndicatorDialogViewModel viewModel;

		public IndicatorWindowController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public IndicatorWindowController(NSCoder coder) : base(coder)
		{
		}

		public IndicatorWindowController() : base("IndicatorWindow")
		{
		}

		public static IndicatorWindowController Instance
		{
			// The cached controller is reused only while its window is hidden. A visible one stays
			// with its caller, and a new controller takes the cache. Reading Window here loads the
			// window if needed.
			get { return instance != null && !instance.Window.IsVisible ? instance : (instance = new IndicatorWindowController()); }
		}

		public IndicatorDialogViewModel ViewModel
		{
			get { return viewModel; }
			// Detach from the old view model first, so its later changes stop driving this window.
			set
			{
				if (viewModel != null)
				{
					viewModel.PropertyChanged -= viewModel_PropertyChanged;
				}
				viewModel = value;
				if (viewModel != null)
				{
					viewModel.PropertyChanged += viewModel_PropertyChanged;
				}
				update();
			}
		}

		public override void WindowDidLoad()
		{
			base.WindowDidLoad();
			update();
		}

		void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// PropertyChanged may be raised on any thread, and the outlets may only be touched on
			// the main thread.
			InvokeOnMainThread(update);
		}

		void update()
		{
			// Outlets are null until the window loads, so WindowDidLoad runs this again to catch
			// up.
			if (!IsWindowLoaded)
			{
				return;
			}
			// With no view model, the message is empty and the indicator stops.
			textMessage.StringValue = viewModel?.Message ?? "";
			if (viewModel != null && viewModel.ShouldShowRotateAnimation)
			{
				progressIndicator.StartAnimation(this);
			}
			else
			{
				progressIndicator.StopAnimation(this);
			}
		}

		[Outlet]
		NSTextField textMessage { get; set; }

		[Outlet]
		NSProgressIndicator progressIndicator { get; set; }
	}
}
