/*
 * Runs the edit panel of a macOS window. The numeric fields for position, size, rotation angle and
 * distribution spacing are bound to an EditViewModel through SetBindings. Buttons in the nib call
 * the exported action methods, which mostly record an analytics event and then execute a view
 * model command. Exported read-only properties supply localized titles, tooltips and enabled or
 * hidden states to Cocoa bindings. A view model must be given through the EditViewModel
 * constructor before the view appears. While the view is shown, each PropertyChanged event of the
 * view model runs the PropertyChanged handler, which refreshes the exported state keys and the
 * aspect-ratio label; ViewWillAppear runs that handler once before subscribing, and
 * ViewWillDisappear unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using RenveLor.Mac.Views.CustomControl;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Views
{
    using Resources = RenveLor.Resources.Strings.Resources;
    /// <summary>
    /// Register exposes the class to the Objective-C runtime under this name so the nib can refer
    /// to it, so this string and the nib must change together.
    /// </summary>
    [Register("EditContentViewController")]
    public class EditContentViewController : TextFieldMonitoringViewController
    {
        /// <summary>
        /// Analytics service resolved through CDI.Resolve in Initialize. Every constructor runs
        /// Initialize, so the action methods use it without a null check.
        /// </summary>
        IGoogleAnalyticsService gaService;
        /// <summary>
        /// View model that supplies values, commands and enabled flags. Only the EditViewModel
        /// constructor sets it; the other constructors leave it null. ViewWillAppear, SetBindings,
        /// the IsMaintainAspectRatio setter and the getters that read it without ?. all need it
        /// set.
        /// </summary>
        private EditViewModel _vm;

		#region Constructors

		// Called when created from unmanaged code
		public EditContentViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public EditContentViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public EditContentViewController() : base("EditContentView", NSBundle.MainBundle)
        {
            Initialize();
        }

        /// <summary>
        /// Stores the view model before Initialize runs. Initialize reads View, and reading an
        /// NSViewController's view loads the nib if it isn't loaded yet, so nib bindings to the
        /// exported properties can already read _vm during construction.
        /// </summary>
        public EditContentViewController(EditViewModel vm) : base("EditContentView", NSBundle.MainBundle)
        {
            _vm = vm;
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
            // Reading View goes through the typed accessor below, so the view is loaded and cast
            // to EditContentView while the controller is being constructed. WantsLayer gives the
            // view a Core Animation backing layer.
            View.WantsLayer = true;
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Running the handler with null sender and arguments refreshes every key before
            // listening starts. With e null, e?.PropertyName is null, so the name filters at the
            // end of the handler pass and the IsHidden keys are refreshed as well.
            PropertyChanged(null, null);
            // Subscribing here and removing in ViewWillDisappear keeps one handler attached per
            // appearance. Two appearances without a disappearance between them would attach it
            // twice.
            _vm.PropertyChanged += PropertyChanged;
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // After this point, view model changes made while the panel is hidden don't reach
            // PropertyChanged. The full refresh in ViewWillAppear brings the keys up to date when
            // the view is shown again.
            _vm.PropertyChanged -= PropertyChanged;
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // The aspect-ratio label starts in the disabled text colour. PropertyChanged replaces
            // that colour based on ShouldEnableForSize once the view appears.
            labelCheckBoxAspect.TextColor = NSColor.DisabledControlText;
        }
        #endregion

        //strongly typed view accessor
        public new EditContentView View
        {
            get
            {
                // base.View loads the view on first access. The cast assumes the nib's root view
                // is an EditContentView and throws InvalidCastException for any other type.
                return (EditContentView)base.View;
            }
        }

		#region Private Method
		/// <summary>
		/// Binds the six numeric fields to the view model. The binding set is typed for
		/// EditViewController, so these bindings are added to a set described for that controller.
		/// Inside the lambdas, _vm is the lambda parameter, which hides the field. Outside them,
		/// _vm is the field, so each lost-focus flag is read once at this call and later view model
		/// changes aren't copied to the controllers. Needs _vm and the outlets to be set.
		/// </summary>
		public void SetBindings(MvxFluentBindingDescriptionSet<EditViewController, EditViewModel> bindingSet = null)
		{
            numericUpDownX.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.MoveX)
                .With(v => v.MaxValue, _vm => _vm.DispPositionMaxValue)
                .With(v => v.MinValue, _vm => _vm.DispPositionMinValue)
                .With(v => v.Step, _vm => _vm.Step)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            // X and Y share the position limits, step, unit and decimals, and are enabled by
            // ShouldEnableForCommon. ShouldShowValueInDisable is set on every field except the
            // distribute one.
            numericUpDownX.Controller.ShouldShowValueInDisable = true;
            numericUpDownX.ToolTip = Resources.TOOLTIP_POSITION_X;
            numericUpDownX.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusMoveX;

            numericUpDownY.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.MoveY)
                .With(v => v.MaxValue, _vm => _vm.DispPositionMaxValue)
                .With(v => v.MinValue, _vm => _vm.DispPositionMinValue)
                .With(v => v.Step, _vm => _vm.Step)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForCommon);
            numericUpDownY.Controller.ShouldShowValueInDisable = true;
            numericUpDownY.ToolTip = Resources.TOOLTIP_POSITION_Y;
            numericUpDownY.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusMoveY;

            // Width and height use the size limits, are enabled by ShouldEnableForSize and also
            // bind Delay, which the other fields don't. Both take their lost-focus flag from the
            // same ShouldUpdateValueOnLostFocusStretch.
            numericUpDownW.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.StretchX)
                .With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue)
                .With(v => v.MinValue, _vm => _vm.DispSizeMinValue)
                .With(v => v.Step, _vm => _vm.Step)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Delay, _vm => _vm.Delay)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForSize);
            numericUpDownW.Controller.ShouldShowValueInDisable = true;
            numericUpDownW.ToolTip = Resources.TOOLTIP_SIZE_WIDTH;
            numericUpDownW.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusStretch;

            numericUpDownH.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.StretchY)
                .With(v => v.MaxValue, _vm => _vm.DispSizeMaxValue)
                .With(v => v.MinValue, _vm => _vm.DispSizeMinValue)
                .With(v => v.Step, _vm => _vm.Step)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Delay, _vm => _vm.Delay)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForSize);
            numericUpDownH.Controller.ShouldShowValueInDisable = true;
            numericUpDownH.ToolTip = Resources.TOOLTIP_SIZE_HEIGHT;
            numericUpDownH.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusStretch;

            // The angle field binds only its value, limits and enabled state. It gets no Step,
            // Unit or Decimal binding and no lost-focus flag. Its unit is the fixed degree sign
            // set below, not the view model's Unit.
            numericUpDownAngle.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.RotateAngle)
                .With(v => v.MaxValue, _vm => _vm.MaxRotateAngle)
                .With(v => v.MinValue, _vm => _vm.MinRotateAngle)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForAngle);
            numericUpDownAngle.Controller.ShouldShowValueInDisable = true;
            numericUpDownAngle.Unit = "˚";
            numericUpDownAngle.ToolTip = Resources.TOOLTIP_TRANSFORM_ANGLE;


            // Distribution spacing is enabled by ShouldEnableForAlignment and reads its own min
            // and max values. It is the one field that doesn't set ShouldShowValueInDisable.
            numericUpDownDistribute.Bind(bindingSet)
                .With(v => v.Value, _vm => _vm.DistributeDistance)
                .With(v => v.MaxValue, _vm => _vm.DistributeDistanceMaxValue)
                .With(v => v.MinValue, _vm => _vm.DistributeDistanceMinValue)
                .With(v => v.Step, _vm => _vm.Step)
                .With(v => v.Unit, _vm => _vm.Unit)
                .With(v => v.Decimal, _vm => _vm.Decimal)
                .With(v => v.Enabled, _vm => _vm.ShouldEnableForAlignment);
            numericUpDownDistribute.ToolTip = Resources.TOOLTIP_DISTRIBUTE_DISTANCE;
            numericUpDownDistribute.Controller.ShouldUpdateOnLostFocus = _vm.ShouldUpdateValueOnLostFocusDistributeDistance;
        }


        /// <summary>
        /// Gives the base class the numeric fields it works with. A numeric field added to the nib
        /// is only in that set if it is listed here. The array reads the outlets, so it must be
        /// built after the nib has connected them.
        /// </summary>
        protected override IEnumerable<NumericUpDownView> InitializeTextFields()
        {
            return new NumericUpDownView[] {
                this.numericUpDownX, this.numericUpDownY,
                this.numericUpDownW, this.numericUpDownH, this.numericUpDownAngle,
                this.numericUpDownDistribute
            };
        }

        /// <summary>
        /// Each exported method below is an action the nib connects to by its Export name. Changing
        /// that string breaks the connection, and this includes spellings such as Distrbution and
        /// Subtruct; renaming only the C# method does not. Most actions record an analytics event
        /// in the Edit panel category with a value of 1 and then execute a command. The event is
        /// sent before the command runs, whatever the command then does.
        /// </summary>
        [Export("ShowResize")]
        public void ShowResize()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Resize, "", 1);
            _vm.ShowStretchPercentDialogCommand.Execute();
        }

        [Export("ShowOffset")]
        public void ShowOffset()
        {
            // Opens the offset dialog without recording an analytics event. The weeding box,
            // distribute-by-value, fill page and crop actions don't record one either.
            _vm.ShowOffsetDialogCommand.Execute();
        }

        [Export("ShowWeedingBox")]
        public void ShowWeedingBox()
        {
            _vm.ShowWeedingBoxDialogCommand.Execute();
        }

        [Export("FlipHorizontally")]
        public void FlipHorizontally()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Flip, GoogleAnalyticsConsts.GALabel_Horizontal, 1);
            // Both flip actions use the same FlipCommand, and the FlipDirection argument selects
            // the axis.
            _vm.FlipCommand.Execute(FlipDirection.Horizontal);
        }

        [Export("FlipVertically")]
        public void FlipVertically()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Flip, GoogleAnalyticsConsts.GALabel_Vertical, 1);
            _vm.FlipCommand.Execute(FlipDirection.Vertical);
        }

        [Export("AlignLeft")]
        public void AlignLeft()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Left, 1);
            _vm.AlignCommand.Execute(AlignmentPosition.Left);
        }

        [Export("AlignCenter")]
        public void AlignCenter()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Center, 1);
            // Center maps to AlignmentPosition.HCenter and Middle maps to VCenter, while the
            // analytics labels use the button words.
            _vm.AlignCommand.Execute(AlignmentPosition.HCenter);
        }

        [Export("AlignRight")]
        public void AlignRight()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Right, 1);
            _vm.AlignCommand.Execute(AlignmentPosition.Right);
        }

        [Export("AlignTop")]
        public void AlignTop()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Top, 1);
            _vm.AlignCommand.Execute(AlignmentPosition.Top);
        }

        [Export("AlignMiddle")]
        public void AlignMiddle()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Middle, 1);
            _vm.AlignCommand.Execute(AlignmentPosition.VCenter);
        }

        [Export("AlignBottom")]
        public void AlignBottom()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Align, GoogleAnalyticsConsts.GALabel_Bottom, 1);
            _vm.AlignCommand.Execute(AlignmentPosition.Bottom);
        }

        [Export("DistributeHorizontal")]
        public void DistributeHorizontal()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Distribute_Objects, GoogleAnalyticsConsts.GALabel_Distribute_Horizontal, 1);
            // DistributeCommand takes HakedHCenter for horizontal and HakedVCenter for vertical.
            // The by-value actions pass the same two positions to DistributeByValueCommand.
            _vm.DistributeCommand.Execute(AlignmentPosition.HakedHCenter);
        }

        [Export("DistributeVertical")]
        public void DistributeVertical()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Distribute_Objects, GoogleAnalyticsConsts.GALabel_Distribute_Vertical, 1);
            _vm.DistributeCommand.Execute(AlignmentPosition.HakedVCenter);
        }

        [Export("DistrbutionByValueHorizontal")]
        public void DistrbutionByValueHorizontal()
        {
            _vm.DistributeByValueCommand.Execute(AlignmentPosition.HakedHCenter);
        }

        [Export("DistrbutionByValueVertical")]
        public void DistrbutionByValueVertical()
        {
            _vm.DistributeByValueCommand.Execute(AlignmentPosition.HakedVCenter);
        }

        [Export("FillPage")]
        public void FillPage()
        {
            _vm.FillPageCommand.Execute();
        }

        [Export("PathfinderWeld")]
        public void PathfinderWeld()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Weld, 1);
            // The four overlap actions share PathfinderCommand and differ only in the
            // PathfinderKind they pass and their analytics label.
            _vm.PathfinderCommand.Execute(PathfinderKind.Weld);
        }

        [Export("PathfinderDivide")]
        public void PathfinderDivide()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Divide, 1);
            _vm.PathfinderCommand.Execute(PathfinderKind.Divide);
        }

        [Export("PathfinderRemove")]
        public void PathfinderRemove()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_RemoveOverlapped, 1);
            // The Remove action passes PathfinderKind.Delete under the analytics label
            // RemoveOverlapped. Its tooltip is the ToolTipDelete property.
            _vm.PathfinderCommand.Execute(PathfinderKind.Delete);
        }

        [Export("PathfinderSubtruct")]
        public void PathfinderSubtruct()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Overlap, GoogleAnalyticsConsts.GALabel_Subtract, 1);
            _vm.PathfinderCommand.Execute(PathfinderKind.Subtruct);
        }

        [Export("Crop")]
        public void Crop()
        {
            _vm.CropCommand.Execute();
        }

        [Export("PathFitting")]
        public void PathFitting()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_FitText, "", 1);
            // Fit-to-path and convert-to-shape send an empty analytics label, as Resize does.
            _vm.PathFittingCommand.Execute();
        }

        [Export("ConvertToShape")]
        public void ConvertToShape()
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_ConvertToPath, "", 1);
            _vm.ConvertToShapeCommand.Execute();
        }

        // ToolTip
        [Export("ToolTipMaintainAspectRatio")]
        public string ToolTipMaintainAspectRatio
        {
            // The tooltip, title and label properties that follow are read-only and keep no state:
            // each getter returns a Resources entry. Some keys differ from the property name; for
            // example, ToolTipDelete returns TOOLTIP_REMOVE_OVERLAP and ToolTipOffset returns
            // TOOLTIP_CREATE_OFFSETLINE.
            get
            {
                return Resources.TOOLTIP_MAINTAIN_ASPECT_RATIO;
            }
        }

        [Export("ToolTipResize")]
        public string ToolTipResize
        {
            get
            {
                return Resources.TOOLTIP_RESIZE;
            }
        }

        [Export("ToolTipFlipHorizontally")]
        public string ToolTipFlipHorizontally
        {
            get
            {
                return Resources.TOOLTIP_FLIP_HORIZONTALLY;
            }
        }

        [Export("ToolTipFlipVertically")]
        public string ToolTipFlipVertically
        {
            get
            {
                return Resources.TOOLTIP_FLIP_VERTICALLY;
            }
        }

        [Export("ToolTipAlignLeft")]
        public string ToolTipAlignLeft
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_LEFT;
            }
        }

        [Export("ToolTipAlignCenter")]
        public string ToolTipAlignCenter
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_CENTER;
            }
        }

        [Export("ToolTipAlignRight")]
        public string ToolTipAlignRight
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_RIGHT;
            }
        }

        [Export("ToolTipAlignTop")]
        public string ToolTipAlignTop
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_TOP;
            }
        }

        [Export("ToolTipAlignMiddle")]
        public string ToolTipAlignMiddle
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_MIDDLE;
            }
        }

        [Export("ToolTipAlignBottom")]
        public string ToolTipAlignBottom
        {
            get
            {
                return Resources.TOOLTIP_ALIGN_BOTTOM;
            }
        }

        [Export("ToolTipDistributeByValueHorizontal")]
        public string ToolTipDistributeByValueHorizontal
        {
            get
            {
                return Resources.TOOLTIP_DISTRIBUTE_HORIZONTALLY_BY_VALUE;
            }
        }

        [Export("ToolTipDistributeByValueVertical")]
        public string ToolTipDistributeByValueVertical
        {
            get
            {
                return Resources.TOOLTIP_DISTRIBUTE_VERTICALLY_BY_VALUE;
            }
        }

        [Export("ToolTipDistributeHorizontal")]
        public string ToolTipDistributeHorizontal
        {
            get
            {
                return Resources.TOOLTIP_DISTRIBUTE_HORIZONTALLY;
            }
        }

        [Export("ToolTipDistributeVertical")]
        public string ToolTipDistributeVertical
        {
            get
            {
                return Resources.TOOLTIP_DISTRIBUTE_VERTICALLY;
            }
        }

        [Export("ToolTipDistributeDistance")]
        public string ToolTipDistributeDistance
        {
            get
            {
                return Resources.TOOLTIP_DISTRIBUTE_DISTANCE;
            }
        }

        [Export("ToolTipFillPage")]
        public string ToolTipFillPage
        {
            get
            {
                return Resources.TOOLTIP_FILL_PAGE;
            }
        }

        [Export("ToolTipWeld")]
        public string ToolTipWeld
        {
            get
            {
                return Resources.TOOLTIP_WELD;
            }
        }

        [Export("ToolTipDivide")]
        public string ToolTipDivide
        {
            get
            {
                return Resources.TOOLTIP_DIVIDE;
            }
        }

        [Export("ToolTipDelete")]
        public string ToolTipDelete
        {
            get
            {
                return Resources.TOOLTIP_REMOVE_OVERLAP;
            }
        }

        [Export("ToolTipSubtract")]
        public string ToolTipSubtract
        {
            get
            {
                return Resources.TOOLTIP_SUBTRACT;
            }
        }

        [Export("ToolTipCrop")]
        public string ToolTipCrop
        {
            get
            {
                return Resources.TOOLTIP_CROP;
            }
        }

        [Export("ToolTipPathFitting")]
        public string ToolTipPathFitting
        {
            get
            {
                return Resources.TOOLTIP_FIT_TO_PATH;
            }
        }

        [Export("ToolTipConvertToShape")]
        public string ToolTipConvertToShape
        {
            get
            {
                return Resources.TOOLTIP_CONVERT_TO_SHAPES;
            }
        }

        [Export("ToolTipOffset")]
        public string ToolTipOffset
        {
            get
            {
                return Resources.TOOLTIP_CREATE_OFFSETLINE;
            }
        }

        [Export("ToolTipWeedingBox")]
        public string ToolTipWeedingBox
        {
            get
            {
                return Resources.TOOLTIP_CREATE_WEEDING_BOX;
            }
        }

        // Title, Label
        [Export("TitlePosition")]
        public string TitlePosition
        {
            get
            {
                // These title and label strings are for the nib. LabelMaintainAspectRatio returns
                // the CHECKBOX_STRETCH_ASPECT_RATIO text, which PropertyChanged also writes
                // straight into labelCheckBoxAspect.
                return Resources.TITLE_POSITION;
            }
        }

        [Export("LabelX")]
        public string LabelX
        {
            get
            {
                return Resources.LABEL_X;
            }
        }

        [Export("LabelY")]
        public string LabelY
        {
            get
            {
                return Resources.LABEL_Y;
            }
        }

        [Export("LabelWidth")]
        public string LabelWidth
        {
            get
            {
                return Resources.LABEL_WIDTH;
            }
        }

        [Export("LabelHeight")]
        public string LabelHeight
        {
            get
            {
                return Resources.LABEL_HEIGHT;
            }
        }

        [Export("LabelMaintainAspectRatio")]
        public string LabelMaintainAspectRatio
        {
            get
            {
                return Resources.CHECKBOX_STRETCH_ASPECT_RATIO;
            }
        }

        [Export("LabelResize")]
        public string LabelResize
        {
            get
            {
                return Resources.BUTTON_TITLE_RESIZE;
            }
        }

        [Export("TitleTransform")]
        public string TitleTransform
        {
            get
            {
                return Resources.TITLE_TRANSFORM;
            }
        }

        [Export("LabelAngle")]
        public string LabelAngle
        {
            get
            {
                return Resources.LABEL_ANGLE;
            }
        }

        [Export("LabelFlip")]
        public string LabelFlip
        {
            get
            {
                return Resources.LABEL_FLIP;
            }
        }

        [Export("TitleAlign")]
        public string TitleAlign
        {
            get
            {
                return Resources.TITLE_ALIGNMENT;
            }
        }

        [Export("LabelAlignObjects")]
        public string LabelAlignObjects
        {
            get
            {
                return Resources.LABEL_ALIGN_OBJECTS;
            }
        }

        [Export("LabelDistrbution")]
        public string LabelDistrbution
        {
            get
            {
                return Resources.LABEL_DISTRIBUTE_OBJECTS;
            }
        }

        [Export("LabelDistrbutionSpacing")]
        public string LabelDistrbutionSpacing
        {
            get
            {
                return Resources.LABEL_DISTRIBUTE_SPACING;
            }
        }

        [Export("TitleDuplicate")]
        public string TitleDuplicate
        {
            get
            {
                // The Duplicate title reuses the layer menu's LAYER_MENU_DUPLICATE string, and
                // LabelShape and LabelText below use TITLE_ keys.
                return Resources.LAYER_MENU_DUPLICATE;
            }
        }

        [Export("TitleProcessOverlap")]
        public string TitleProcessOverlap
        {
            get
            {
                return Resources.TITLE_PATHFINDER;
            }
        }

        [Export("LabelShape")]
        public string LabelShape
        {
            get
            {
                return Resources.TITLE_SHAPE;
            }
        }

        [Export("LabelText")]
        public string LabelText
        {
            get
            {
                return Resources.TITLE_TEXT;
            }
        }

        [Export("LabelConvertToShape")]
        public string LabelConvertToShape
        {
            get
            {
                return Resources.MENU_CONVERT_TO_SHAPES;
            }
        }

        [Export("TitleOffset")]
        public string TitleOffset
        {
            get
            {
                return Resources.TITLE_OFFSET;
            }
        }

        [Export("LabelOffset")]
        public string LabelOffset
        {
            get
            {
                return Resources.BUTTON_TITLE_OFFSET;
            }
        }

        [Export("TitleWeedingBox")]
        public string TitleWeedingBox
        {
            get
            {
                return Resources.TITLE_WEEDING_BOX;
            }
        }

        [Export("ButtonTitleWeedingBox")]
        public string ButtonTitleWeedingBox
        {
            get
            {
                return Resources.BUTTON_TITLE_WEEDING_BOX;
            }
        }

        [Export("EnableForCommon")]
        public bool EnableForCommon
        {
            get
            {
                // EnableForCommon, EnableForSize and EnableForAspectRatio pass view model flags
                // through and read _vm without a null check. The command-based keys below use
                // _vm?. with ?? false, so they read false while no view model is set.
                return _vm.ShouldEnableForCommon;
            }
        }

        [Export("EnableForSize")]
        public bool EnableForSize
        {
            get
            {
                return _vm.ShouldEnableForSize;
            }
        }

        [Export("EnableForAspectRatio")]
        public bool EnableForAspectRatio
        {
            get
            {
                return _vm.ShouldEnableForAspectRatio;
            }
        }

        [Export("EnableForFlip")]
        public bool EnableForFlip
        {
            get
            {
                // True exactly when FlipCommand.CanExecute() returns true. Each command-based key
                // that follows uses the same pattern with the command its action runs; for
                // example, EnableForDistrbutionSpacing uses DistributeByValueCommand and
                // EnableForOffset uses ShowOffsetDialogCommand.
                return _vm?.FlipCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForAlign")]
        public bool EnableForAlign
        {
            get
            {
                return _vm?.AlignCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForDistrbution")]
        public bool EnableForDistrbution
        {
            get
            {
                return _vm?.DistributeCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForDistrbutionSpacing")]
        public bool EnableForDistrbutionSpacing
        {
            get
            {
                return _vm?.DistributeByValueCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForFillPage")]
        public bool EnableForFillPage
        {
            get
            {
                return _vm?.FillPageCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForPathfinder")]
        public bool EnableForPathfinder
        {
            get
            {
                return _vm?.PathfinderCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForCrop")]
        public bool EnableForCrop
        {
            get
            {
                return _vm?.CropCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForPathFitting")]
        public bool EnableForPathFitting
        {
            get
            {
                return _vm?.PathFittingCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForConvertToShape")]
        public bool EnableForConvertToShape
        {
            get
            {
                return _vm?.ConvertToShapeCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForOffset")]
        public bool EnableForOffset
        {
            get
            {
                return _vm?.ShowOffsetDialogCommand.CanExecute() ?? false;
            }
        }

        [Export("EnableForWeedingBox")]
        public bool EnableForWeedingBox
        {
            get
            {
                return _vm?.ShowWeedingBoxDialogCommand.CanExecute() ?? false;
            }
        }


        [Export("IsHiddenWeedingBox")]
        public bool IsHiddenWeedingBox
        {
            get
            {
                // This key is true whenever ShouldEnableForWeedingBox is false. PropertyChanged
                // refreshes it only on a full refresh or when that flag itself changes.
                return !_vm.ShouldEnableForWeedingBox;
            }
        }


        [Export("IsHiddenCrop")]
        public bool IsHiddenCrop
        {
            get
            {
                // Inverse of ShouldEnableForCrop, refreshed under the same rule as
                // IsHiddenWeedingBox.
                return !_vm.ShouldEnableForCrop;
            }
        }

        [Export("IsMaintainAspectRatio")]
        public bool IsMaintainAspectRatio
        {
            get
            {
                // Reads false while no view model is set, so nib bindings evaluated before _vm is
                // assigned see an unchecked state.
                return _vm?.KeepAspectRatio ?? false;
            }
            set
            {
                // The WillChangeValue/DidChangeValue pair around the write notifies key-value
                // observers of this exported key that it changed. The setter needs _vm set.
                WillChangeValue("IsMaintainAspectRatio");
                _vm.KeepAspectRatio = value;
                DidChangeValue("IsMaintainAspectRatio");
            }
        }
        #endregion

		#region Delegate

        /// <summary>
        /// Runs for each view model PropertyChanged event while the view is shown, and once from
        /// ViewWillAppear with null arguments. The EnableFor keys and IsMaintainAspectRatio are
        /// refreshed on every event, whichever property changed; only the two IsHidden keys are
        /// filtered by name. Each string passed to UpdateValue matches the Export name of a
        /// property above, and a new state key is only refreshed by this handler if it is listed
        /// here.
        /// </summary>
        private void PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateValue("EnableForCommon");
            UpdateValue("EnableForPathfinder");
            UpdateValue("EnableForOffset");
            UpdateValue("EnableForWeedingBox");
            UpdateValue("EnableForSize");
            UpdateValue("EnableForFlip");
            UpdateValue("EnableForDistrbution");
            UpdateValue("EnableForFillPage");
            UpdateValue("EnableForCrop");
            UpdateValue("EnableForPathFitting");
            UpdateValue("EnableForConvertToShape");
            UpdateValue("EnableForDistrbutionSpacing");
            UpdateValue("IsMaintainAspectRatio");
            // ここからの以下の処理は「Scale」チェックボックスの文言の描画が何故かうまくいかないのでそれの為のものなので修正する場合は注意
            labelCheckBoxAspect.StringValue = "";
            // The label text is emptied, then coloured by ShouldEnableForSize (normal control text
            // when sizing is enabled, the disabled colour otherwise). After
            // RemoveFirstResponderFromTextField, the checkbox text is set back, so the label's
            // string changes twice on every event.
            labelCheckBoxAspect.TextColor = _vm.ShouldEnableForSize ? NSColor.ControlText : NSColor.DisabledControlText;
            RemoveFirstResponderFromTextField();
            labelCheckBoxAspect.StringValue = Resources.CHECKBOX_STRETCH_ASPECT_RATIO;

            // EnableForAlign is refreshed after the label work rather than together with the other
            // EnableFor keys.
            UpdateValue("EnableForAlign");

            // e is null on the call from ViewWillAppear, so e?.PropertyName is null and
            // IsNullOrEmpty passes. An event with an empty name, which by the PropertyChanged
            // convention means that all properties changed, refreshes both keys too. For example,
            // an event for ShouldEnableForCrop refreshes IsHiddenCrop and skips
            // IsHiddenWeedingBox.
            if (string.IsNullOrEmpty(e?.PropertyName) || e?.PropertyName == nameof(_vm.ShouldEnableForWeedingBox))
            {
                UpdateValue("IsHiddenWeedingBox");
            }
            if (string.IsNullOrEmpty(e?.PropertyName) || e?.PropertyName == nameof(_vm.ShouldEnableForCrop))
            {
                UpdateValue("IsHiddenCrop");
            }
        }

        #endregion

        #region Outlets

        /// <summary>
        /// The outlets are connected from the nib when the view loads. SetBindings,
        /// InitializeTextFields and PropertyChanged read them, so those need the view loaded first.
        /// </summary>
        [Outlet]
        NSTextField labelCheckBoxAspect { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownAngle { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownDistribute { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownH { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownW { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownX { get; set; }

        [Outlet]
        NumericUpDownView numericUpDownY { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets its property to null. The null checks let a
        /// second call skip outlets already released, and code reading the outlets afterwards gets
        /// null.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (labelCheckBoxAspect != null)
            {
                labelCheckBoxAspect.Dispose();
                labelCheckBoxAspect = null;
            }

            if (numericUpDownAngle != null)
            {
                numericUpDownAngle.Dispose();
                numericUpDownAngle = null;
            }

            if (numericUpDownDistribute != null)
            {
                numericUpDownDistribute.Dispose();
                numericUpDownDistribute = null;
            }

            if (numericUpDownH != null)
            {
                numericUpDownH.Dispose();
                numericUpDownH = null;
            }

            if (numericUpDownW != null)
            {
                numericUpDownW.Dispose();
                numericUpDownW = null;
            }

            if (numericUpDownX != null)
            {
                numericUpDownX.Dispose();
                numericUpDownX = null;
            }

            if (numericUpDownY != null)
            {
                numericUpDownY.Dispose();
                numericUpDownY = null;
            }
        }

        #endregion
    }
}
