/*
 * Hosts the edit panel in the same way as the artboard panel. An EditContentViewController's view
 * becomes the document of a scroll view that has a flipped clip view. SetBindings depends on the
 * vc field that InitializeViews assigns, so calling it first would throw NullReferenceException.
 */
using System;

using RenveLor.Core.ViewModels;

using AppKit;
using Foundation;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views
{
	[Register ("EditView")]
	public class EditView : ViewBase
	{
		public EditView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public EditView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}

	[Register ("EditViewController")]
	public class EditViewController : ViewControllerBase
	{
		private EditContentViewController vc;

		public new EditView View
		{
			get { return (EditView)base.View; }
		}

		public new EditViewModel ViewModel
		{
			get
			{
				return (EditViewModel)base.ViewModel;
			}
			set
			{
				base.ViewModel = value;
			}
		}

		/// <summary>
		/// Returns the exported TitleEdit string, so the title and the Objective-C key "TitleEdit"
		/// always match.
		/// </summary>
		public override string Title
		{
			get
			{
				return TitleEdit;
			}
		}

		public EditViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public EditViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public EditViewController () : base ("EditView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		protected override void InitializeViews ()
		{
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;
			// The flipped clip view keeps the edit content anchored to the top-left instead of the
			// bottom-left.
			scrollView.ContentView = FlippedClipView.GetFlippedClipView (clipView);
			vc = new EditContentViewController (ViewModel);
			vc.View.Display ();
			scrollView.DocumentView = vc.View;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<EditViewController, EditViewModel> ();
			// The bindings of the edit content go into this controller's set before the single
			// Apply call.
			vc.SetBindings (set);
			set.Apply ();
		}

		[Export ("TitleEdit")]
		public string TitleEdit {
			get {
				return RenveLor.Resources.Strings.Resources.TITLE_EDIT;
			}
		}

		#pragma warning disable 0169, 0414, 0649
		[Outlet]
		NSClipView clipView { get; set; }

		[Outlet]
		NSScrollView scrollView { get; set; }

		#pragma warning restore 0169, 0414, 0649

		void ReleaseDesignerOutlets ()
		{
			if (scrollView != null) {
				scrollView.Dispose ();
				scrollView = null;
			}
			if (clipView != null) {
				clipView.Dispose ();
				clipView = null;
			}
		}
	}
}
