/*
 * Runs the offset dialog, where spacing, direction, corner type, original line and an outer-edge
 * option are edited against an OffsetDialogViewModel. InitializeViews sets the label texts, wires
 * OK and Cancel to ButtonSelectedCommand and builds the three pop-up menus from the view model's
 * collections. SetBindings ties the preview image, the checkbox and the spacing control to view
 * model properties. Pop-up selections flow back through the Action handlers, which depend on each
 * menu listing its collection in the same order. While the view is visible, any view model
 * property change removes first responder from the text field.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.Collections.Generic;
using ScanCanvas.Figure;
using TORMENEX.Core.DisplayObject;
using RenveLor.Mac.Views.Converters;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views
{
	using Resources = RenveLor.Resources.Strings.Resources;
	[Register ("OffsetViewController")]
	public class OffsetViewController : ViewControllerBase
	{
		#region Constructors

		public OffsetViewController (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public OffsetViewController (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads the interface from the nib named OffsetView in the main bundle.
		/// </summary>
		public OffsetViewController () : base ("OffsetView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
		}

		#endregion

		protected override void InitializeViews ()
		{
			// The image view must be layer-backed before its Layer can carry the one-point black
			// border.
			imageOffset.WantsLayer = true;
			imageOffset.Layer.BorderWidth = 1;
			imageOffset.Layer.BorderColor = NSColor.Black.CGColor;

			labelSpacing.StringValue = Resources.LABEL_SPACING;
			labelDirection.StringValue = Resources.LABEL_OFFSET_DIRECTION;
			labelCorner.StringValue = Resources.LABEL_CORNER_TYPE;
			labelOriginalLine.StringValue = Resources.LABEL_SELECTED_ORIGINAL_LINE;
			labelOption.StringValue = Resources.LABEL_OPTION;
			labelCheckBox.StringValue = Resources.CHECKBOX_OFFSET_AROUND_OUTER_EDGE;
			buttonOK.Title = Resources.BUTTON_TITLE_OK;
			buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;

			// Dialog event
			buttonOK.Activated += (sender, e) => {
				// ApplyEditingValues runs before the command, so whatever it commits is in place
				// when the OK entry, index 0 of CommonButtonList, is handled.
				ApplyEditingValues ();
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [0]);
			};

			buttonCancel.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [1]);
			};

			// Set the popup button menus
			setupPopupButtonMenus ();
			// Sets the checkbox from the current OnlyOuterEdge value: On when it is true, Off when
			// it is false.
			checkBoxOption.State = ViewModel.OnlyOuterEdge ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		protected override void SetBindings ()
		{
			var set = this.CreateBindingSet<OffsetViewController, OffsetDialogViewModel> ();

			// The view model holds an image path, and PathImageConverter turns it into the image
			// that the NSImageView shows.
			set.Bind (imageOffset).For (v => v.Image)
				.To (vm => vm.PreviewImagePath)
				.WithConversion (new PathImageConverter (), null);
			// Checkbox
			set.Bind (checkBoxOption).For (v => v.State).To (vm => vm.OnlyOuterEdge);
			set.Bind (checkBoxOption).For (v => v.Enabled).To (vm => vm.CheckBoxOffsetIsEnable);

			// Every setting of the spacing control comes from the view model, not just its value,
			// so the range, step, unit and decimal places can all change with it.
			numericUpDownSpacing.Bind (this, set).With (v => v.Value, _vm => _vm.Spacing)
				.With (v => v.MaxValue, _vm => _vm.MaxValue)
				.With (v => v.MinValue, _vm => _vm.MinValue)
				.With (v => v.Step, _vm => _vm.Step)
				.With (v => v.Unit, _vm => _vm.Unit)
				.With (v => v.Decimal, _vm => _vm.Decimal);

			set.Apply ();
		}

		protected override System.Collections.Generic.IEnumerable<NumericUpDownView> InitializeTextFields ()
		{
			// Supplies the base class hook with this dialog's only numeric field.
			return new NumericUpDownView[]{ numericUpDownSpacing };
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			// Calling the handler once with null arguments clears first responder right away,
			// before any change event arrives.
			PropertyChanged (null, null);
			ViewModel.PropertyChanged += PropertyChanged;
		}

		public override void ViewWillDisappear ()
		{
			base.ViewWillDisappear ();
			// Removes the handler added in ViewWillAppear, so each appearance adds it and each
			// disappearance takes it away again.
			ViewModel.PropertyChanged -= PropertyChanged;
		}

		void PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RemoveFirstResponderFromTextField ();
		}

		public new OffsetView View {
			get {
				return (OffsetView)base.View;
			}
		}

		public new OffsetDialogViewModel ViewModel {
			get { return (OffsetDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		public override string Title {
			get {
				return Resources.TITLEBAR_OFFSET;
			}
		}

		/// <summary>
		/// Builds each menu by adding items in collection order, so menu index i always stands for
		/// collection item i, and the Action handlers rely on this. For example, if
		/// SelectedCornerType is the third item of CornerTypeCollection, IndexOf returns 2 and the
		/// corner pop-up selects its third item.
		/// </summary>
		void setupPopupButtonMenus ()
		{
			// Offset direction
			var offsetDirectionMenu = new NSMenu ();
			foreach (var item in ViewModel.OffsetDirectionCollection) {
				NSMenuItem _menuCommon = new NSMenuItem ();
				_menuCommon.Title = item.DisplayName;
				// ImageNamed looks up the item's ImagePath as a named image rather than loading it
				// as a file path.
				_menuCommon.Image = NSImage.ImageNamed (item.ImagePath);
				offsetDirectionMenu.AddItem (_menuCommon);
			}

			popupButtonDirection.Menu = offsetDirectionMenu;
			popupButtonDirection.SelectItem (ViewModel.OffsetDirectionCollection.IndexOf (ViewModel.SelectedOffsetDirection));

			// Corner type
			var cornerTypeMenu = new NSMenu ();
			foreach (var item in ViewModel.CornerTypeCollection) {
				NSMenuItem _menuCommon = new NSMenuItem ();
				_menuCommon.Title = item.DisplayName;
				_menuCommon.Image = NSImage.ImageNamed (item.ImagePath);
				cornerTypeMenu.AddItem (_menuCommon);
			}

			popupButtonCorner.Menu = cornerTypeMenu;
			popupButtonCorner.SelectItem (ViewModel.CornerTypeCollection.IndexOf (ViewModel.SelectedCornerType));

			// Original line
			var originalLineMenu = new NSMenu ();
			foreach (var item in ViewModel.OriginalLineCollection) {
				NSMenuItem _menuCommon = new NSMenuItem ();
				_menuCommon.Title = item.DisplayName;
				_menuCommon.Image = NSImage.ImageNamed (item.ImagePath);
				originalLineMenu.AddItem (_menuCommon);
			}

			popupButtonLine.Menu = originalLineMenu;
			popupButtonLine.SelectItem (ViewModel.OriginalLineCollection.IndexOf (ViewModel.SelectedOriginalLine));

		}

		[Action ("popupButtonDirectionChanged:")]
		void popupButtonDirectionChanged (NSObject sender)
		{
			// IndexOfSelectedItem is an nint, so it is narrowed to int before it indexes the
			// collection.
			ViewModel.SelectedOffsetDirection = ViewModel.OffsetDirectionCollection [(int)popupButtonDirection.IndexOfSelectedItem];
		}

		[Action ("popupButtonCornerChanged:")]
		void popupButtonCornerChanged (NSObject sender)
		{
			ViewModel.SelectedCornerType = ViewModel.CornerTypeCollection [(int)popupButtonCorner.IndexOfSelectedItem];
		}

		[Action ("popupButtonLineChanged:")]
		void popupButtonLineChanged (NSObject sender)
		{
			ViewModel.SelectedOriginalLine = ViewModel.OriginalLineCollection [(int)popupButtonLine.IndexOfSelectedItem];
		}

		[Outlet]
		NSButton buttonCancel { get; set; }

		[Outlet]
		NSButton buttonOK { get; set; }

		[Outlet]
		NSButton checkBoxOption { get; set; }

		[Outlet]
		NSImageView imageOffset { get; set; }

		[Outlet]
		NSTextField labelCheckBox { get; set; }

		[Outlet]
		NSTextField labelCorner { get; set; }

		[Outlet]
		NSTextField labelDirection { get; set; }

		[Outlet]
		NSTextField labelOption { get; set; }

		[Outlet]
		NSTextField labelOriginalLine { get; set; }

		[Outlet]
		NSTextField labelSpacing { get; set; }

		[Outlet]
		NumericUpDownView numericUpDownSpacing { get; set; }

		[Outlet]
		NSPopUpButton popupButtonCorner { get; set; }

		[Outlet]
		NSPopUpButton popupButtonDirection { get; set; }

		[Outlet]
		NSPopUpButton popupButtonLine { get; set; }

		/// <summary>
		/// Disposes each outlet that is still set and then clears it, so a second call releases
		/// nothing twice.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (buttonCancel != null) {
				buttonCancel.Dispose ();
				buttonCancel = null;
			}

			if (buttonOK != null) {
				buttonOK.Dispose ();
				buttonOK = null;
			}

			if (checkBoxOption != null) {
				checkBoxOption.Dispose ();
				checkBoxOption = null;
			}

			if (imageOffset != null) {
				imageOffset.Dispose ();
				imageOffset = null;
			}

			if (labelCheckBox != null) {
				labelCheckBox.Dispose ();
				labelCheckBox = null;
			}

			if (labelCorner != null) {
				labelCorner.Dispose ();
				labelCorner = null;
			}

			if (labelDirection != null) {
				labelDirection.Dispose ();
				labelDirection = null;
			}

			if (labelOption != null) {
				labelOption.Dispose ();
				labelOption = null;
			}

			if (labelOriginalLine != null) {
				labelOriginalLine.Dispose ();
				labelOriginalLine = null;
			}

			if (labelSpacing != null) {
				labelSpacing.Dispose ();
				labelSpacing = null;
			}

			if (numericUpDownSpacing != null) {
				numericUpDownSpacing.Dispose ();
				numericUpDownSpacing = null;
			}

			if (popupButtonCorner != null) {
				popupButtonCorner.Dispose ();
				popupButtonCorner = null;
			}

			if (popupButtonDirection != null) {
				popupButtonDirection.Dispose ();
				popupButtonDirection = null;
			}

			if (popupButtonLine != null) {
				popupButtonLine.Dispose ();
				popupButtonLine = null;
			}
		}
	}
}
