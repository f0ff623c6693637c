/*
 * Controller for the weeding box dialog, which edits spacing, size and options for a box type
 * picked from a popup menu. InitializeViews localizes the labels, wires OK and Cancel to the view
 * model's button command and builds the popup menu. SetBindings ties the checkboxes, icon and four
 * numeric up/down controls to view model properties with MvvmCross. While the view is visible, any
 * view model property change re-announces three exported enable flags. These flags are plain
 * pass-throughs to the view model, so they need these explicit notifications.
 */
using AppKit;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.Converters;
using RenveLor.Mac.Views.CustomControl;
using Strings = RenveLor.Resources.Strings.Resources;
using Foundation;
using MvvmCross.Binding.BindingContext;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RenveLor.Mac.Views
{
	public partial class WeedingBoxViewController : ViewControllerBase
	{
		public WeedingBoxViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WeedingBoxViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public WeedingBoxViewController()
			: base("WeedingBoxView", NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}

		#region ViewController Life Cycle

		protected override void InitializeViews ()
		{
			// WantsLayer must be set before Layer is used, or there is no layer to give the border
			// to.
			imageIcon.WantsLayer = true;
			imageIcon.Layer.BorderWidth = 1f;
			imageIcon.Layer.BorderColor = NSColor.Black.CGColor;
			labelWeedingStyle.StringValue = Strings.LABEL_WEEDBOX_TYPE;
			labelWeedingSpace.StringValue = Strings.LABEL_SPACING;
			labelWeedingWidth.StringValue = Strings.LABEL_WIDTH;
			labelWeedingHeight.StringValue = Strings.LABEL_HEIGHT;
			labelObjectSpace.StringValue = Strings.LABEL_MINIMUN_SPACING_OF_OBJECTS;
			labelConsiderGroup.StringValue = Strings.CHECKBOX_CONSIDERING_GROUP;
			checkBoxWeedingAspect.Title = Strings.CHECKBOX_STRETCH_ASPECT_RATIO;
			buttonOK.Title = Strings.BUTTON_TITLE_OK;
			buttonCancel.Title = Strings.BUTTON_TITLE_CANCEL;

			// ApplyEditingValues runs before the OK command, so whatever it applies is in place
			// when the view model handles OK; Cancel skips it.
			buttonOK.Activated += (sender, e) => {
				ApplyEditingValues();
				// The enum value cast to int indexes CommonButtonList, so the list order must
				// match BaseDialogViewModel.Buttons.
				ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)BaseDialogViewModel.Buttons.OK]);
			};

			buttonCancel.Activated += (sender, e) => {
				ViewModel.ButtonSelectedCommand.Execute(ViewModel.CommonButtonList[(int)BaseDialogViewModel.Buttons.Cancel]);
			};

			// Needs ViewModel already set, since the menu comes from its type collection and
			// selection.
			setupPopupButtonMenus();
		}

		protected override void SetBindings()
		{
			var set = this.CreateBindingSet<WeedingBoxViewController, WeedingBoxDialogViewModel>();
			set.Bind(checkBoxWeedingAspect).For(v => v.State).To(vm => vm.KeepAspectRatio);
			// The aspect checkbox shares ShouldEnableForFixedSize with the width and height
			// controls, so all three switch on and off together.
			set.Bind(checkBoxWeedingAspect).For(v => v.Enabled).To(vm => vm.ShouldEnableForFixedSize);
			set.Bind(checkBoxConsideringGroup).For(v => v.State).To(vm => vm.GroupAsSingleObject);
			// The group checkbox and the object spacing control both follow
			// ShouldEnableForRecursive.
			set.Bind(checkBoxConsideringGroup).For(v => v.Enabled).To(vm => vm.ShouldEnableForRecursive);
			set.Bind(imageIcon).For(v => v.Image).To(vm => vm.WeedingBoxImagePath).WithConversion(new PathImageConverter(), null);

			// NumericUpDownController
			numericUpDownObjectSpacing.Bind<WeedingBoxViewController, WeedingBoxDialogViewModel>(set)
									  .With(v => v.MaxValue, _vm => _vm.ObjectSpacingMaxValue)
									  .With(v => v.MinValue, _vm => _vm.ObjectSpacingMinValue)
									  .With(v => v.Value, _vm => _vm.ObjectSpacing)
									  .With(v => v.Step, _vm => _vm.SpacingStep)
									  .With(v => v.Unit, _vm => _vm.Unit)
									  .With(v => v.Decimal, _vm => _vm.Decimal)
									  .With(v => v.Enabled, _vm => _vm.ShouldEnableForRecursive);

			// The offset spacing control has its own enable flag, ShouldEnableForExternalOffset,
			// but shares SpacingStep, Unit and Decimal with object spacing.
			numericUpDownSpacing.Bind<WeedingBoxViewController, WeedingBoxDialogViewModel>(set)
								.With(v => v.MaxValue, _vm => _vm.SpacingMaxValue)
								.With(v => v.MinValue, _vm => _vm.SpacingMinValue)
								.With(v => v.Value, _vm => _vm.OffsetSpacing)
								.With(v => v.Step, _vm => _vm.SpacingStep)
								.With(v => v.Unit, _vm => _vm.Unit)
								.With(v => v.Decimal, _vm => _vm.Decimal)
								.With(v => v.Enabled, _vm => _vm.ShouldEnableForExternalOffset);

			// Width and height share the Length min, max and step values and differ only in the
			// bound value.
			numericUpDownWidth.Bind<WeedingBoxViewController, WeedingBoxDialogViewModel>(set)
							  .With(v => v.MaxValue, _vm => _vm.LengthMaxValue)
							  .With(v => v.MinValue, _vm => _vm.LengthMinValue)
							  .With(v => v.Value, _vm => _vm.HorizontalLength)
							  .With(v => v.Step, _vm => _vm.LengthStep)
							  .With(v => v.Unit, _vm => _vm.Unit)
							  .With(v => v.Decimal, _vm => _vm.Decimal)
							  .With(v => v.Enabled, _vm => _vm.ShouldEnableForFixedSize);

			numericUpDownHeight.Bind<WeedingBoxViewController, WeedingBoxDialogViewModel>(set)
							   .With(v => v.MaxValue, _vm => _vm.LengthMaxValue)
							   .With(v => v.MinValue, _vm => _vm.LengthMinValue)
							   .With(v => v.Value, _vm => _vm.VerticalLength)
							   .With(v => v.Step, _vm => _vm.LengthStep)
							   .With(v => v.Unit, _vm => _vm.Unit)
							   .With(v => v.Decimal, _vm => _vm.Decimal)
							   .With(v => v.Enabled, _vm => _vm.ShouldEnableForFixedSize);

			// MvvmCross bindings in the set take effect only once Apply is called, so every Bind
			// and With must come before it.
			set.Apply ();
		}

		protected override IEnumerable<NumericUpDownView> InitializeTextFields()
		{
			// Hands the base class the four numeric up/down controls of this dialog.
			return new[]{
				numericUpDownObjectSpacing,
				numericUpDownSpacing,
				numericUpDownWidth,
				numericUpDownHeight
			};
		}

		#endregion

		#region SubView

		public new WeedingBoxView View
		{
			get { return (WeedingBoxView)base.View; }
		}

		#endregion

		#region ViewModel

		public new WeedingBoxDialogViewModel ViewModel
		{
			get { return (WeedingBoxDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		#endregion

		#region Common Methods

		public override string Title
		{
			get { return Strings.TITLEBAR_WEEDING_BOX; }
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			// Calling the handler once with nulls announces the current enable flags before the
			// subscription picks up later changes.
			PropertyChanged (null, null);
			ViewModel.PropertyChanged += PropertyChanged;
		}

		public override void ViewWillDisappear ()
		{
			base.ViewWillDisappear ();
			// Balances the subscription in ViewWillAppear, so each visible period holds exactly
			// one handler.
			ViewModel.PropertyChanged -= PropertyChanged;
		}

		/// <summary>
		/// Any view model property change, whatever its name, re-announces all three flags, because
		/// their getters store nothing of their own.
		/// </summary>
		void PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Each Will/Did pair tells key-value observers of the exported key to read the getter
			// again.
			this.WillChangeValue ("ShouldEnableForExternalOffset");
			this.DidChangeValue ("ShouldEnableForExternalOffset");
			this.WillChangeValue ("ShouldEnableForFixedSize");
			this.DidChangeValue ("ShouldEnableForFixedSize");
			this.WillChangeValue ("ShouldEnableForRecursive");
			this.DidChangeValue ("ShouldEnableForRecursive");
			RemoveFirstResponderFromTextField ();
		}

		#endregion

		#region WeedingBoxViewController methods

		/// <summary>
		/// The three exported flags only read the view model; they change for observers only
		/// through the notifications in PropertyChanged.
		/// </summary>
		[Export ("ShouldEnableForExternalOffset")]
		public bool ShouldEnableForExternalOffset { 
			get {
				return ViewModel.ShouldEnableForExternalOffset;
			}
		}

		[Export ("ShouldEnableForFixedSize")]
		public bool ShouldEnableForFixedSize { 
			get {
				return ViewModel.ShouldEnableForFixedSize;
			}
		}

		[Export ("ShouldEnableForRecursive")]
		public bool ShouldEnableForRecursive { 
			get {
				return ViewModel.ShouldEnableForRecursive;
			}
		}

		void setupPopupButtonMenus() 
		{
			var menu = new NSMenu ();
			// Each element is cast to the display object type; its DisplayName becomes the menu
			// item title, in collection order.
			foreach (PropertyDisplayObject<ScanCanvas.Figure.WeedBoxType> wbt in ViewModel.WeedingBoxTypeCollection) {
				menu.AddItem(new NSMenuItem (wbt.DisplayName));
			}

			popupButtonWeedingStyle.Menu = menu;
			// Menu item indexes match collection indexes because the menu was built in collection
			// order; this selects the view model's current type.
			popupButtonWeedingStyle.SelectItem (ViewModel.WeedingBoxTypeCollection.IndexOf(ViewModel.SelectedWeedingBoxType));
		}

		#endregion
	
		[Action("popupButtonChanged:")]
		void popupButtonChanged (Foundation.NSObject sender)
		{
			// Relies on the same index match: the selected item's index picks the type at that
			// position in the collection.
			ViewModel.SelectedWeedingBoxType = ViewModel.WeedingBoxTypeCollection[(int)popupButtonWeedingStyle.IndexOfSelectedItem];
		}
	}
}
