/*
 * Backs the weeding-box dialog. The user picks one of three weed box types, edits lengths and
 * spacings in the current display unit, and the box is built on the canvas when OK is pressed. The
 * constructor seeds the fields from WeedingBoxSettingManager and from the canvas's largest
 * external size, subscribes to unit-change messages, and builds the two footer buttons. Lengths
 * and spacings stay in display units while editing and are converted to SC units only in
 * createWeedingBox, which hands a WeedBoxSetting and drawing parameters to
 * FreeFormWeedBoxImplementer. Changing the type or the grouping re-raises the preview image path
 * and the enable flags the view binds to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Services;
using ScanCanvas.Figure;
using System;
using ScanCanvas;
using ScanCanvas.UIOperationImplementer;
using MvvmCross.Platform;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.Models;
using TORMENEX.Core.Utils;

namespace RenveLor.Core.ViewModels
{
    public class WeedingBoxDialogViewModel: BaseDialogViewModel
    {
        CanvasViewModel canvasViewModel;
        IMessageDialogService messageDialogService;
        IBaseDialogService dialogService;
        /// <summary>
        /// Holds the subscription to unit-change messages; its handler casts the message sender to
        /// EditAreaViewModel to read the newly selected unit, so the sender must be of that type.
        /// </summary>
        MvxMessageReceiver<UnitSettingUpdatedMessage> messageReceiver;
        IGoogleAnalyticsService gaService;

        /// <summary>
        /// Fallback spacing, in SC units, used when converting a spacing from the display unit
        /// returns null.
        /// </summary>
        const int DEFAULT_WEEDING_SPACING_SC = 500;

        /// <summary>
        /// Order matters: initial values are loaded before the footer buttons are built, and the
        /// buttons' actions read selectedWeedingBoxType, which initialValueSetting fills from the
        /// stored weed type.
        /// </summary>
        public WeedingBoxDialogViewModel(CanvasViewModel canvasViewModel, IBaseDialogService service)
        {
            this.canvasViewModel = canvasViewModel;
            this.dialogService = service;
            this.messageDialogService = CDI.Resolve<IMessageDialogService>();
            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();

            initialValueSetting();
            messageReceiver = new MvxMessageReceiver<UnitSettingUpdatedMessage> (message => {
                var editAreaViewModel = (EditAreaViewModel)message.Sender;
                RaisePropertyChangedByUnit(editAreaViewModel.SelectedUnit.ModelValue);
            });

            createFooterButtons();
        }

        void initialValueSetting()
        {
            var weedingBoxTypes = new List<WeedBoxType> { WeedBoxType.Recursive, WeedBoxType.ExternalOffset, WeedBoxType.FreeForm};
            var displayObjectCreator = new WeedingBoxTypeDisplayObjectCreator <WeedBoxType> ();
            WeedingBoxTypeCollection = displayObjectCreator.CreatePropertyObservableCollection (weedingBoxTypes);

            // Selection is restored from the last stored type; if no entry's ModelValue matches
            // it, FirstOrDefault leaves the selection null.
            SelectedWeedingBoxType = WeedingBoxTypeCollection.FirstOrDefault(type => type.ModelValue == WeedingBoxSettingManager.Instance.WeedType);

            // Both lengths start at the largest external size the canvas can hold, which comes
            // back in SC units and is converted to the display unit.
            var maxTestSize = FreeFormWeedBoxImplementer.GetMaxExternalSize(canvasViewModel.CanvasManager);
            HorizontalLength = UnitManager.Instance.ConvertUnitFromSC(maxTestSize.W);
            VerticalLength = UnitManager.Instance.ConvertUnitFromSC(maxTestSize.H);
            OffsetSpacing = WeedingBoxSettingManager.Instance.ExternalOffsetSpacing;
            ObjectSpacing = WeedingBoxSettingManager.Instance.RecursiveObjectSpacing;
            // KeepAspectRatio is assigned only after both lengths, so while they are set the field
            // is still false and the ratio-locking branch in their setters does not run.
            KeepAspectRatio = WeedingBoxSettingManager.Instance.KeepAspectRatio;
            GroupAsSingleObject = WeedingBoxSettingManager.Instance.GroupAsSingleObject;
        }

        List<BaseDialogButton> commonButtonList;
        public override List<BaseDialogButton> CommonButtonList
        {
            get { return commonButtonList; }
        }

        void createFooterButtons()
        {
            commonButtonList = new List<BaseDialogButton>(){
                new BaseDialogButton(
                    RenveLor.Resources.Strings.Resources.BUTTON_TITLE_OK,
                    ()=>{
                        // The analytics event is sent before anything is created, so it is tracked
                        // even when creation is later declined by the user or fails.
                        var label = GoogleAnalyticsExtension.GetWeedingBoxLabel(selectedWeedingBoxType.ModelValue);
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_WeedingBox, 
							GoogleAnalyticsConsts.GAAction_Style_of_the_Weeding_Box, label, 1);           

                        keepSetting();
                        createWeedingBox();
                    },
                    BaseDialogButton.BaseDialogButtonStyleKind.Positive,
                    true
                ),
                new BaseDialogButton(
                    RenveLor.Resources.Strings.Resources.BUTTON_TITLE_CANCEL,
                    ()=>{
						// Cancel tracks the event with an empty label and closes the dialog
						// without touching the canvas.
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_WeedingBox, GoogleAnalyticsConsts.GAAction_Cancel, "", 1);

                        dialogService.Dismiss();
                    },
                    BaseDialogButton.BaseDialogButtonStyleKind.Normal,
                    true
                )
            };
        }

        /// <summary>
        /// Converts the edited display-unit values to SC, asks the user to confirm a free-form box
        /// that fails the size check, then asks FreeFormWeedBoxImplementer to build it. The dialog
        /// closes after any attempt, whether it succeeded or not; it stays open only when the user
        /// declines the size warning.
        /// </summary>
        void createWeedingBox()
        {
            var paramSetting = new FreeFormWeedBoxParams();
            paramSetting.FillColor = ScanCanvas.Misc.ColorTranslator.FromHtml(RenveLor.Resources.Controls.Colors.DefaultShapeFillColor).ToArgb();
            paramSetting.StrokeColor = ScanCanvas.Misc.ColorTranslator.FromHtml(RenveLor.Resources.Controls.Colors.DefaultShapeLineColor).ToArgb();
            paramSetting.StrokeThickness = 35;
            paramSetting.Name = RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_WEEDBOX;

            // A null conversion falls back to 5080 SC for each length and to
            // DEFAULT_WEEDING_SPACING_SC for each spacing. The locals height and width hold the
            // converted horizontal and vertical lengths and go to HorizontalLength and
            // VerticalLength of the setting respectively.
            var height = UnitManager.Instance.ConvertUnitToSC(horizontalLength) ?? 5080;
            var width = UnitManager.Instance.ConvertUnitToSC(verticalLength) ?? 5080;
            var offsetSpacing = UnitManager.Instance.ConvertUnitToSC(this.offsetSpacing) ?? DEFAULT_WEEDING_SPACING_SC;
            var objSpacing = UnitManager.Instance.ConvertUnitToSC(this.objectSpacing) ?? DEFAULT_WEEDING_SPACING_SC;
            // Epsilon is converted to SC so it is in the same units as height and width in the
            // WithinSize call below.
            var epsilon = (double)UnitManager.Instance.ConvertUnitToSC(UnitManager.Instance.Epsilon); 

            // Every length and spacing is filled regardless of the selected type; KeepAspectRatio
            // is not part of the setting.
            var director = new WeedBoxSetting {
                Type = selectedWeedingBoxType.ModelValue, 
                HorizontalLength = height,
                VerticalLength = width,
                OffsetSpacing = offsetSpacing,
                ObjectSpacing = objSpacing,
                GroupAsSingleObject = groupAsSingleObject,
            };

            bool continueCreate = true;
            // Only FreeForm is size-checked; when WithinSize rejects the requested size, the
            // user's answer to the warning decides whether creation continues.
            if ((selectedWeedingBoxType.ModelValue == WeedBoxType.FreeForm) && !FreeFormWeedBoxImplementer.WithinSize(canvasViewModel.CanvasManager, height, width, epsilon)) {
                continueCreate = messageDialogService.ShowQuestion (RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_WARN, RenveLor.Resources.Strings.Resources.MESSAGE_BODY_N93001);
            }

            if (continueCreate) {
                var isCreated = FreeFormWeedBoxImplementer.CreateWeedBox (canvasViewModel.CanvasManager, director, paramSetting); 
                // On failure the E93003 error is shown, and the dialog is still dismissed after
                // it.
                if (!isCreated) {
                    messageDialogService.ShowError (ErrorCode.E93003);
                }
                dialogService.Dismiss ();
            }
        }

        void keepSetting()
        {
        }

        bool keepAspectRatio;
        /// <summary>
        /// Only toggles the locking used by the length setters; turning it on does not adjust the
        /// current lengths.
        /// </summary>
        public bool KeepAspectRatio{
            get {
                return keepAspectRatio;
            }
            set {
                if(keepAspectRatio != value){
                    keepAspectRatio = value;
                    RaisePropertyChanged(() => KeepAspectRatio);
                }
            }
        }

        bool groupAsSingleObject;
        /// <summary>
        /// Also raises WeedingBoxImagePath, because the Recursive preview image depends on
        /// grouping.
        /// </summary>
        public bool GroupAsSingleObject{
            get {
                return groupAsSingleObject;
            }
            set {
                if(groupAsSingleObject != value){
                    groupAsSingleObject = value;
                    RaisePropertyChanged(() => GroupAsSingleObject);
                    RaisePropertyChanged(() => WeedingBoxImagePath);
                }
            }
        }

        double? horizontalLength;
        public double? HorizontalLength{
            get {
                return horizontalLength;
            }
            // Null input is ignored. With the ratio locked, the vertical length is rescaled from
            // the old pair and passed through ValidationManager.ValidateRange with LengthMaxValue
            // and LengthMinValue, e.g. old 100 by 50 with new horizontal 200 gives 50 × 200 / 100
            // = 100; the new horizontal value itself is stored as given.
            set {
                if(value == null) return;
                if(horizontalLength != value){
                    var validValue = value.Value;
                    if (keepAspectRatio) {
                        var oldWidth = horizontalLength;
                        var oldHeight = verticalLength;
                        // If either current length is null or zero the ratio cannot be computed,
                        // so the setter returns without storing the new value or raising any
                        // change.
                        if(!(oldHeight != null && oldWidth != null && oldHeight != 0 && oldWidth != 0 && oldWidth != 0)) return;
                        var newHeight = oldHeight.Value * validValue / oldWidth.Value;
                        // The backing field is written directly rather than the VerticalLength
                        // property, so that setter does not rescale the horizontal length again in
                        // turn.
                        verticalLength = ValidationManager.ValidateRange(newHeight, LengthMaxValue, LengthMinValue);
                        RaisePropertyChanged(() => VerticalLength);
                    }
                    horizontalLength = validValue;
                    RaisePropertyChanged(() => HorizontalLength);
                }
            }
        }

        double? verticalLength;
        public double? VerticalLength{
            get {
                return verticalLength;
            }
            // Mirror of HorizontalLength: with the ratio locked, the horizontal length becomes old
            // horizontal × new vertical / old vertical, e.g. 100 by 50 changed to vertical 25
            // gives 100 × 25 / 50 = 50.
            set {
                if(value == null) return;
                if (verticalLength != value) {
                    var validValue = value.Value;
                    if (keepAspectRatio) {
                        var oldWidth = horizontalLength;
                        var oldHeight = verticalLength;
                        if(!(oldHeight != null && oldWidth != null && oldHeight != 0 && oldWidth != 0 && oldWidth != 0)) return;
                        var newWidth = oldWidth.Value * validValue / oldHeight.Value;
                        // Writing the field avoids re-entering the HorizontalLength setter.
                        horizontalLength = ValidationManager.ValidateRange(newWidth, LengthMaxValue, LengthMinValue);
                        RaisePropertyChanged(() => HorizontalLength);
                    }
                    verticalLength = validValue;
                    RaisePropertyChanged(() => VerticalLength);
                }
            }
        }

        double? offsetSpacing;
        public double? OffsetSpacing {
            get {
                return offsetSpacing;
            }
            set {
                // Unlike the lengths, spacings accept null and are neither range-checked nor
                // linked to each other here.
                if (value != offsetSpacing) {
                    offsetSpacing = value;
                    RaisePropertyChanged(() => OffsetSpacing);
                }
            }
        }

        double? objectSpacing;
        public double? ObjectSpacing{
            get {
                return objectSpacing;
            }
            set {
                if (objectSpacing != value) {
                    objectSpacing = value;
                    RaisePropertyChanged(() => ObjectSpacing);
                }
            }
        }

        /// <summary>
        /// These step, precision, unit and range values have no backing fields and read UnitManager
        /// on each get, so the view picks up a new unit only when RaisePropertyChangedByUnit
        /// announces them.
        /// </summary>
        public double SpacingStep {
            get { return UnitManager.Instance.WeedingBoxSpacingStep; }
        }

        public double LengthStep {
            get { return UnitManager.Instance.WeedingBoxLengthStep; }
        }

        public double Decimal {
            get { return UnitManager.Instance.Decimal; }
        }

        public string Unit {
            get { return UnitManager.Instance.DisplayString; }
        }

        public double SpacingMinValue {
            get { return UnitManager.Instance.WeedingBoxSpacingMinValue; }
        }

        public double SpacingMaxValue {
            get { return UnitManager.Instance.WeedingBoxSpacingMaxValue; }
        }

        public double LengthMinValue {
            get { return UnitManager.Instance.SizeMinValue; }
        }

        public double LengthMaxValue {
            get { return UnitManager.Instance.SizeMaxValue; }
        }

        public double ObjectSpacingMinValue {
            get { return UnitManager.Instance.WeedingBoxObjectSpacingMinValue; }
        }

        public double ObjectSpacingMaxValue {
            get { return UnitManager.Instance.WeedingBoxObjectSpacingMaxValue; }
        }

        /// <summary>
        /// Both branches raise the same ten properties and differ only in order: for millimetres
        /// the minimums are announced before the maximums, for any other unit the maximums come
        /// first.
        /// </summary>
        void RaisePropertyChangedByUnit (ScanCanvas.Geometry.UnitConverter.Unit toUnit)
        {
            if(toUnit == ScanCanvas.Geometry.UnitConverter.Unit.Mm){
                RaisePropertyChanged(()=>SpacingStep);
                RaisePropertyChanged(()=>LengthStep);
                RaisePropertyChanged(()=>Decimal);
                RaisePropertyChanged(()=>Unit);
                RaisePropertyChanged(()=>SpacingMinValue);
                RaisePropertyChanged(()=>LengthMinValue);
                RaisePropertyChanged(()=>ObjectSpacingMinValue);
                RaisePropertyChanged(()=>SpacingMaxValue);
                RaisePropertyChanged(()=>LengthMaxValue);
                RaisePropertyChanged(()=>ObjectSpacingMaxValue);
            } else {
                RaisePropertyChanged(()=>SpacingStep);
                RaisePropertyChanged(()=>LengthStep);
                RaisePropertyChanged(()=>Decimal);
                RaisePropertyChanged(()=>Unit);
                RaisePropertyChanged(()=>SpacingMaxValue);
                RaisePropertyChanged(()=>LengthMaxValue);
                RaisePropertyChanged(()=>ObjectSpacingMaxValue);
                RaisePropertyChanged(()=>SpacingMinValue);
                RaisePropertyChanged(()=>LengthMinValue);
                RaisePropertyChanged(()=>ObjectSpacingMinValue);
            }
        }

        /// <summary>
        /// Assigned only in initialValueSetting, with Recursive, ExternalOffset and FreeForm.
        /// </summary>
        public ObservableCollection<PropertyDisplayObject<WeedBoxType>> WeedingBoxTypeCollection{
            get;
            private set;
        }

        PropertyDisplayObject<WeedBoxType> selectedWeedingBoxType;
        /// <summary>
        /// Selecting a type re-raises the preview path and all three enable flags, since each of
        /// them reads selectedWeedingBoxType.
        /// </summary>
        public PropertyDisplayObject<WeedBoxType> SelectedWeedingBoxType{
            get {
                return selectedWeedingBoxType;
            }
            set {
                if (selectedWeedingBoxType != value) {
                    selectedWeedingBoxType = value;
                    RaisePropertyChanged(() => SelectedWeedingBoxType);
                    RaisePropertyChanged(() => WeedingBoxImagePath);
                    RaisePropertyChanged(() => ShouldEnableForFixedSize);
                    RaisePropertyChanged(() => ShouldEnableForExternalOffset);
                    RaisePropertyChanged(() => ShouldEnableForRecursive);
                }
            }
        }

        /// <summary>
        /// Resolves IPathService on every get and maps the current preview key to an image path.
        /// </summary>
        public string WeedingBoxImagePath {
            get {
                var pathService = Mvx.Resolve<IPathService> ();
                string strPath = pathService.GetImagePath (GetPreviewImageKey ());
                return strPath;
            }
        }

        /// <summary>
        /// FreeForm and ExternalOffset have one preview each; Recursive and any unlisted type fall
        /// through to a divider image chosen by groupAsSingleObject.
        /// </summary>
        string GetPreviewImageKey()
        {
            switch (selectedWeedingBoxType.ModelValue) {
            case WeedBoxType.FreeForm:
                return "Weedingbox/weedingbox_size_rectangle";
            case WeedBoxType.ExternalOffset:
                return "Weedingbox/weedingbox_size_spacing";
            case WeedBoxType.Recursive:
            default:
                return groupAsSingleObject
                ? "Weedingbox/weedingbox_divider_group"
                : "Weedingbox/weedingbox_divider_ungroup";
            }
        }

        // view setter
        public bool ShouldEnableForFixedSize{
            // For each of the three listed types exactly one of these three flags is true.
            get {
                return selectedWeedingBoxType.ModelValue == WeedBoxType.FreeForm;
            }
        }
        public bool ShouldEnableForExternalOffset{
            get {
                return selectedWeedingBoxType.ModelValue == WeedBoxType.ExternalOffset;
            }
        }
        public bool ShouldEnableForRecursive{
            get {
                return selectedWeedingBoxType.ModelValue == WeedBoxType.Recursive;
            }
        }
    }
}
