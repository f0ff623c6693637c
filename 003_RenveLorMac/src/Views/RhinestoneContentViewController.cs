/*
 * Drives the rhinestone settings panel of a macOS AppKit view and connects it to a
 * RhinestoneViewModel in two ways. MvvmCross fluent bindings attach thirteen numeric up-down
 * controls to view-model values and limits, while properties marked with Export are read by the
 * nib through key names. ViewWillAppear subscribes, and ViewWillDisappear unsubscribes, a single
 * handler that re-reads every exported state key through UpdateValue and recomputes the stone-size
 * selection whenever the view model changes. The two pop-up menus are filled from view-model
 * collections in collection order, so a menu index and a collection index name the same entry. _vm
 * must be supplied through the view-model constructor before the view appears or is bound.
 */
using System;
using System.ComponentModel;
using System.Linq;
using AppKit;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Base;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using ScanCanvas.Rhinestone;

namespace RenveLor.Mac.Views
{
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name, which is the name a
    /// nib or storyboard uses to create it.
    /// </summary>
    [Register("RhinestoneContentViewController")]
    public class RhinestoneContentViewController : TextFieldMonitoringViewController
    {
        /// <summary>
        /// View model that all bindings and exported properties read from. Only the view-model
        /// constructor sets it, and every handler and exported getter dereferences it without a
        /// null check.
        /// </summary>
        RhinestoneViewModel _vm;

        #region constructor

        /// <summary>
        /// Called by the runtime with an existing native object handle; leaves _vm unset.
        /// </summary>
        public RhinestoneContentViewController(nint handle) : base (handle)
        {
            Initialize();
        }
        /// <summary>
        /// Used when the controller is decoded from an archive such as a nib; _vm stays unset here
        /// too.
        /// </summary>
        [Export("initWithCoder:")]
        public RhinestoneContentViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }
        /// <summary>
        /// Loads the RhinestoneContentView nib from the main bundle without a view model.
        /// </summary>
        public RhinestoneContentViewController() : base("RhinestoneContentView", NSBundle.MainBundle)
        {
            Initialize();
        }
        /// <summary>
        /// The only constructor that sets the view model. _vm is assigned before Initialize, so it
        /// is already in place when Initialize touches View.
        /// </summary>
        public RhinestoneContentViewController(RhinestoneViewModel vm) : base("RhinestoneContentView", NSBundle.MainBundle)
        {
            this._vm = vm;
            Initialize();
        }

        /// <summary>
        /// Reading View on an NSViewController loads its view if it isn't loaded yet, so every
        /// constructor triggers the nib load here. WantsLayer gives the view a backing Core
        /// Animation layer.
        /// </summary>
        void Initialize()
        {
            View.WantsLayer = true;
        }
        #endregion

        #region override methods

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // The refresh runs once before subscribing, so the panel shows current values even if
            // no property changes after it appears.
            ViewModel_PropertyChanged(null, null);
            // Paired with the removal in ViewWillDisappear. Without that pairing, each appearance
            // would add another handler and every change would refresh the panel several times.
            _vm.PropertyChanged += ViewModel_PropertyChanged;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // Unsubscribing here stops the view model from calling into a hidden panel.
            _vm.PropertyChanged -= ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Ignores sender and e and refreshes everything, so it can be called with nulls, as
        /// ViewWillAppear and SetBindings do. Each string passed to UpdateValue must match an
        /// Export name below exactly; StoneSizeEnable is refreshed inside selectStoneSize instead.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs first, so the stone-size pop-up is set up before the remaining keys are
            // refreshed.
            selectStoneSize();
            UpdateValue("ArrangementEnable");
            UpdateValue("StoneSizeSelectedIndex");
            UpdateValue("ArrangePatternSelectedIndex");
            UpdateValue("EnableForShowRhinestoneCountDialog");
            UpdateValue("IsOptionVisible");
            UpdateValue("IsAlongLine");
            UpdateValue("IsLatticeFill");
            UpdateValue("IsContFill");
            UpdateValue("IsCircleFill");
            UpdateValue("IsFitFill");
            // The final step of every refresh, including a refresh triggered by the index setters
            // below.
            RemoveFirstResponderFromTextField();
        }

        /// <summary>
        /// Fills both pop-ups, refreshes the exported keys, then attaches the numeric controls. The
        /// pop-ups are filled before the refresh because the refresh selects items by index, and
        /// those items must already exist. Spacing controls bind value, limits, step, display unit
        /// and decimal count. The angle and step controls bind only value, limits and step, and get
        /// a fixed unit string instead. All thirteen controls get the same Delay value.
        /// </summary>
        public void SetBindings(MvxFluentBindingDescriptionSet<RhinestoneViewController, RhinestoneViewModel> bindingSet = null)
        {
            BindingPopupStoneSize();
            BindingPopupFillPattern();
            ViewModel_PropertyChanged(null, null);

            // Every spacing control shares SpaceMinValue, SpaceMaxValue and SpaceStep, so a change
            // to those limits affects all spacing fields at once.
            numericUpDownAlongLineSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.AlongLineSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownAlongLineSpacing.ToolTip = ToolTipAlongLineSpacing;
            numericUpDownAlongLineSpacing.Delay = 600;
            numericUpDownLatticeFillXSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.LatticeFillXSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownLatticeFillXSpacing.ToolTip = ToolTipHorizontalSpacing;
            numericUpDownLatticeFillXSpacing.Delay = 600;
            numericUpDownLatticeFillYSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.LatticeFillYSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownLatticeFillYSpacing.ToolTip = ToolTipVerticalSpacing;
            numericUpDownLatticeFillYSpacing.Delay = 600;
            numericUpDownLatticeFillDirAngle.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.LatticeFillDirAngle)
                .With(v => v.MaxValue, _vm => _vm.AngleMaxValue)
                .With(v => v.MinValue, _vm => _vm.AngleMinValue)
                .With(v => v.Step, _vm => _vm.AngleStep);
            // Angle controls bind no Unit or Decimal, so the fixed LabelAngleUnit string set here
            // is the only unit they show.
            numericUpDownLatticeFillDirAngle.Unit = LabelAngleUnit;
            numericUpDownLatticeFillDirAngle.ToolTip = ToolTipGridAngle;
            numericUpDownLatticeFillDirAngle.Delay = 600;
            // Has its own slant-angle limits but shares AngleStep with the other angle controls.
            numericUpDownLatticeFillSlantAngle.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.LatticeFillSlantAngle)
                .With(v => v.MaxValue, _vm => _vm.SlantAngleMaxValue)
                .With(v => v.MinValue, _vm => _vm.SlantAngleMinValue)
                .With(v => v.Step, _vm => _vm.AngleStep);
            numericUpDownLatticeFillSlantAngle.Unit = LabelAngleUnit;
            numericUpDownLatticeFillSlantAngle.ToolTip = ToolTipSlantAngle;
            numericUpDownLatticeFillSlantAngle.Delay = 600;
            numericUpDownContFillXSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.ContFillXSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownContFillXSpacing.ToolTip = ToolTipContourSpacing;
            numericUpDownContFillXSpacing.Delay = 600;
            numericUpDownContFillYSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.ContFillYSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownContFillYSpacing.ToolTip = ToolTipContourLineSpacing;
            numericUpDownContFillYSpacing.Delay = 600;
            numericUpDownCircleFillSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.CircleFillSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownCircleFillSpacing.ToolTip = ToolTipCircularLineSpacing;
            numericUpDownCircleFillSpacing.Delay = 600;
            numericUpDownCircleFillStep.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.CircleFillStep)
                .With(v => v.MaxValue, _vm => _vm.StepMaxValue)
                .With(v => v.MinValue, _vm => _vm.StepMinValue)
                .With(v => v.Step, _vm => _vm.StepStep);
            // The unit comes from the same LABEL_UNIT_STEP resource that LabelUnitStep exports to
            // the nib.
            numericUpDownCircleFillStep.Unit = LabelStepUnit;
            numericUpDownCircleFillStep.ToolTip = ToolTipCircularStep;
            numericUpDownCircleFillStep.Delay = 600;
            numericUpDownCircleFillStartAngle.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.CircleFillStartAngle)
                .With(v => v.MaxValue, _vm => _vm.AngleMaxValue)
                .With(v => v.MinValue, _vm => _vm.AngleMinValue)
                .With(v => v.Step, _vm => _vm.AngleStep);
            numericUpDownCircleFillStartAngle.Unit = LabelAngleUnit;
            numericUpDownCircleFillStartAngle.ToolTip = ToolTipCircularAngle;
            numericUpDownCircleFillStartAngle.Delay = 600;
            numericUpDownFitFillXSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.FitFillXSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            // Fit fill reuses the lattice fill tooltips for its horizontal and vertical spacing.
            numericUpDownFitFillXSpacing.ToolTip = ToolTipHorizontalSpacing;
            numericUpDownFitFillXSpacing.Delay = 600;
            numericUpDownFitFillYSpacing.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.FitFillYSpacing)
                .With(v => v.MaxValue, _vm => _vm.SpaceMaxValue)
                .With(v => v.MinValue, _vm => _vm.SpaceMinValue)
                .With(v => v.Step, _vm => _vm.SpaceStep)
                .With(v => v.Unit, _vm => _vm.DisplayUnit)
                .With(v => v.Decimal, _vm => _vm.Decimal);
            numericUpDownFitFillYSpacing.ToolTip = ToolTipVerticalSpacing;
            numericUpDownFitFillYSpacing.Delay = 600;
            numericUpDownFitFillDirAngle.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.FitFillDirAngle)
                .With(v => v.MaxValue, _vm => _vm.AngleMaxValue)
                .With(v => v.MinValue, _vm => _vm.AngleMinValue)
                .With(v => v.Step, _vm => _vm.AngleStep);
            numericUpDownFitFillDirAngle.Unit = LabelAngleUnit;
            numericUpDownFitFillDirAngle.ToolTip = ToolTipFitAngle;
            numericUpDownFitFillDirAngle.Delay = 600;
        }

        /// <summary>
        /// Nothing is bound here; the panel is populated by SetBindings and ViewWillAppear.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
        }

        #endregion

        #region private method

        /// <summary>
        /// Rebuilds the stone-size pop-up from scratch, so calling it again doesn't duplicate
        /// entries. Items are added in collection order, each size prefixed with the
        /// LABEL_RHINESTONE_UNIT text, which keeps item i matched to StoneSizeSSCollection[i]; the
        /// StoneSizeSelectedIndex setter relies on that match. The selection then comes from the
        /// getter, which returns Count when the current size isn't in the collection.
        /// </summary>
        public void BindingPopupStoneSize()
        {
            popupButtonStoneSize.RemoveAllItems();
            popupButtonStoneSize.AddItems(_vm.StoneSizeSSCollection.Select(size => Resources.Strings.Resources.LABEL_RHINESTONE_UNIT + size.ToString()).ToArray());
            popupButtonStoneSize.SelectItem(StoneSizeSelectedIndex);
        }

        /// <summary>
        /// Builds one NSMenuItem per pattern so each entry can carry an image and a styled title,
        /// which a plain list of strings can't. Collection order is kept, so
        /// ArrangePatternSelectedIndex can map menu indices straight to ArrangePatternCollection.
        /// </summary>
        void BindingPopupFillPattern()
        {
            popupButtonArrangePattern.RemoveAllItems();
            foreach (PropertyDisplayObject<RhinestoneManager.ArrangementPatterns> arrangePattern in _vm.ArrangePatternCollection)
            {
                NSMenuItem item = new NSMenuItem();
                var str = new NSMutableAttributedString(arrangePattern.DisplayName);
                // An attributed title carries its own font and paragraph style, so a 13-point
                // system font and the pop-up's current alignment are applied over the whole
                // string, range 0 to Length.
                str.AddAttribute(NSAttributedString.FontAttributeName, NSFont.SystemFontOfSize(13), new NSRange(0, str.Length));
                NSMutableParagraphStyle paragraphStyle = new NSMutableParagraphStyle();
                paragraphStyle.Alignment = popupButtonArrangePattern.Alignment;
                str.AddAttribute(NSAttributedString.ParagraphStyleAttributeName, paragraphStyle, new NSRange(0, str.Length));
                item.AttributedTitle = str;
                // ImagePath is used as the image name passed to ImageNamed.
                item.Image = NSImage.ImageNamed(arrangePattern.ImagePath);
                popupButtonArrangePattern.Menu.AddItem(item);
            }
            // The getter returns -1 when the selected pattern isn't in the collection.
            popupButtonArrangePattern.SelectItem(ArrangePatternSelectedIndex);
        }

        #endregion

        /// <summary>
        /// Hides NSViewController.View with a typed version. The cast throws InvalidCastException
        /// if the loaded root view is not a RhinestoneContentView, and Initialize and every other
        /// View access in this class go through it.
        /// </summary>
        public new RhinestoneContentView View
        {
            get { return (RhinestoneContentView)base.View; }
        }

        /// <summary>
        /// Recomputes the stone-size pop-up state. When StoneSizeEnable is false, null is passed in
        /// place of the view model's StoneSize, together with the collection count. StoneSizeEnable
        /// is refreshed here rather than in ViewModel_PropertyChanged.
        /// </summary>
        void selectStoneSize()
        {
            int? selectedIndex = StoneSizeEnable ? _vm.StoneSize : null;
            PropertyViewUtil.ManageNoselectionItem(selectedIndex, _vm.StoneSizeSSCollection.Count, popupButtonStoneSize);
            UpdateValue("StoneSizeEnable");
        }

        #region Implements PropertyMonitoringViewController
        /// <summary>
        /// Supplies the base class with the thirteen numeric controls bound in SetBindings; a
        /// numeric control added to the panel belongs in this array too. Outlets are null until the
        /// nib loads, which every constructor triggers through Initialize.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<CustomControl.NumericUpDownView> InitializeTextFields()
        {
            CustomControl.NumericUpDownView[] views =
            {
                this.numericUpDownAlongLineSpacing,
                this.numericUpDownLatticeFillXSpacing,
                this.numericUpDownLatticeFillYSpacing,
                this.numericUpDownLatticeFillDirAngle,
                this.numericUpDownLatticeFillSlantAngle,
                this.numericUpDownContFillXSpacing,
                this.numericUpDownContFillYSpacing,
                this.numericUpDownCircleFillSpacing,
                this.numericUpDownCircleFillStep,
                this.numericUpDownCircleFillStartAngle,
                this.numericUpDownFitFillXSpacing,
                this.numericUpDownFitFillYSpacing,
                this.numericUpDownFitFillDirAngle
            };

            return views;
        }
        #endregion

        #region Property

        /// <summary>
        /// The exported strings are read by key name from the nib and return localized resources.
        /// None of them depend on _vm, so none is refreshed through UpdateValue.
        /// </summary>
        [Export("TitleStoneSize")]
        public string TitleStoneSize
        {
            get { return Resources.Strings.Resources.TITLE_RHINESTONE_SIZE; }
        }

        [Export("ToolTipStoneSize")]
        public string ToolTipStoneSize
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_SIZE; }
        }

        [Export("ToolTipStoneSizeTableButton")]
        public string ToolTipStoneSizeTableButton
        {
            get { return Resources.Strings.Resources.TOOLTIP_STONE_SIZE_TABLE_BUTTON; }
        }

        [Export("TitleArrangementPattern")]
        public string TitleArrangementPattern
        {
            get { return Resources.Strings.Resources.TITLE_RHINESTONE_ARRANGEMENT_PATTERN; }
        }

        [Export("TitleOptions")]
        public string TitleOptions
        {
            get { return Resources.Strings.Resources.TITLE_RHINESTONE_OPTIONS; }
        }

        [Export("LabelSpacing")]
        public string LabelSpacing
        {
            get { return Resources.Strings.Resources.LABEL_SPACING; }
        }
        [Export("LabelHorizontalSpacing")]
        public string LabelHorizontalSpacing
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_HORIZONTAL_SPACING; }
        }
        [Export("LabelVerticalSpacing")]
        public string LabelVerticalSpacing
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_VERTICAL_SPACING; }
        }
        [Export("LabelAngle")]
        public string LabelAngle
        {
            get { return Resources.Strings.Resources.LABEL_ANGLE; }
        }
        [Export("LabelGridAngle")]
        public string LabelGridAngle
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_GRID_ANGLE; }
        }
        [Export("LabelSlantAngle")]
        public string LabelSlantAngle
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_SLANT_ANGLE; }
        }
        [Export("LabelContourSpacing")]
        public string LabelContourSpacing
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_CONTOUR_SPACING; }
        }
        [Export("LabelContourLineSpacing")]
        public string LabelContourLineSpacing
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_CONTOUR_LINE_SPACING; }
        }
        [Export("LabelCircularLineSpacing")]
        public string LabelCircularLineSpacing
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_CIRCULAR_LINE_SPACING; }
        }
        [Export("LabelCircularStep")]
        public string LabelCircularStep
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_CIRCULAR_STEP; }
        }
        [Export("LabelUnitStep")]
        public string LabelUnitStep
        {
            get { return Resources.Strings.Resources.LABEL_UNIT_STEP; }
        }
        [Export("LabelCircularAngle")]
        public string LabelCircularAngle
        {
            get { return Resources.Strings.Resources.LABEL_RHINESTONE_CIRCULAR_ANGLE; }
        }

        [Export("TitleRhinestoneCount")]
        public string TitleRhinestoneCount
        {
            get { return Resources.Strings.Resources.TITLE_RHINESTONE_COUNT; }
        }

        [Export("TitleTotalNumberOfRhinestone")]
        public string TitleTotalNumberOfRhinestone
        {
            get { return Resources.Strings.Resources.BUTTON_TITLE_TOTAL_NUMBER_OF_RHINESTONE; }
        }

        [Export("ToolTipTotalNumberOfRhinestone")]
        public string ToolTipTotalNumberOfRhinestone
        {
            get { return Resources.Strings.Resources.TOOLTIP_TOTAL_NUMBER_OF_RHINESTONE; }
        }

        /// <summary>
        /// The tooltips and unit labels from here on are not exported; they are read only in code,
        /// by SetBindings.
        /// </summary>
        public string ToolTipAlongLineSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_ALONGLINE_SPACING; }
        }
        public string ToolTipHorizontalSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_HORIZONTAL_SPACING; }
        }
        public string ToolTipVerticalSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_VERTICAL_SPACING; }
        }
        public string ToolTipGridAngle
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_GRID_ANGLE; }
        }
        public string ToolTipSlantAngle
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_SLANT_ANGLE; }
        }
        public string ToolTipContourSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_CONTOUR_SPACING; }
        }
        public string ToolTipContourLineSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_CONTOUR_LINE_SPACING; }
        }
        public string ToolTipCircularLineSpacing
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_CIRCULAR_LINE_SPACING; }
        }
        public string ToolTipCircularStep
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_CIRCULAR_STEP; }
        }
        public string ToolTipCircularAngle
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_CIRCULAR_ANGLE; }
        }
        public string ToolTipFitAngle
        {
            get { return Resources.Strings.Resources.TOOLTIP_RHINESTONE_FIT_ANGLE; }
        }
        /// <summary>
        /// A fixed literal, not a localized resource like the other labels.
        /// </summary>
        public string LabelAngleUnit
        {
            get { return "˚"; }
        }
        /// <summary>
        /// Same resource as LabelUnitStep; that one is exported for the nib, this one is assigned
        /// in code.
        /// </summary>
        public string LabelStepUnit
        {
            get { return Resources.Strings.Resources.LABEL_UNIT_STEP; }
        }
        #endregion

        #region Action
        /// <summary>
        /// Action the nib calls by selector name. It executes the command directly; CanExecute is
        /// surfaced separately through EnableForShowRhinestoneCountDialog.
        /// </summary>
        [Export("ShowRhinestoneCount")]
        public void ShowRhinestoneCount()
        {
            _vm.ShowRhinestoneCountDialogCommand.Execute();
        }
        #endregion

        #region Binding


        /// <summary>
        /// Evaluated only when read, so a change in CanExecute reaches the panel only when
        /// ViewModel_PropertyChanged refreshes this key after some view-model property changes.
        /// </summary>
        [Export("EnableForShowRhinestoneCountDialog")]
        public bool EnableForShowRhinestoneCountDialog
        {
            get { return _vm.ShowRhinestoneCountDialogCommand.CanExecute(); }
        }

        /// <summary>
        /// Maps the view model's nullable StoneSize to a pop-up index; a null size is looked up as
        /// the type's default value. If the size isn't found, the getter returns Count, one past
        /// the last size: with four sizes and an unmatched value it returns 4.
        /// </summary>
        [Export("StoneSizeSelectedIndex")]
        public int StoneSizeSelectedIndex
        {
            get
            {
                int index = _vm.StoneSizeSSCollection.IndexOf(_vm.StoneSize.GetValueOrDefault());
                return index != -1 ? index : _vm.StoneSizeSSCollection.Count;
            }
            set
            {
                // Runs before the view model changes. The assignment can raise PropertyChanged
                // and, while the handler is subscribed, start the full refresh that ends in
                // RemoveFirstResponderFromTextField.
                SetValidateValueToTextField();
                // value indexes straight into StoneSizeSSCollection, which relies on the pop-up's
                // items being in collection order.
                _vm.StoneSize = _vm.StoneSizeSSCollection[value];
            }
        }

        /// <summary>
        /// Unlike the stone-size index, there is no fallback: IndexOf yields -1 when
        /// SelectedArrangementPattern isn't in the collection.
        /// </summary>
        [Export("ArrangePatternSelectedIndex")]
        public int ArrangePatternSelectedIndex
        {
            get { return _vm.ArrangePatternCollection.IndexOf(_vm.SelectedArrangementPattern); }
            set
            {
                SetValidateValueToTextField();
                // Selection goes through the command, which receives the display object at that
                // index, rather than setting SelectedArrangementPattern directly.
                _vm.ArrangePatternSelectedCommand.Execute(_vm.ArrangePatternCollection[value]);
            }
        }

        /// <summary>
        /// The Boolean getters from here on read the view model on each call. The nib sees a new
        /// value only after its key is passed to UpdateValue.
        /// </summary>
        [Export("StoneSizeEnable")]
        public bool StoneSizeEnable
        {
            get { return _vm.StoneSizeEnable; }
        }

        [Export("ArrangementEnable")]
        public bool ArrangementEnable
        {
            get { return _vm.ArrangementEnable; }
        }

        [Export("IsOptionVisible")]
        public bool IsOptionVisible
        {
            get { return _vm.IsOptionVisible; }
        }

        [Export("IsAlongLine")]
        public bool IsAlongLine
        {
            get { return _vm.IsAlongLine; }
        }

        [Export("IsLatticeFill")]
        public bool IsLatticeFill
        {
            get { return _vm.IsLatticeFill; }
        }

        [Export("IsContFill")]
        public bool IsContFill
        {
            get { return _vm.IsContFill; }
        }

        [Export("IsCircleFill")]
        public bool IsCircleFill
        {
            get { return _vm.IsCircleFill; }
        }

        [Export("IsFitFill")]
        public bool IsFitFill
        {
            get { return _vm.IsFitFill; }
        }
        #endregion

        #region Outlets

        /// <summary>
        /// Set from the nib when the view loads.
        /// </summary>
        [Outlet]
        CustomControl.NumericUpDownView numericUpDownAlongLineSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownCircleFillSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownCircleFillStartAngle { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownCircleFillStep { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownContFillXSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownContFillYSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownFitFillDirAngle { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownFitFillXSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownFitFillYSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownLatticeFillDirAngle { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownLatticeFillSlantAngle { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownLatticeFillXSpacing { get; set; }

        [Outlet]
        CustomControl.NumericUpDownView numericUpDownLatticeFillYSpacing { get; set; }

        [Outlet]
        NSPopUpButton popupButtonArrangePattern { get; set; }

        [Outlet]
        NSPopUpButton popupButtonStoneSize { get; set; }

        /// <summary>
        /// Disposes each outlet and sets it to null. The null checks make a second call do nothing,
        /// as well as a call for outlets the nib never connected.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (numericUpDownAlongLineSpacing != null)
            {
                numericUpDownAlongLineSpacing.Dispose();
                numericUpDownAlongLineSpacing = null;
            }

            if (numericUpDownCircleFillSpacing != null)
            {
                numericUpDownCircleFillSpacing.Dispose();
                numericUpDownCircleFillSpacing = null;
            }

            if (numericUpDownCircleFillStartAngle != null)
            {
                numericUpDownCircleFillStartAngle.Dispose();
                numericUpDownCircleFillStartAngle = null;
            }

            if (numericUpDownCircleFillStep != null)
            {
                numericUpDownCircleFillStep.Dispose();
                numericUpDownCircleFillStep = null;
            }

            if (numericUpDownContFillXSpacing != null)
            {
                numericUpDownContFillXSpacing.Dispose();
                numericUpDownContFillXSpacing = null;
            }

            if (numericUpDownContFillYSpacing != null)
            {
                numericUpDownContFillYSpacing.Dispose();
                numericUpDownContFillYSpacing = null;
            }

            if (numericUpDownFitFillDirAngle != null)
            {
                numericUpDownFitFillDirAngle.Dispose();
                numericUpDownFitFillDirAngle = null;
            }

            if (numericUpDownFitFillXSpacing != null)
            {
                numericUpDownFitFillXSpacing.Dispose();
                numericUpDownFitFillXSpacing = null;
            }

            if (numericUpDownFitFillYSpacing != null)
            {
                numericUpDownFitFillYSpacing.Dispose();
                numericUpDownFitFillYSpacing = null;
            }

            if (numericUpDownLatticeFillDirAngle != null)
            {
                numericUpDownLatticeFillDirAngle.Dispose();
                numericUpDownLatticeFillDirAngle = null;
            }

            if (numericUpDownLatticeFillSlantAngle != null)
            {
                numericUpDownLatticeFillSlantAngle.Dispose();
                numericUpDownLatticeFillSlantAngle = null;
            }

            if (numericUpDownLatticeFillXSpacing != null)
            {
                numericUpDownLatticeFillXSpacing.Dispose();
                numericUpDownLatticeFillXSpacing = null;
            }

            if (numericUpDownLatticeFillYSpacing != null)
            {
                numericUpDownLatticeFillYSpacing.Dispose();
                numericUpDownLatticeFillYSpacing = null;
            }

            if (popupButtonArrangePattern != null)
            {
                popupButtonArrangePattern.Dispose();
                popupButtonArrangePattern = null;
            }

            if (popupButtonStoneSize != null)
            {
                popupButtonStoneSize.Dispose();
                popupButtonStoneSize = null;
            }
        }
        #endregion

    }

}
