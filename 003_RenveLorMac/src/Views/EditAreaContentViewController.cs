/*
 * Drives the artboard settings panel from an EditAreaViewModel. It fills popups from the view
 * model's display collections and binds checkboxes and numeric steppers through an MvvmCross
 * fluent binding set. It also exposes KVC-exported properties (localized labels and tooltips,
 * visibility and enable flags, selected popup indices) that read the view model live. While the
 * view is visible, every view-model property change runs one handler that re-announces those keys
 * with WillChangeValue/DidChangeValue and re-syncs the popups. The view model has to come through
 * the constructor before the view appears or SetBindings runs.
 */
using System;
using System.Collections.Generic;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.CustomControl;
using Strings = RenveLor.Resources.Strings.Resources;
using Foundation;
using MvvmCross.Binding.BindingContext;
using ScanCanvas.Geometry;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using static ScanCanvas.Geometry.UnitConverter;
using Unit = ScanCanvas.Geometry.UnitConverter.Unit;

namespace RenveLor.Mac.Views
{
    [Register ("EditAreaContentViewController")]
    public class EditAreaContentViewController : TextFieldMonitoringViewController
    {

        /// <summary>
        /// Read by every exported property, the refresh handler and SetBindings; only the
        /// EditAreaViewModel constructor assigns it, so the other constructors leave it null.
        /// </summary>
        private EditAreaViewModel _vm;

        #region Constructors

        // Called when created from unmanaged code
        public EditAreaContentViewController (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        // Called when created directly from a XIB file
        [Export ("initWithCoder:")]
        public EditAreaContentViewController (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        // Call to load from the XIB/NIB file
        public EditAreaContentViewController () : base ("EditAreaContentView", NSBundle.MainBundle)
        {
            Initialize ();
        }

        public EditAreaContentViewController(EditAreaViewModel vm) : base ("EditAreaContentView", NSBundle.MainBundle)
        {
            _vm = vm;
            // Initialize runs after _vm is set, though it does not itself read _vm.
            Initialize ();
        }
        
        // Shared initialization code
        void Initialize ()
        {

            // Reading View makes NSViewController load its view from the nib if it is not yet
            // loaded, so outlets are connected once construction returns; the view also gets a
            // backing layer.
            View.WantsLayer = true;
        }

        #endregion

        //strongly typed view accessor
        public new EditAreaContentView View {
            get {
                // Explicit cast: if the loaded root view is not an EditAreaContentView this throws
                // InvalidCastException.
                return (EditAreaContentView)base.View;
            }
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
        }

        public override void ViewWillAppear ()
        {
            // Force layout depending on current ViewModel property.
            ViewModel_PropertyChanged (null, null);
            // Refresh first, then subscribe. The handler ignores sender and args, so the null call
            // above is a full refresh from current view-model state.
            _vm.PropertyChanged += ViewModel_PropertyChanged;
            base.ViewWillAppear ();
        }

        public override void ViewWillDisappear ()
        {
            // Pairs with the subscription in ViewWillAppear, so the handler is attached once per
            // appearance and does not run while hidden.
            _vm.PropertyChanged -= ViewModel_PropertyChanged;
            base.ViewWillDisappear ();
        }

        /// <summary>
        /// Reapplies everything regardless of which property changed. Trace: selectUnit announces
        /// the unit index and rebuilds the artboard popup, which already announces
        /// ArtboardSizeSelectedIndex, and selectArtboardSize then announces it a second time.
        /// RemoveFirstResponderFromTextField comes from the base class and runs before the
        /// visibility keys are re-announced.
        /// </summary>
        void ViewModel_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Refresh view.
            selectUnit ();
            selectArtboardSize ();
            RemoveFirstResponderFromTextField ();
            // A Will/Did pair with nothing stored in between makes key-value observers re-read the
            // exported getter, which derives its value from _vm.
            WillChangeValue ("IsHiddenCanvasSize");
            DidChangeValue ("IsHiddenCanvasSize");
            WillChangeValue ("IsHiddenCanvasDirection");
            DidChangeValue ("IsHiddenCanvasDirection");
            WillChangeValue ("IsHiddenPrintMark");
            DidChangeValue ("IsHiddenPrintMark");
            selectAreaDirection ();
            // ColorForMatVisible and ColorForPrintMark are computed from the enable flags, so each
            // is re-announced alongside its flag.
            WillChangeValue ("EnableForMatVisible");
            DidChangeValue ("EnableForMatVisible");
            WillChangeValue ("ColorForMatVisible");
            DidChangeValue ("ColorForMatVisible");
            WillChangeValue ("ColorForPrintMark");
            DidChangeValue ("ColorForPrintMark");
            WillChangeValue ("EnableForPrintMark");
            DidChangeValue ("EnableForPrintMark");
            // Dims each image when its option is disabled: ShouldEnableForMatVisible false gives
            // AlphaValue 0.5, true gives 1.
            imageShowMat.AlphaValue = EnableForMatVisible ? 1 : 0.5f;
            imageShowPrintMark.AlphaValue = EnableForPrintMark ? 1 : 0.5f;
        }

        /// <summary>
        /// The binding set is dereferenced on first use, so a non-null set must be passed despite
        /// the default; _vm must be set too.
        /// </summary>
        public void SetBindings (MvxFluentBindingDescriptionSet<EditAreaViewController, EditAreaViewModel> bindingSet = null)
        {
            // Binds each checkbox's State to a boolean view-model flag.
            bindingSet.Bind (checkBoxShowRuler).For (v => v.State)
                .To (vm => vm.RulerVisible);
            bindingSet.Bind (checkBoxShowMat).For (v => v.State)
                .To (vm => vm.MatImageVisible);
            bindingSet.Bind (checkBoxShowGrid).For (v => v.State)
                .To (vm => vm.GridVisible);
            bindingSet.Bind (checkBoxSnapToGrid).For (v => v.State)
                .To (vm => vm.GridSnapEnable);
            bindingSet.Bind (checkBoxShowPrintMark).For (v => v.State)
                .To (vm => vm.PrintMarkVisible);

            // Items are the non-null DisplayName values of UnitDisplayCollection in collection
            // order. The selection then comes from UnitSelectedIndex, and selectUnit also rebuilds
            // the artboard popup.
            popupButtonUnit.RemoveAllItems ();
            popupButtonUnit.AddItems ((from i in _vm.UnitDisplayCollection select i.DisplayName).Where (i => i != null)
                .ToArray ());
            selectUnit ();
            popupButtonUnit.SelectItem (UnitSelectedIndex);

            // The width stepper takes its value, range, step, unit, decimal places and enabled
            // state from the view model; its maximum is width-specific, while its minimum is
            // shared with height.
            numericUpDownAreaWidth.Bind (bindingSet)
                .With (v => v.Value, _vm => _vm.AreaWidth)
                .With (v => v.MaxValue, _vm => _vm.AreaSizeWidthMaxValue)
                .With (v => v.MinValue, _vm => _vm.AreaSizeMinValue)
                .With (v => v.Step, _vm => _vm.Step)
                .With (v => v.Unit, _vm => _vm.DisplayUnit)
                .With (v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForAreaWidth);

            // Set after binding, for width and height only; these two bind Enabled, and grid
            // spacing does not.
            numericUpDownAreaWidth.Controller.ShouldShowValueInDisable = true;
            numericUpDownAreaWidth.ToolTip = ToolTipAreaWidth;

            numericUpDownAreaHeight.Bind (bindingSet)
                .With (v => v.Value, _vm => _vm.AreaHeight)
                .With (v => v.MaxValue, _vm => _vm.AreaSizeHeightMaxValue)
                .With (v => v.MinValue, _vm => _vm.AreaSizeMinValue)
                .With (v => v.Step, _vm => _vm.Step)
                .With (v => v.Unit, _vm => _vm.DisplayUnit)
                .With (v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForAreaHeight);

            numericUpDownAreaHeight.Controller.ShouldShowValueInDisable = true;
            numericUpDownAreaHeight.ToolTip = ToolTipAreaHeight;

            // Grid spacing has its own min and max, binds no Enabled state, and shares step, unit
            // and decimals with the area steppers.
            numericUpDownGridSpacing.Bind (bindingSet)
                .With (v => v.Value, _vm => _vm.GridSize)
                .With (v => v.MaxValue, _vm => _vm.DispGridSizeMaxValue)
                .With (v => v.MinValue, _vm => _vm.DispGridSizeMinValue)
                .With (v => v.Step, _vm => _vm.Step)
                .With (v => v.Unit, _vm => _vm.DisplayUnit)
                .With (v => v.Decimal, _vm => _vm.Decimal);

            numericUpDownGridSpacing.ToolTip = Strings.TOOLTIP_GRID_SPACING;
            // Copied once at bind time, so later changes to ShouldUpdateValueOnLostFocusGridSize
            // do not reach the stepper.
            numericUpDownGridSpacing.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusGridSize;

            // Filled the same way as the unit popup, but nothing rebuilds it on a unit change,
            // unlike the artboard popup.
            popupAreaDirection.RemoveAllItems ();
            popupAreaDirection.AddItems (
                (from i in _vm.DirectionDisplayCollection select i.DisplayName).Where (i => i != null)
                .ToArray ());
            selectAreaDirection ();
            popupAreaDirection.SelectItem (AreaDirectionSelectedIndex);

        }

        /// <summary>
        /// Gives the base class the three steppers, in the order width, height, grid spacing.
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields ()
        {
            return new[] {
                this.numericUpDownAreaWidth,
                this.numericUpDownAreaHeight,
                this.numericUpDownGridSpacing
            };
        }

        /// <summary>
        /// Rebuilds the artboard popup from CanvasTypeDisplayCollection, skipping null names, and
        /// reselects the current canvas type. It runs from selectUnit and from the
        /// UnitSelectedIndex setter, so every refresh and every unit change repopulates it.
        /// </summary>
        private void SetArtboardSizeCollection ()
        {
            //Popup button Artboard Size
            popupButtonArtboardSize.RemoveAllItems ();
            popupButtonArtboardSize.AddItems ((from i in _vm.CanvasTypeDisplayCollection select i.DisplayName).Where (i => i != null)
                .ToArray ());
            selectArtboardSize ();
            popupButtonArtboardSize.SelectItem (ArtboardSizeSelectedIndex);
        }        

        #region Localize
        /// <summary>
        /// Only raises change notifications; the index itself is computed on each read from _vm.
        /// </summary>
        public void selectArtboardSize ()
        {
            WillChangeValue ("ArtboardSizeSelectedIndex");
            DidChangeValue ("ArtboardSizeSelectedIndex");
        }
        /// <summary>
        /// Besides announcing the unit index, it rebuilds the artboard popup and its selection.
        /// </summary>
        public void selectUnit ()
        {
            WillChangeValue ("UnitSelectedIndex");
            DidChangeValue ("UnitSelectedIndex");
            SetArtboardSizeCollection();
        }
        public void selectAreaDirection ()
        {
            WillChangeValue ("AreaDirectionSelectedIndex");
            DidChangeValue ("AreaDirectionSelectedIndex");
        }

        /// <summary>
        /// KVC sees this under the key ToolTipArtboardSize, not under the C# name ToolTipShow. Like
        /// the other label and tooltip properties it returns a localized resource string, and the
        /// refresh handler never re-announces it.
        /// </summary>
        [Export ("ToolTipArtboardSize")]
        public string ToolTipShow { get { return Strings.TOOLTIP_ARTBOARD_SIZE; } }
        [Export ("ToolTipRulerUnit")]
        public string ToolTipRulerUnit { get { return Strings.TOOLTIP_RULER_UNIT; } }
        [Export("ToolTipShowRuler")]
        public string ToolTipShowRuler { get { return Strings.TOOLTIP_SHOW_RULER; } }
        [Export("ToolTipShowMat")]
        public string ToolTipShowMat { get { return Strings.TOOLTIP_SHOW_MAT; } }
        [Export("ToolTipShowGrid")]
        public string ToolTipShowGrid { get { return Strings.TOOLTIP_SHOW_GRID; } }
        [Export("ToolTipSnapToGrid")]
        public string ToolTipSnapToGrid { get { return Strings.TOOLTIP_SNAP_GRID; } }
        [Export("ToolTipGridSpacing")]
        public string ToolTipGridSpacing { get { return Strings.TOOLTIP_GRID_SPACING; } }

        [Export("TitleArtboard")]
        public string TitleArtboard { get { return Strings.TITLE_ARTBOARD; } }
        [Export("LabelArtboardSize")]
        public string LabelArtboardSize { get { return Strings.LABEL_ARTBORD_SIZE; } }
        [Export("TitleRuler")]
        public string TitleRuler { get { return Strings.TITLE_RULER; } }
        [Export("LabelUnit")]
        public string LabelUnit { get { return Strings.LABEL_UNIT; } }
        [Export("LabelShowRuler")]
        public string LabelShowRuler { get { return Strings.LABEL_SHOW_RULER; } }
        [Export("TitleView")]
        public string TitleView { get { return Strings.TITLE_VIEW; } }
        [Export("LabelShowMat")]
        public string LabelShowMat { get { return Strings.LABEL_SHOW_MAT; } }
        [Export("LabelShowGrid")]
        public string LabelShowGrid { get { return Strings.LABEL_SHOW_GRID; } }
        [Export("LabelSnapToGrid")]
        public string LabelSnapToGrid { get { return Strings.LABEL_SNAP_TO_GRID; } }
        [Export("LabelGridSpacing")]
        public string LabelGridSpacing { get { return Strings.LABEL_GRID_SPACING; } }

        /// <summary>
        /// The getter is the position of SelectedCanvasAreaType in CanvasTypeDisplayCollection, so
        /// the third entry selected gives 2. The setter maps an index back to the entry at that
        /// position.
        /// </summary>
        [Export ("ArtboardSizeSelectedIndex")]
        public int ArtboardSizeSelectedIndex
        {
            get { return _vm.CanvasTypeDisplayCollection.IndexOf (_vm.SelectedCanvasAreaType); }
            set
            {
                _vm.SelectedCanvasAreaType = _vm.CanvasTypeDisplayCollection [value];
            }
        }

        /// <summary>
        /// Same mapping for units, except that setting it also rebuilds the artboard popup and
        /// reselects its entry.
        /// </summary>
        [Export ("UnitSelectedIndex")]
        public int UnitSelectedIndex
        {
            get { return _vm.UnitDisplayCollection.IndexOf (_vm.SelectedUnit); }
            set
            {
                _vm.SelectedUnit = _vm.UnitDisplayCollection [value];
                SetArtboardSizeCollection ();
            }
        }

        [Export ("LabelArtBoardWidth")]
        public string LabelArtBoardWidth { get { return Strings.LABEL_WIDTH; } }
        [Export ("LabelArtBoardHeight")]
        public string LabelArtBoardHeight { get { return Strings.LABEL_HEIGHT; } }
        [Export ("LabelArtBoardDirection")]
        public string LabelArtBoardDirection { get { return Strings.LABEL_DIRECTION; } }

        [Export ("ToolTipAreaWidth")]
        public string ToolTipAreaWidth { get { return Strings.TOOLTIP_ARTBOARD_WIDTH; } }
        [Export ("ToolTipAreaHeight")]
        public string ToolTipAreaHeight { get { return Strings.TOOLTIP_ARTBOARD_HEIGHT; } }
        [Export ("ToolTipAreaDirection")]
        public string ToolTipAreaDirection { get { return Strings.TOOLTIP_ARTBOARD_DIRECTION; } }

        /// <summary>
        /// Visibility keys invert the view model's flags: ShouldShowAreaSizeOption true yields
        /// IsHiddenCanvasSize false.
        /// </summary>
        [Export ("IsHiddenCanvasSize")]
        public bool IsHiddenCanvasSize { get { return !_vm.ShouldShowAreaSizeOption; } }
        [Export ("IsHiddenCanvasDirection")]
        public bool IsHiddenCanvasDirection { get { return !_vm.ShouldShowDirection; } }
        /// <summary>
        /// These enable keys are exported, but the refresh handler never announces them; the
        /// steppers take their enabled state from the MvvmCross bindings instead.
        /// </summary>
        [Export ("EnableForAreaWidth")]
        public bool EnableForAreaWidth { get { return _vm.ShouldEnableForAreaWidth; } }
        [Export ("EnableForAreaHeight")]
        public bool EnableForAreaHeight { get { return _vm.ShouldEnableForAreaHeight; } }
        [Export ("EnableForAreaDirection")]
        public bool EnableForAreaDirection { get { return _vm.ShouldEnableForDirection; } }
        /// <summary>
        /// Index mapping for directions, like the artboard one; setting it changes only
        /// SelectedDirection and rebuilds nothing.
        /// </summary>
        [Export ("AreaDirectionSelectedIndex")]
        public int AreaDirectionSelectedIndex
        {
            get { return _vm.DirectionDisplayCollection.IndexOf (_vm.SelectedDirection); }
            set { _vm.SelectedDirection = _vm.DirectionDisplayCollection [value]; }
        }

        [Export ("IsHiddenPrintMark")]
        public bool IsHiddenPrintMark { get { return !_vm.ShouldShowPrintMark; } }
        [Export ("LabelPrintMark")]
        public string LabelPrintMark { get { return Strings.LABEL_PRINT_MARK; } }
        [Export("LabelShowPrintMark")]
        public string LabelShowPrintMark { get { return Strings.LABEL_SHOW_PRINT_MARK; } }
        [Export("ToolTipShowPrintMark")]
        public string ToolTipShowPrintMark { get { return Strings.TOOLTIP_SHOW_PRINT_MARK; } }
        [Export("EnableForPrintMark")]
        public bool EnableForPrintMark { get { return _vm.ShouldEnableForPrintMark; } }

        [Export("EnableForMatVisible")]
        public bool EnableForMatVisible { get { return _vm.ShouldEnableForMatVisible; } }
        /// <summary>
        /// Follows EnableForMatVisible: enabled gives NSColor.ControlText, disabled gives
        /// DisabledControlText.
        /// </summary>
        [Export("ColorForMatVisible")]
        public NSColor ColorForMatVisible { get { return EnableForMatVisible ? NSColor.ControlText : NSColor.DisabledControlText; } }
        [Export("ColorForPrintMark")]
        public NSColor ColorForPrintMark { get { return EnableForPrintMark ? NSColor.ControlText : NSColor.DisabledControlText; } }
        #endregion

        /// <summary>
        /// Outlets are connected when the nib loads and are null before that.
        /// </summary>
        [Outlet]
        NSButton checkBoxShowGrid { get; set; }

        [Outlet]
        NSButton checkBoxShowMat { get; set; }

        [Outlet]
        NSButton checkBoxShowPrintMark { get; set; }

        [Outlet]
        NSButton checkBoxShowRuler { get; set; }

        [Outlet]
        NSButton checkBoxSnapToGrid { get; set; }

        [Outlet]
        NSImageView imageShowMat { get; set; }

        [Outlet]
        NSImageView imageShowPrintMark { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownAreaHeight { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownAreaWidth { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownGridSpacing { get; set; }

        [Outlet]
        NSPopUpButton popupAreaDirection { get; set; }

        [Outlet]
        NSPopUpButton popupButtonArtboardSize { get; set; }

        [Outlet]
        NSPopUpButton popupButtonUnit { get; set; }

        [Outlet]
        NSStackView stackViewOptional { get; set; }

        /// <summary>
        /// Disposes each connected outlet and clears its reference, so a second call finds only
        /// nulls and does nothing.
        /// </summary>
        void ReleaseDesignerOutlets ()
        {
            if (checkBoxShowGrid != null) {
                checkBoxShowGrid.Dispose ();
                checkBoxShowGrid = null;
            }

            if (checkBoxShowMat != null) {
                checkBoxShowMat.Dispose ();
                checkBoxShowMat = null;
            }

            if (checkBoxShowPrintMark != null) {
                checkBoxShowPrintMark.Dispose ();
                checkBoxShowPrintMark = null;
            }

            if (checkBoxShowRuler != null) {
                checkBoxShowRuler.Dispose ();
                checkBoxShowRuler = null;
            }

            if (checkBoxSnapToGrid != null) {
                checkBoxSnapToGrid.Dispose ();
                checkBoxSnapToGrid = null;
            }

            if (imageShowMat != null) {
                imageShowMat.Dispose ();
                imageShowMat = null;
            }

            if (imageShowPrintMark != null) {
                imageShowPrintMark.Dispose ();
                imageShowPrintMark = null;
            }

            if (numericUpDownAreaHeight != null) {
                numericUpDownAreaHeight.Dispose ();
                numericUpDownAreaHeight = null;
            }

            if (numericUpDownAreaWidth != null) {
                numericUpDownAreaWidth.Dispose ();
                numericUpDownAreaWidth = null;
            }

            if (numericUpDownGridSpacing != null) {
                numericUpDownGridSpacing.Dispose ();
                numericUpDownGridSpacing = null;
            }

            if (popupAreaDirection != null) {
                popupAreaDirection.Dispose ();
                popupAreaDirection = null;
            }

            if (popupButtonArtboardSize != null) {
                popupButtonArtboardSize.Dispose ();
                popupButtonArtboardSize = null;
            }

            if (popupButtonUnit != null) {
                popupButtonUnit.Dispose ();
                popupButtonUnit = null;
            }

            if (stackViewOptional != null) {
                stackViewOptional.Dispose ();
                stackViewOptional = null;
            }
        }
    }
}
