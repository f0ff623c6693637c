/*
 * Backs a dialog that creates offset lines from the figures selected on the canvas. The
 * constructor builds three option lists from the values of the direction, corner-type and
 * original-line enums. It preselects the items that match the values stored in the
 * OffsetSettingManager singleton and copies that singleton's spacing and outer-edge flag. Bound
 * setters raise change notifications, including PreviewImagePath, whose key is rebuilt from the
 * current choices. The OK button writes the choices back to the singleton, logs them to Google
 * Analytics, then runs the offset operation, which reads the singleton again, and maps any failure
 * to an error dialog. A unit-setting message re-raises the unit-dependent spacing bounds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RenveLor.Core.MvxMessages;
using RenveLor.Resources.Strings;
using RenveLor.Resources.Controls;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Services;
using RenveLor.Core.Models;


using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.UIOperationImplementer;
using ScanCanvas.Misc;


using Mvx = MvvmCross.Platform.Mvx;

namespace RenveLor.Core.ViewModels
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// Holds the dialog's editable state separately from OffsetSettingManager; nothing is written
    /// back to the singleton until OK is pressed.
    /// </summary>
    public class OffsetDialogViewModel : BaseDialogViewModel
    {
        #region Sub class
        /// <summary>
        /// One entry per offset direction, pairing the localized label and icon path shown in the
        /// list with the enum value it stands for.
        /// </summary>
        public class OffsetDirectionDisplayInformation
        {
            public string DisplayName {
                get;
                set;
            }

            public string ImagePath {
                get;
                set;
            }

            public OffsetDirection OffsetDirection {
                get;
                set;
            }
        }

        /// <summary>
        /// One entry per corner type; the label and icon are picked by whether the value is
        /// OffsetWithRound.
        /// </summary>
        public class OffsetCornerTypeDisplayInformation
        {
            public string DisplayName {
                get;
                set;
            }

            public string ImagePath {
                get;
                set;
            }

            public OffsetCornerType OffsetCornerType {
                get;
                set;
            }
        }

        /// <summary>
        /// One entry per original-line option; OriginalLineHandling is the value stored to the
        /// singleton and used in the preview key.
        /// </summary>
        public class OriginalLineHandlingDisplayInformation
        {
            public string DisplayName {
                get;
                set;
            }

            public string ImagePath {
                get;
                set;
            }

            public OffsetSelectedOriginalLine OriginalLineHandling {
                get;
                set;
            }
        }
        #endregion Sub class

        #region Private memmbers
        /// <summary>
        /// Supplies the CanvasManager handed to the offset implementer when OK is pressed.
        /// </summary>
        readonly CanvasViewModel canvasViewModel;
        readonly IMessageDialogService messageDialogService;
        readonly IBaseDialogService dialogService;
        /// <summary>
        /// In this class only GetImagePath is called on it, to turn keys such as
        /// "Offset/ic_offset_outword" into image paths.
        /// </summary>
        readonly IPathService offsetService;
        /// <summary>
        /// Created in the constructor; its handler casts the message sender to EditAreaViewModel
        /// and refreshes the unit-dependent properties.
        /// </summary>
        readonly MvxMessageReceiver<UnitSettingUpdatedMessage> messageReceiver;
        readonly IGoogleAnalyticsService gaService;

        List<BaseDialogButton> commonButtonList;

        bool onlyOuterEdge;
        /// <summary>
        /// Null when no spacing is entered; null is copied to the singleton as is, and
        /// createOffsetLine substitutes 500 when the converted spacing is null.
        /// </summary>
        double? spacing = null;
        /// <summary>
        /// GetPreviewImageKey, CheckBoxOffsetIsEnable and keepSetting read these without null
        /// checks, relying on the constructor having matched each one to a stored singleton value.
        /// </summary>
        OffsetDirectionDisplayInformation selectedOffsetDirection;
        OffsetCornerTypeDisplayInformation selectedCornerType;
        OriginalLineHandlingDisplayInformation selectedOriginalLine;

        #endregion Private memmbers

        public OffsetDialogViewModel(CanvasViewModel canvasViewModel,IBaseDialogService service)
        {
            this.canvasViewModel = canvasViewModel;
            this.dialogService = service;

            // injections
            this.messageDialogService = CDI.Resolve<IMessageDialogService> ();
            this.offsetService = Mvx.Resolve<IPathService>();
            this.gaService = CDI.Resolve<IGoogleAnalyticsService>();

            // The collections must exist before the loops below, which search them for the items
            // matching the stored settings.
            OffsetDirectionCollection = new ObservableCollection<OffsetDirectionDisplayInformation>(GetOffsetDirectionList());
            CornerTypeCollection = new ObservableCollection<OffsetCornerTypeDisplayInformation>(GetOffsetCornerTypeList());
            OriginalLineCollection = new ObservableCollection<OriginalLineHandlingDisplayInformation> (GetOriginalLineHandlingList());

            // selected item
            foreach (var item in OffsetDirectionCollection)
            {
                if (item.OffsetDirection == OffsetSettingManager.Instance.Direction)
                {
                    SelectedOffsetDirection = item;
                    break;
                }
            }
            foreach (var item in CornerTypeCollection)
            {
                if (item.OffsetCornerType == OffsetSettingManager.Instance.CornerType)
                {
                    SelectedCornerType = item;
                    break;
                }
            }
            foreach (var item in OriginalLineCollection)
            {
                if (item.OriginalLineHandling == OffsetSettingManager.Instance.LineHandling)
                {
                    SelectedOriginalLine = item;
                    break;
                }
            }

            // initial params
            OnlyOuterEdge = OffsetSettingManager.Instance.OnlyOuterEdge;
            Spacing = OffsetSettingManager.Instance.Spacing;

            // messages
            this.messageReceiver = new MvxMessageReceiver<UnitSettingUpdatedMessage>(message => 
                                                                                         {
                var editAreaViewModel = (EditAreaViewModel)message.Sender;
                        this.RaisePropertyChangedByUnit(editAreaViewModel.SelectedUnit.ModelValue);
                    });
            // Builds the footer buttons last, after all selection state is in place.
            createFooterButtons();
        }

        /// <summary>
        /// OK runs keepSetting before createOffsetLine because the latter reads its parameters from
        /// the singleton rather than from this view model. Dismiss still runs after an error dialog
        /// is shown. Cancel only logs and dismisses, so edits made in the dialog are dropped and
        /// the singleton keeps its previous values.
        /// </summary>
        private void createFooterButtons()
        {
            this.commonButtonList = new List<BaseDialogButton>()
            {
                new BaseDialogButton(Resources.BUTTON_TITLE_OK, () => 
                                     {
                    this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_OK);
                    this.keepSetting();
                    this.createOffsetLine();
                    this.dialogService.Dismiss();
                }, BaseDialogButton.BaseDialogButtonStyleKind.Positive, true),
                new BaseDialogButton(Resources.BUTTON_TITLE_CANCEL, () => 
                                     {
                    this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_Cancel);
                    this.dialogService.Dismiss();
                }, BaseDialogButton.BaseDialogButtonStyleKind.Normal, true),
            };
        }

        /// <summary>
        /// Persists the five dialog values to the singleton, then sends one analytics event per
        /// value.
        /// </summary>
        private void keepSetting()
        {
            OffsetSettingManager.Instance.Spacing = this.spacing;
            OffsetSettingManager.Instance.OnlyOuterEdge = this.onlyOuterEdge;
            OffsetSettingManager.Instance.Direction = this.selectedOffsetDirection.OffsetDirection;
            OffsetSettingManager.Instance.CornerType = this.selectedCornerType.OffsetCornerType;
            OffsetSettingManager.Instance.LineHandling = this.SelectedOriginalLine.OriginalLineHandling;
            // The label is the spacing text followed directly by the current unit display string.
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_Spacing, spacing.ToString() + UnitManager.Instance.DisplayString);
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_Direction, SelectedOffsetDirection.OffsetDirection.ToString());
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_ConerType, SelectedCornerType.OffsetCornerType.ToString());
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_OriginalLine, this.SelectedOriginalLine.OriginalLineHandling.GetOriginalLineKind());
            // The singleton keeps the raw flag, but the logged label is ON only when the flag is
            // set and the checkbox is enabled. For example, with InOffset and the flag true, true
            // is stored and OFF is logged.
            this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_OnlyOuterEdge, (onlyOuterEdge && CheckBoxOffsetIsEnable)? GoogleAnalyticsConsts.GALabel_ON : GoogleAnalyticsConsts.GALabel_OFF);
        }

        /// <summary>
        /// Runs the offset on the current canvas with fixed styling: the default shape fill and
        /// line colours and a stroke thickness of 35. The Use* flags tell the implementer to apply
        /// those values.
        /// </summary>
        private void createOffsetLine()
        {
            var args = new FreeFormOffsetLineParams()
            {
                UseFillColor = true,
                UseStrokeColor = true,
                UseStrokeThickness = true,
            };
            // FromHtml parses the colour string and ToArgb packs it into a 32-bit ARGB integer as
            // the params expect.
            args.FillColor = ColorTranslator.FromHtml(Colors.DefaultShapeFillColor).ToArgb();
            args.StrokeColor = ColorTranslator.FromHtml(Colors.DefaultShapeLineColor).ToArgb();
            args.StrokeThickness = 35;       

            // unit convert
            var offsetSpacing = UnitManager.Instance.ConvertUnitToSC(OffsetSettingManager.Instance.Spacing) ?? 500;

            // The outer-edge argument is ANDed with CheckBoxOffsetIsEnable, so it is always false
            // for InOffset regardless of the stored flag.
            var result = FreeFormOffsetLineImplementer.CreateOffsetLine(canvasViewModel.CanvasManager, offsetSpacing, OffsetSettingManager.Instance.Direction, OffsetSettingManager.Instance.OnlyOuterEdge && CheckBoxOffsetIsEnable, OffsetSettingManager.Instance.LineHandling, OffsetSettingManager.Instance.CornerType, args);

            // error check
            if (!result.Success)
            {
                var errorCode = ErrorCode.Unknown;
                switch (result.Error)
                {
                    case FreeFormOffsetLineError.SpacingNG:
                        errorCode = ErrorCode.E91001;
                        break;
                    case FreeFormOffsetLineError.NoFigureSelected:
                        errorCode = ErrorCode.E91002;
                        break;
                    case FreeFormOffsetLineError.NoFreeFormLineSelected:
                        errorCode = ErrorCode.E91003;
                        break;
                }
                this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_OffsetLine, GoogleAnalyticsConsts.GAAction_Error, errorCode.ToString());

                messageDialogService.ShowError(errorCode);
            }
        }


        /// <summary>
        /// Returns the list built once in the constructor, so the same button instances serve the
        /// dialog for its whole life.
        /// </summary>
        public override List<BaseDialogButton> CommonButtonList
        {
            get
            {
                return this.commonButtonList;
            }
        }

        /// <summary>
        /// Also raises PreviewImagePath, because the preview key gains "_outer" when this flag is
        /// set and the direction allows it.
        /// </summary>
        public bool OnlyOuterEdge
        {
            get{ return this.onlyOuterEdge;}
            set
            {
                if (this.onlyOuterEdge != value)
                {
                    this.onlyOuterEdge = value;
                    this.RaisePropertyChanged(() => OnlyOuterEdge);
                    this.RaisePropertyChanged(() => PreviewImagePath);
                }
            }
        }

        /// <summary>
        /// Nullable comparison: setting null over null, or an equal number, raises nothing.
        /// </summary>
        public double? Spacing
        {
            get{ return this.spacing;}
            set
            {
                if (this.Spacing != value)
                {
                    this.spacing = value;
                    this.RaisePropertyChanged(() => Spacing);
                }
            }
        }

        // unit
        public double Step
        {
            get
            {
                return UnitManager.Instance.OffsetSpacingSetp;
            }
        }

        public double Decimal
        {
            get
            {
                return UnitManager.Instance.Decimal;
            }
        }

        public string Unit
        {
            get
            {
                return UnitManager.Instance.DisplayString;
            }
        }

        public double MinValue
        {
            get
            {
                return UnitManager.Instance.OffsetSpacingMinValue;
            }
        }

        public double MaxValue
        {
            get
            {
                return UnitManager.Instance.OffsetSpacingMaxValue;
            }
        }

        /// <summary>
        /// Both branches raise the same five properties. For millimetres MinValue is raised before
        /// MaxValue; for any other unit MaxValue comes first.
        /// </summary>
        private void RaisePropertyChangedByUnit(ScanCanvas.Geometry.UnitConverter.Unit toUnit)
        {
            if (toUnit == ScanCanvas.Geometry.UnitConverter.Unit.MilliMeter)
            {
                this.RaisePropertyChanged(() => Step);
                this.RaisePropertyChanged(() => Decimal);
                this.RaisePropertyChanged(() => Unit);
                this.RaisePropertyChanged(() => MinValue);
                this.RaisePropertyChanged(() => MaxValue);
            }
            else
            {
                this.RaisePropertyChanged(() => Step);
                this.RaisePropertyChanged(() => Decimal);
                this.RaisePropertyChanged(() => Unit);
                this.RaisePropertyChanged(() => MaxValue);
                this.RaisePropertyChanged(() => MinValue);
            }
        }

        #region Direction Binding
        public ObservableCollection<OffsetDirectionDisplayInformation> OffsetDirectionCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Also raises CheckBoxOffsetIsEnable, which is derived from the direction, and
        /// PreviewImagePath, whose key includes the direction.
        /// </summary>
        public OffsetDirectionDisplayInformation SelectedOffsetDirection
        {
            get
            {
                return selectedOffsetDirection;
            }
            set
            {
                if (this.SelectedOffsetDirection != value)
                {
                    selectedOffsetDirection = value;
                    this.RaisePropertyChanged(() => CheckBoxOffsetIsEnable);
                    this.RaisePropertyChanged(() => SelectedOffsetDirection);
                    this.RaisePropertyChanged(() => PreviewImagePath);
                }
            }
        }

#endregion

        #region CornerType Binding
        public ObservableCollection<OffsetCornerTypeDisplayInformation> CornerTypeCollection
        {
            get;
            set;
        }

        /// <summary>
        /// A corner change alters the "bevel_"/"round_" part of the preview key, so
        /// PreviewImagePath is raised too.
        /// </summary>
        public OffsetCornerTypeDisplayInformation SelectedCornerType
        {
            get
            {
                return selectedCornerType;
            }
            set
            {
                if (this.SelectedCornerType != value)
                {
                    selectedCornerType = value;
                    this.RaisePropertyChanged(() => SelectedCornerType);
                    this.RaisePropertyChanged(() => PreviewImagePath);
                }
            }
        }
        #endregion

        #region OriginalLine Binding
        public ObservableCollection<OriginalLineHandlingDisplayInformation> OriginalLineCollection
        {
            get;
            set;
        }

        /// <summary>
        /// A new selection changes the option segment of the preview key, so PreviewImagePath is
        /// re-raised.
        /// </summary>
        public OriginalLineHandlingDisplayInformation SelectedOriginalLine
        {
            get
            {
                return selectedOriginalLine;
            }
            set
            {
                if (this.SelectedOriginalLine != value)
                {
                    selectedOriginalLine = value;
                    this.RaisePropertyChanged(() => SelectedOriginalLine);
                    this.RaisePropertyChanged(() => PreviewImagePath);
                }
            }
        }
        #endregion

        #region misc
        /// <summary>
        /// Recomputed from the current selections on every get; there is no cached path.
        /// </summary>
        public string PreviewImagePath
        {
            get
            {
                return offsetService.GetImagePath(GetPreviewImageKey());
            }
        }

        /// <summary>
        /// Builds the key from direction, corner, original-line option and outer flag. For example,
        /// OutOffset, OffsetWithBevel, Delete and OnlyOuterEdge true give
        /// "Offset/offset_out_bevel_delete_outer". InOffset, round and Leave give
        /// "Offset/offset_in_round_leave". Any direction other than OutOffset yields "in_", and any
        /// corner other than OffsetWithBevel yields "round_".
        /// </summary>
        private string GetPreviewImageKey()
        {
            return  "Offset/offset_" +
                ((SelectedOffsetDirection.OffsetDirection == OffsetDirection.OutOffset) ? "out_" : "in_") +
                ((SelectedCornerType.OffsetCornerType == OffsetCornerType.OffsetWithBevel) ? "bevel_" : "round_") +
                getOptionPath(SelectedOriginalLine.OriginalLineHandling) +
                ((OnlyOuterEdge && CheckBoxOffsetIsEnable)? "_outer" : "");
        }

        /// <summary>
        /// Any value other than Delete or BecomeFreeFormLine falls through to "leave".
        /// </summary>
        private string getOptionPath(OffsetSelectedOriginalLine option)
        {
            switch (option)
            {
                case OffsetSelectedOriginalLine.Delete:
                    return "delete";
                case OffsetSelectedOriginalLine.BecomeFreeFormLine:
                    return "draw";
                default:
                    return "leave";
            }
        }

        /// <summary>
        /// True for every direction except InOffset; it gates both the preview "_outer" suffix and
        /// the outer-edge argument sent to the implementer.
        /// </summary>
        public bool CheckBoxOffsetIsEnable {
            get
            {
                return selectedOffsetDirection.OffsetDirection != OffsetDirection.InOffset;
            }
        }
        #endregion

        #region Direction
        /// <summary>
        /// Enum.GetValues returns values in order of their underlying numbers; Distinct keeps a
        /// single entry when several enum names share a value.
        /// </summary>
        private List<OffsetDirectionDisplayInformation> GetOffsetDirectionList()
        {
            var directionInfos = new List<OffsetDirectionDisplayInformation>();
            foreach (OffsetDirection type in Enum.GetValues(typeof(OffsetDirection)).Cast<OffsetDirection>().Distinct())
            {
                directionInfos.Add(GetOffsetDirectionDisplayInformation(type));
            }
            return directionInfos;
        }

        /// <summary>
        /// Every value other than OutOffset is labelled inward.
        /// </summary>
        private OffsetDirectionDisplayInformation GetOffsetDirectionDisplayInformation(OffsetDirection type) 
        {
            return new OffsetDirectionDisplayInformation
            {
                DisplayName = type == OffsetDirection.OutOffset ? Resources.SELECTION_OFFSET_DIRECTION_OUTWORD : Resources.SELECTION_OFFSET_DIRECTION_INWORD,
                ImagePath = offsetService.GetImagePath(GetOffsetDirectionImageKey(type)),
                OffsetDirection = type,
            };
        }

        /// <summary>
        /// For example, OutOffset gives "Offset/ic_offset_outword" and any other value gives
        /// "Offset/ic_offset_inword".
        /// </summary>
        private string GetOffsetDirectionImageKey(OffsetDirection type)
        {
            return "Offset/ic_offset_" + (type == OffsetDirection.OutOffset ? "outword" : "inword");
        }
        #endregion Direction

        #region Corner Type
        /// <summary>
        /// Produces one entry per distinct OffsetCornerType value, in enum value order.
        /// </summary>
        public List<OffsetCornerTypeDisplayInformation> GetOffsetCornerTypeList()
        {
            var CornerTypeInfos = new List<OffsetCornerTypeDisplayInformation>();
            foreach (OffsetCornerType type in Enum.GetValues(typeof(OffsetCornerType)).Cast<OffsetCornerType>().Distinct())
            {
                CornerTypeInfos.Add(GetOffsetCornerTypeDisplayInformation(type));
            }
            return CornerTypeInfos;
        }

        /// <summary>
        /// Only OffsetWithRound gets the round label; every other value is labelled bevel.
        /// </summary>
        private OffsetCornerTypeDisplayInformation GetOffsetCornerTypeDisplayInformation(OffsetCornerType type)
        {
            return new OffsetCornerTypeDisplayInformation
            {
                DisplayName = type == OffsetCornerType.OffsetWithRound ? Resources.SELECTION_CORNER_TYPE_ROUND : Resources.SELECTION_CORNER_TYPE_BEVEL,
                ImagePath = offsetService.GetImagePath(GetOffsetCornerTypeImageKey(type)),
                OffsetCornerType = type
            };
        }
        /// <summary>
        /// OffsetWithRound maps to "Offset/ic_offset_corner_round"; anything else maps to
        /// "Offset/ic_offset_corner_bevel".
        /// </summary>
        private string GetOffsetCornerTypeImageKey(OffsetCornerType type)
        {
            return "Offset/ic_offset_corner_" + (type == OffsetCornerType.OffsetWithRound ? "round" : "bevel");
        }
        #endregion

        #region OriginalLine
        /// <summary>
        /// Produces one entry per distinct OffsetSelectedOriginalLine value, in enum value order.
        /// </summary>
        public List<OriginalLineHandlingDisplayInformation> GetOriginalLineHandlingList()
        {
            var OriginalLineInfos = new List<OriginalLineHandlingDisplayInformation>();
            foreach (OffsetSelectedOriginalLine handling in Enum.GetValues(typeof(OffsetSelectedOriginalLine)).Cast<OffsetSelectedOriginalLine>().Distinct())
            {
                OriginalLineInfos.Add(GetOriginalLineHandlingDisplayInformation(handling));
            }
            return OriginalLineInfos;
        }

        /// <summary>
        /// Delete and BecomeFreeFormLine reuse icons from the Layer and Common folders; every other
        /// value gets the leave label and icon.
        /// </summary>
        private OriginalLineHandlingDisplayInformation GetOriginalLineHandlingDisplayInformation(OffsetSelectedOriginalLine handling)
        {
            var info = new OriginalLineHandlingDisplayInformation();
            switch (handling) {
                case OffsetSelectedOriginalLine.Delete:
                    {
                        info.DisplayName = Resources.SELECTION_SELECTED_ORIGINAL_LINE_DELETE;
                        info.ImagePath = offsetService.GetImagePath("Layer/ic_delete");
                        break;
                    }
                case OffsetSelectedOriginalLine.BecomeFreeFormLine:
                    {
                        info.DisplayName = Resources.SELECTION_SELECTED_ORIGINAL_LINE_SET_TO_DRAW;
                        info.ImagePath = offsetService.GetImagePath("Common/ic_draw");
                        break;
                    }
                default:
                    {
                        info.DisplayName = Resources.SELECTION_SELECTED_ORIGINAL_LINE_LEAVE;
                        info.ImagePath = offsetService.GetImagePath("Offset/ic_offset_leave");
                        break;
                    }
            }
            info.OriginalLineHandling = handling;
            return info;
        }
        #endregion
    }
}
