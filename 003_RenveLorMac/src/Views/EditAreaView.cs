/*
 * Hosts the artboard panel. The controller places an EditAreaContentViewController's view as the
 * document of a scroll view whose clip view is swapped for a flipped one, and takes its title from
 * the localized artboard string. InitializeViews must run before SetBindings, because SetBindings
 * passes the binding set to the content controller that InitializeViews creates, and that field is
 * null until then.
 */
using System;

using RenveLor.Core.ViewModels;

using AppKit;
using Foundation;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views
{
	[Register ("EditAreaView")]
	public class EditAreaView : ViewBase
	{
		public EditAreaView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public EditAreaView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}

	[Register ("EditAreaViewController")]
	public class EditAreaViewController : ViewControllerBase
	{
		private EditAreaContentViewController vc;

		public new EditAreaView View
		{
			get { return (EditAreaView)base.View; }
		}

		public new EditAreaViewModel ViewModel
		{
			get
			{
				return (EditAreaViewModel)base.ViewModel;
			}
			set
			{
				base.ViewModel = value;
			}
		}

		/// <summary>
		/// Returns the same string as the exported TitleArtboard property.
		/// </summary>
		public override string Title
		{
			get
			{
				return TitleArtboard;
			}
		}

		public EditAreaViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public EditAreaViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public EditAreaViewController () : base ("EditAreaView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		protected override void InitializeViews ()
		{
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;
			// A flipped clip view puts the origin at the top-left, so the document starts at the
			// top of the scroll area.
			scrollView.ContentView = FlippedClipView.GetFlippedClipView (clipView);
			vc = new EditAreaContentViewController (ViewModel);
			vc.View.Display ();
			// The content controller's view is drawn once before it becomes the document view.
			scrollView.DocumentView = vc.View;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<EditAreaViewController, EditAreaViewModel> ();
			// The content controller adds its bindings to this set, so one Apply call activates
			// all of them.
			vc.SetBindings (set);
			set.Apply ();
		}

		/// <summary>
		/// The export exposes the localized title to the Objective-C runtime under the key
		/// "TitleArtboard".
		/// </summary>
		[Export ("TitleArtboard")]
		public string TitleArtboard {
			get {
				return RenveLor.Resources.Strings.Resources.TITLE_ARTBOARD;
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
