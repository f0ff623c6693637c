/*
 * Shows one of five panels (property, edit, rhinestone, layer, artboard) at a time, as items of a
 * tab view chosen by the view model's selected control mode. InitializeViews creates a child view
 * controller for each sub view model and puts that controller's view into a tab item. While the
 * view is visible, changes to SelectedControlModeIndex run ChangeControlView. A DockFloatMessage
 * also runs ChangeControlView. Each tab switch copies the chosen tab view's bounds into
 * ViewModel.ActualWidth and ActualHeight, and the float button sends the current frame size before
 * FloatCommand runs.
 */
using System;

using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using MvvmCross.Binding.BindingContext;

using AppKit;
using Foundation;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using RenveLor.Core.MvxMessages;
using RenveLor.Core;
using RenveLor.Mac.Views.Base;

namespace RenveLor.Mac.Views
{
	[Register ("ControlView")]
	public class ControlView : ViewBase
	{
		public ControlView (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ControlView (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}
	}

	[Register ("ControlViewController")]
	public class ControlViewController : ViewControllerBase
	{
		/// <summary>
		/// These fields keep the child controllers referenced as long as this controller exists,
		/// while their views are shown inside the tab items.
		/// </summary>
		private NSViewController vcProperty, vcEdit, vcLayer, vcEditArea, vcRhinestone;
		/// <summary>
		/// Kept in a field so the receiver created in InitializeViews stays referenced after that
		/// method returns.
		/// </summary>
		private MvxMessageReceiver<DockFloatMessage> messageDockReceiver;

		/// <summary>
		/// Hides the base View with a typed cast, which throws InvalidCastException if the nib's
		/// view is not a ControlView.
		/// </summary>
		public new ControlView View
		{
			get { return (ControlView)base.View; }
		}

		public new ControlViewModel ViewModel
		{
			get
			{
				return (ControlViewModel)base.ViewModel;
			}
			set
			{
				base.ViewModel = value;
			}
		}

		public ControlViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ControlViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the nib named "ControlView" from the main bundle.
		/// </summary>
		public ControlViewController () : base ("ControlView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		protected override void InitializeViews ()
		{
			// cannot assign a NSView to a NSViewController, so using NSTabViewItem
			floatButton.WantsLayer = true;
			// Property
			vcProperty = ViewUtil.CreateViewController<PropertyViewModel> (ViewModel.PropertyViewModelInstance);
			// Edit
			vcEdit = ViewUtil.CreateViewController<EditViewModel> (ViewModel.EditViewModelInstance);
			// Rhinestone
			vcRhinestone = ViewUtil.CreateViewController<RhinestoneViewModel> (ViewModel.RhinestoneViewModelInstance);
			// Layer
			vcLayer = ViewUtil.CreateViewController<LayerViewModel> (ViewModel.LayerViewModelInstance);
			// Artboard
			vcEditArea = ViewUtil.CreateViewController<EditAreaViewModel> (ViewModel.EditAreaViewModelInstance);

			// ChangeControlView reads each tab item's View.Bounds, so these assignments must be in
			// place before it first runs.
			tabItemProperty.View = vcProperty.View;
			tabItemEdit.View = vcEdit.View;
			tabItemLayer.View = vcLayer.View;
			tabItemArt.View = vcEditArea.View;
			tabItemRhinestone.View = vcRhinestone.View;

			// Docking or floating a panel sends this message, and the handler re-selects the
			// current tab and refreshes ActualWidth and ActualHeight.
			messageDockReceiver = new MvxMessageReceiver<DockFloatMessage> (UpdateFloatableViews);
			floatButton.ToolTip = RenveLor.Resources.Strings.Resources.LABEL_FLOAT;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<ControlViewController, ControlViewModel> ();
			set.Apply ();
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			// This subscription is paired with the removal in ViewWillDisappear, so the handler
			// runs only while the view is visible and does not stack up over repeated appear
			// cycles.
			ViewModel.PropertyChanged += ViewModel_PropertyChanged;
			// Brings the tab view in line with the current mode each time the view appears,
			// because changes made while it was hidden were not observed.
			ChangeControlView ();
		}

		public override void ViewWillDisappear ()
		{
			base.ViewWillDisappear ();
			ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
		}

		private void ViewModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// The handler watches the index by its name string but reads SelectedControlModeItem,
			// so renaming the property stops tab switching without any error.
			if (e.PropertyName == "SelectedControlModeIndex") {
				ChangeControlView ();
			}
		}

		#pragma warning disable 0169, 0414, 0649
		[Outlet]
		NSButton floatButton { get; set; }

		[Outlet]
		NSTabView tabContent { get; set; }

		[Outlet]
		NSTabViewItem tabItemArt { get; set; }

		[Outlet]
		NSTabViewItem tabItemEdit { get; set; }

		[Outlet]
		NSTabViewItem tabItemLayer { get; set; }

		[Outlet]
		NSTabViewItem tabItemProperty { get; set; }

		[Outlet]
		NSTabViewItem tabItemRhinestone { get; set; }

		#pragma warning restore 0169, 0414, 0649

		/// <summary>
		/// The frame size is written before FloatCommand runs so the command sees current values.
		/// For example, a 300×500 frame arrives as ActualWidth 300.0 and ActualHeight 500.0.
		/// </summary>
		[Action ("btnFloatClick:")]
		void btnFloatClick(NSObject sender) {
			// use floated view's size instead of initial view's size
			ViewModel.ActualWidth = (double)View.Frame.Size.Width;
			ViewModel.ActualHeight = (double)View.Frame.Size.Height;
			ViewModel.FloatCommand.Execute();
		}

		private void UpdateFloatableViews(DockFloatMessage message){
			ChangeControlView ();
		}

		private void ChangeControlView(){
			// With no selected item, the shown tab and the stored sizes keep their previous
			// values.
			if (ViewModel.SelectedControlModeItem == null) {
				return;
			}
			// Each case selects its tab and then copies that tab view's Bounds, not its Frame,
			// into the view model. A mode type not listed here leaves both the tab and the sizes
			// unchanged.
			switch (ViewModel.SelectedControlModeItem.Type) {
			case ControlModeTypes.PROPERTY:
				tabContent.Select (tabItemProperty);
				ViewModel.ActualWidth = (double)tabItemProperty.View.Bounds.Width;
				ViewModel.ActualHeight = (double)tabItemProperty.View.Bounds.Height;
				break;
			case ControlModeTypes.EDIT:
				tabContent.Select (tabItemEdit);
				ViewModel.ActualWidth = (double)tabItemEdit.View.Bounds.Width;
				ViewModel.ActualHeight = (double)tabItemEdit.View.Bounds.Height;
				break;
			case ControlModeTypes.RHINESTONE:
				tabContent.Select (tabItemRhinestone);
				ViewModel.ActualWidth = (double)tabItemRhinestone.View.Bounds.Width;
				ViewModel.ActualHeight = (double)tabItemRhinestone.View.Bounds.Height;
				break;
			case ControlModeTypes.LAYER:
				tabContent.Select (tabItemLayer);
				ViewModel.ActualWidth = (double)tabItemLayer.View.Bounds.Width;
				ViewModel.ActualHeight = (double)tabItemLayer.View.Bounds.Height;
				break;
			case ControlModeTypes.ARTBOARD:
				tabContent.Select (tabItemArt);
				ViewModel.ActualWidth = (double)tabItemArt.View.Bounds.Width;
				ViewModel.ActualHeight = (double)tabItemArt.View.Bounds.Height;
				break;
			}
		}

		void ReleaseDesignerOutlets ()
		{
			// The null checks let this run again safely, because outlets already released are
			// skipped.
			if (floatButton != null) {
				floatButton.Dispose ();
				floatButton = null;
			}
			if (tabContent != null) {
				tabContent.Dispose ();
				tabContent = null;
			}
			if (tabItemArt != null) {
				tabItemArt.Dispose ();
				tabItemArt = null;
			}
			if (tabItemEdit != null) {
				tabItemEdit.Dispose ();
				tabItemEdit = null;
			}
			if (tabItemRhinestone != null) {
				tabItemRhinestone.Dispose ();
				tabItemRhinestone = null;
			}
			if (tabItemLayer != null) {
				tabItemLayer.Dispose ();
				tabItemLayer = null;
			}
			if (tabItemProperty != null) {
				tabItemProperty.Dispose ();
				tabItemProperty = null;
			}

		}
	}
}
