/*
 * Runs the resize dialog, which edits horizontal and vertical stretch percentages held in a
 * ShapeStretchDialogViewModel. InitializeViews sets the texts, wires OK and Cancel to
 * ButtonSelectedCommand and subscribes to view model changes. SetBindings binds the aspect-ratio
 * checkbox and the two percentage fields. Closing the window runs the view model's
 * ClosingWindowCommand after the base handling.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;
using System.ComponentModel;
using TORMENEX.Core.DisplayObject;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Mac.Views.Base;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    [Register("ShapeStretchViewController")]
    public class ShapeStretchViewController : ViewControllerBase
    {
        #region Constructors

        public ShapeStretchViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export("initWithCoder:")]
        public ShapeStretchViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        /// <summary>
        /// Loads the interface from the nib named ShapeStretchView in the main bundle.
        /// </summary>
        public ShapeStretchViewController () : base ("ShapeStretchView", NSBundle.MainBundle)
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
            labelWidth.StringValue = Resources.LABEL_WIDTH;
            labelHeight.StringValue = Resources.LABEL_HEIGHT;
            checkBoxRatio.Title = Resources.CHECKBOX_STRETCH_ASPECT_RATIO;
            buttonOK.Title = Resources.BUTTON_TITLE_OK;
            buttonCancel.Title = Resources.BUTTON_TITLE_CANCEL;

            // ApplyEditingValues runs first, so whatever it commits is in place before the command
            // handles entry 0 of CommonButtonList. Cancel sends entry 1 without applying anything.
            buttonOK.Activated += (sender, e) => {
                ApplyEditingValues ();
                ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [0]);
            };

            buttonCancel.Activated += (sender, e) => {
                ViewModel.ButtonSelectedCommand.Execute (ViewModel.CommonButtonList [1]);
            };

            // The handler is attached once per InitializeViews call and clears first responder on
            // every view model property change.
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

        }

        protected override void SetBindings ()
        {
            var set = this.CreateBindingSet<ShapeStretchViewController, ShapeStretchDialogViewModel> ();

            set.Bind (checkBoxRatio).For (v => v.State).To (vm => vm.KeepAspectRatio);
            // The checkbox's State follows KeepAspectRatio, while ShouldEnableForAspectRatio
            // decides whether it can be toggled.
            set.Bind (checkBoxRatio).For (v => v.Enabled).To (vm => vm.ShouldEnableForAspectRatio);
            // Only the value is bound here; the limits below are fixed in code, unlike the offset
            // dialog, where they come from the view model.
            numericUpDownWidth.Bind (this, set).With (v => v.Value, _vm => _vm.StretchPercentX);
            numericUpDownWidth.Decimal = 1;
            // The width field allows 5.0 to 2000.0 with a step of 10.0 and one decimal place,
            // shown with the percent unit. The height field below uses the same limits.
            numericUpDownWidth.MaxValue = 2000.0;
            numericUpDownWidth.MinValue = 5.0;
            numericUpDownWidth.Step = 10.0;
            numericUpDownWidth.Unit = Resources.LABEL_UNIT_PERCENT;

            numericUpDownHeight.Bind (this, set).With (v => v.Value, _vm => _vm.StretchPercentY);
            numericUpDownHeight.Decimal = 1;
            numericUpDownHeight.MaxValue = 2000.0;
            numericUpDownHeight.MinValue = 5.0;
            numericUpDownHeight.Step = 10.0;
            numericUpDownHeight.Unit = Resources.LABEL_UNIT_PERCENT;

            set.Apply ();
        }

        protected override System.Collections.Generic.IEnumerable<NumericUpDownView> InitializeTextFields ()
        {
            // Supplies the base class hook with both percentage fields, width first and then
            // height.
            return new NumericUpDownView[]{ numericUpDownWidth, numericUpDownHeight };
        }

        public new ShapeStretchView View {
            get {
                return (ShapeStretchView)base.View;
            }
        }

        public new ShapeStretchDialogViewModel ViewModel {
            get { return (ShapeStretchDialogViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get {
                return Resources.TITLEBAR_RESIZE_SCALE;
            }
        }

        protected override void OnWindowClose ()
        {
            // The base close handling runs first, and then the view model is told through
            // ClosingWindowCommand.
            base.OnWindowClose ();
            ViewModel.ClosingWindowCommand.Execute ();
        }

        void ViewModel_PropertyChanged (object sender, PropertyChangedEventArgs e)
        {
            RemoveFirstResponderFromTextField ();
        }

        [Outlet]
        NSButton buttonCancel { get; set; }

        [Outlet]
        NSButton buttonOK { get; set; }

        [Outlet]
        NSButton checkBoxRatio { get; set; }

        [Outlet]
        NSTextField labelHeight { get; set; }

        [Outlet]
        NSTextField labelWidth { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownHeight { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownWidth { get; set; }

        /// <summary>
        /// Disposes each outlet that is still set and then clears it, so a repeated call skips
        /// controls already released.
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

            if (checkBoxRatio != null) {
                checkBoxRatio.Dispose ();
                checkBoxRatio = null;
            }

            if (labelHeight != null) {
                labelHeight.Dispose ();
                labelHeight = null;
            }

            if (labelWidth != null) {
                labelWidth.Dispose ();
                labelWidth = null;
            }

            if (numericUpDownHeight != null) {
                numericUpDownHeight.Dispose ();
                numericUpDownHeight = null;
            }

            if (numericUpDownWidth != null) {
                numericUpDownWidth.Dispose ();
                numericUpDownWidth = null;
            }
        }
    }
}
