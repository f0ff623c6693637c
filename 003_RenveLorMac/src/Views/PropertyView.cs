/*
 * Hosts the property panel. An PropertyContentViewController's view becomes the document of a
 * scroll view whose clip view is replaced by a flipped one, so the content lays out from the top.
 * The title comes from the localized property string through TitleProperty, which is also exported
 * to Objective-C. SetBindings hands the binding set to the content controller that InitializeViews
 * creates, so InitializeViews must come first, or vc is null and SetBindings throws.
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
	[Register ("PropertyView")]
	public class PropertyView : ViewBase
	{
		public PropertyView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PropertyView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}

	[Register ("PropertyViewController")]
	public class PropertyViewController : ViewControllerBase
	{
		private PropertyContentViewController vc;

		public new PropertyView View
		{
			get { return (PropertyView)base.View; }
		}

		public new PropertyViewModel ViewModel
		{
			get
			{
				return (PropertyViewModel)base.ViewModel;
			}
			set
			{
				base.ViewModel = value;
			}
		}

		/// <summary>
		/// Returns the same string as the exported TitleProperty property.
		/// </summary>
		public override string Title
		{
			get
			{
				return TitleProperty;
			}
		}

		public PropertyViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public PropertyViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public PropertyViewController () : base ("PropertyView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		protected override void InitializeViews ()
		{
			View.BackgroundColor = ColorUtil.PanelBackgroundColor;
			scrollView.ContentView = FlippedClipView.GetFlippedClipView (clipView);
			vc = new PropertyContentViewController (ViewModel);
			// The content view is drawn once before it is installed as the document view.
			vc.View.Display ();
			scrollView.DocumentView = vc.View;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<PropertyViewController, PropertyViewModel> ();
			// The content controller's bindings join this set, so one Apply activates all of them.
			vc.SetBindings (set);
			set.Apply ();
		}

		[Export ("TitleProperty")]
		public string TitleProperty {
			get {
				return RenveLor.Resources.Strings.Resources.TITLE_PROPERTY;
			}
		}

		#pragma warning disable 0169, 0414, 0649
		[Outlet]
		NSClipView clipView { get; set; }

		[Outlet]
		NSTextField label { get; set; }
		[Outlet]
		NSScrollView scrollView { get; set; }
		#pragma warning restore 0169, 0414, 0649
		void ReleaseDesignerOutlets ()
		{
			if (label != null) {
				label.Dispose ();
				label = null;
			}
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
