/*
 * Exposes a canvas's area size, print mark, mat, grid, ruler and measurement unit settings to a
 * bound view. Nearly every property reads and writes through CanvasSettingManager.Instance with
 * the Manager taken from CanvasViewModel, so the real state lives there and not in fields here.
 * Changes to area type or direction pass through updateCanvasType or updateDirection into
 * updateCanvasSize, which picks a width and height for the type and then re-raises every property.
 * Several setters first ask the user through IMessageDialogService, because print marks and
 * oversized areas are not allowed together. When the canvas manager finishes initializing, default
 * view settings are applied and all bindings are refreshed.
 */
using System;
using System.Linq;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Models;
using ScanCanvas.Geometry;
using TORMENEX.Core.Utils;
using TORMENEX.Core.DisplayObject;
using System.Collections.ObjectModel;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using RenveLor.Core.MvxMessages;
using ScanCanvas;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Utils;
using TORMENEX.Core.Command;
using static ScanCanvas.Geometry.UnitConverter;

namespace RenveLor.Core.ViewModels
{
    public class EditAreaViewModel : MvxViewModel
    {
        public CanvasViewModel CanvasViewModel { get; private set; }
        /// <summary>
        /// Pass-through with no caching: every getter below goes through this, so each one sees
        /// whatever CanvasManager the CanvasViewModel holds at the time of the read.
        /// </summary>
        public ScanCanvas.Manager Manager { get { return CanvasViewModel.CanvasManager; } }

        /// <summary>
        /// Its handler re-raises every property when a FileStateUpdatedMessage arrives, so bindings
        /// reread the manager after the file state changes; the field keeps the receiver referenced
        /// for as long as this view model is.
        /// </summary>
        private MvxMessageReceiver<FileStateUpdatedMessage> messageReceiver;

        /// <summary>
        /// Resolved once in the constructor and used only by the mat, grid and ruler toggle
        /// commands to record show and hide events.
        /// </summary>
        private IGoogleAnalyticsService gaService;

        public EditAreaViewModel(CanvasViewModel viewModel)
        {
            CanvasViewModel = viewModel;
            // Unit and direction display collections are built once here, unlike
            // CanvasTypeDisplayCollection, which is rebuilt on every read.
            var unitDisplayObjectCreator = new UnitDisplayObjectCreator<Unit>();
            UnitDisplayCollection = unitDisplayObjectCreator.CreatePropertyObservableCollection(UnitManager.Instance.UnitCollection);

            var canvasAreaDirectionDisplayObjectCreator = new CanvasAreaDirectionDisplayObjectCreator<CanvasAreaDirection>();
            DirectionDisplayCollection = canvasAreaDirectionDisplayObjectCreator.CreatePropertyObservableCollection(CanvasAreaSizeManager.Instance.DirectionCollection);
            // The handler needs a ready Manager, so default canvas settings are applied only on
            // this event and not in the constructor.
            CanvasViewModel.OnManagerInitialized += new Action(CanvasViewModel_OnManagerInitialized);

            this.messageReceiver = new MvxMessageReceiver<FileStateUpdatedMessage>((message) => RaiseAllPropertiesChanged());

            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        /// <summary>
        /// Applies the default view settings to the new manager, then raises every property,
        /// because all of them read their values through Manager.
        /// </summary>
        void CanvasViewModel_OnManagerInitialized()
        {
            CanvasSettingManager.Instance.SetCanvasViewDefaultSetting(Manager);
            RaiseAllPropertiesChanged();
        }

        public ObservableCollection<PropertyDisplayObject<Unit>> UnitDisplayCollection { get; private set; }

        #region CanvasAreaSize
        /// <summary>
        /// A new collection is created on each read, so callers must not expect the same instance
        /// twice; SelectedUnit raises this property after a unit change so bound lists rebuild.
        /// </summary>
        public ObservableCollection<PropertyDisplayObject<CanvasAreaType>> CanvasTypeDisplayCollection
        {
            get
            {
                var creator = new CanvasAreaTypeDisplayObjectCreator<CanvasAreaType>();
                var collection = creator.CreatePropertyObservableCollection(CanvasAreaSizeManager.Instance.AreaTypeCollection);
                return collection;
            }
        }

        public ObservableCollection<PropertyDisplayObject<CanvasAreaDirection>> DirectionDisplayCollection { get; private set; }

        /// <summary>
        /// Plain auto-property with no notification of its own; only
        /// ForceUpdateSelectedCanvasAreaType sets it and raises its change.
        /// </summary>
        public int SelectedCanvasAreaTypeIndex { get; set; }

        void ForceUpdateSelectedCanvasAreaType()
        {
            // Setting -1 and raising first makes the bound selector see a change even when the
            // recomputed index equals the old one, so it re-selects.
            SelectedCanvasAreaTypeIndex = -1;
            RaisePropertyChanged(() => SelectedCanvasAreaTypeIndex);
            SelectedCanvasAreaTypeIndex = CanvasTypeDisplayCollection.IndexOf(SelectedCanvasAreaType);
            RaisePropertyChanged(() => SelectedCanvasAreaTypeIndex);
        }

        /// <summary>
        /// No backing field: the selected type is derived each time from the manager's current
        /// canvas type.
        /// </summary>
        public PropertyDisplayObject<CanvasAreaType> SelectedCanvasAreaType
        {
            get
            {
                var type = CanvasAreaSizeManager.Instance.GetAreaTypeFromCanvasType(Manager.CanvasManager.Type);
                return CanvasTypeDisplayCollection.GetDisplayObject(type);
            }
            set
            {
                // Null is ignored and types are compared by ModelValue, so choosing the already
                // active type does nothing; the null-conditional tolerates no current display
                // object.
                if (value != null && SelectedCanvasAreaType?.ModelValue != value.ModelValue)
                {
                    // Roll feeder mode cannot show print marks, so switching to it while they are
                    // visible asks whether to hide them first.
                    if (value.ModelValue == CanvasAreaType.RollFeeder && PrintMarkVisible)
                    {
                        var shouldProceed =  CDI.Resolve<IMessageDialogService>()
                            .ShowQuestion(Resources.Strings.Resources.MESSAGE_TITLE_HIDE_PRINT_MARK,
                                          Resources.Strings.Resources.MESSAGE_BODY_HIDE_PRINT_MARK_ROLLFEEDER);
                        
                        if (shouldProceed)
                        {
                            PrintMarkVisible = false;
                        }
                        else
                        {
                            // On refusal nothing changes; the notification is queued on the UI
                            // context instead of raised inline, so the selector rereads the
                            // unchanged type after the current set has returned and snaps back.
                            Manager.UIContext.BeginInvoke(() =>
                            {
                                RaisePropertyChanged(() => SelectedCanvasAreaType);
                            });
                            return;
                        }
                    }
                    updateCanvasType(value.ModelValue);
                }
            }
        }

        public PropertyDisplayObject<CanvasAreaDirection> SelectedDirection
        {
            get
            {
                var direction = CanvasAreaSizeManager.Instance.GetDirectionFromCanvasType(Manager.CanvasManager.Type);
                return DirectionDisplayCollection.GetDisplayObject(direction);
            }
            set
            {
                // Unlike the area type setter, this compares the display objects themselves rather
                // than their ModelValue.
                if (value != null && SelectedDirection != value)
                {
                    updateDirection(value.ModelValue);
                }
            }
        }

        /// <summary>
        /// Keeps the current direction unless the new type offers no direction; for example,
        /// Landscape switching to a type for which IsDirectionAvailable is false becomes Portrait.
        /// </summary>
        private void updateCanvasType(CanvasAreaType type)
        {
            var direction = SelectedDirection.ModelValue;
            if (!CanvasAreaSizeManager.Instance.IsDirectionAvailable(type))
            {
                direction = CanvasAreaDirection.Portrait;
            }
            updateCanvasSize(type, direction);
        }

        /// <summary>
        /// Keeps the current area type and changes only the direction.
        /// </summary>
        private void updateDirection(CanvasAreaDirection direction)
        {
            updateCanvasSize(SelectedCanvasAreaType.ModelValue, direction);
        }

        /// <summary>
        /// While this runs, SelectedCanvasAreaType and SelectedDirection still report the previous
        /// settings, because they read the manager, which is changed only by the SetCanvasType
        /// calls below.
        /// </summary>
        private void updateCanvasSize(CanvasAreaType type, CanvasAreaDirection direction)
        {
            switch (type)
            {
                case CanvasAreaType.Free:
                    {
                        // The maxima in these Math.Min calls are evaluated before SetCanvasType,
                        // so they are those of the previous type; the checks after the call read
                        // the maxima that now apply to Free.
                        CanvasSettingManager.Instance.SetCanvasType(Manager, CanvasMatType.Free,
                                                                    Math.Min(AreaWidth.Value, AreaSizeWidthMaxValue),
                                                                    Math.Min(AreaHeight.Value, AreaSizeHeightMaxValue));
                        if (AreaWidth > AreaSizeWidthMaxValue)
                        {
                            // Assigning through the AreaWidth setter, not directly, so the usual
                            // print mark check and notifications still run.
                            AreaWidth = AreaSizeWidthMaxValue;
                        }
                        if (AreaHeight > AreaSizeHeightMaxValue)
                        {
                            AreaHeight = AreaSizeHeightMaxValue;
                        }
                    }
                    break;

                case CanvasAreaType.RollFeeder:
                    {
                        double? width = AreaWidth;
                        double? height = AreaHeight;

                        var changeFrom = SelectedCanvasAreaType.ModelValue;
                        var fromDirection = SelectedDirection.ModelValue;
                        // Staying in roll feeder mode with a new direction swaps the two sides, so
                        // an area of 300 by 1000 becomes 1000 by 300; staying in the same
                        // direction keeps the current size.
                        if (changeFrom == CanvasAreaType.RollFeeder && fromDirection != direction)
                        {
                            width = AreaHeight;
                            height = AreaWidth;
                        }
                        else if (changeFrom != CanvasAreaType.RollFeeder)
                        {
                            // Entering roll feeder mode from any other type starts from a square
                            // whose side is 91440 passed through ConvertUnitFromSC.
                            height = UnitManager.Instance.ConvertUnitFromSC(91440d);
                            width = height;
                        }

                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(type, direction);
                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType, width, height);
                    }
                    break;

                default:
                    {
                        // Other types get their size from the manager's mat type, so no width or
                        // height is passed.
                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(type, direction);
                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType);
                    }
                    break;
            }
            // The mat and print mark commands can change their enabled state with the area type,
            // so their CanExecute is re-queried before the properties are raised.
            ChangeMatImageVisibleCommand.RaiseCanExecuteChanged();
            ChangePrintMarkVisibleCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => AreaSizeWidthMaxValue);
            RaisePropertyChanged(() => AreaSizeHeightMaxValue);
            RaisePropertyChanged(() => AreaSizeMinValue);

            RaiseAllPropertiesChanged();
        }

        public bool IsFreeSize
        {
            get { return CanvasSettingManager.Instance.IsFreeSize(Manager); }
        }

        public bool IsFixedSize
        {
            get { return CanvasSettingManager.Instance.IsFixedSize(Manager); }
        }

        /// <summary>
        /// Width is stored in the manager; the getter reads the current canvas area width from it.
        /// </summary>
        public double? AreaWidth
        {
            get
            {
                return CanvasSettingManager.Instance.GetCanvasAreaWidth(Manager);
            }
            set
            {
                // Null and unchanged values are ignored, so a binding writing back the same width
                // causes no work.
                if (value != null && AreaWidth != value)
                {
                    // The check is against the Free maximum whatever the current type; exceeding
                    // it while print marks are shown asks whether to hide them.
                    if (value > UnitManager.Instance.FreeAreaWidthMaxValue && PrintMarkVisible)
                    {
                        if (CDI.Resolve<IMessageDialogService>()
                            .ShowQuestion(Resources.Strings.Resources.MESSAGE_TITLE_HIDE_PRINT_MARK,
                                          Resources.Strings.Resources.MESSAGE_BODY_HIDE_PRINT_MARK_FREE))
                        {
                            PrintMarkVisible = false;
                            var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(SelectedCanvasAreaType.ModelValue,
                                                                                                SelectedDirection.ModelValue);

                            // The mat type is rebuilt from the current type and direction so only
                            // the width changes, with the current height passed unchanged.
                            CanvasSettingManager.Instance.SetCanvasType(Manager, matType, value, AreaHeight);
                        }
                    }
                    else
                    {
                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(SelectedCanvasAreaType.ModelValue,
                                                                                            SelectedDirection.ModelValue);

                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType, value, AreaHeight);
                    }

                    // These notifications are raised even when the user declined and nothing was
                    // stored, so the bound field rereads and shows the old width again.
                    RaisePropertyChanged(() => SelectedCanvasAreaType);
                    RaisePropertyChanged(() => AreaWidth);
                    RaisePropertyChanged(() => ShouldEnableForMatVisible);
                }
            }
        }

        /// <summary>
        /// Mirrors AreaWidth for the height, checking against FreeAreaHeightMaxValue and keeping
        /// the current width.
        /// </summary>
        public double? AreaHeight
        {
            get
            {
                return CanvasSettingManager.Instance.GetCanvasAreaHeight(Manager);
            }
            set
            {
                if (value != null && AreaHeight != value)
                {
                    if (value > UnitManager.Instance.FreeAreaHeightMaxValue && PrintMarkVisible)
                    {
                        if (CDI.Resolve<IMessageDialogService>()
                            .ShowQuestion(Resources.Strings.Resources.MESSAGE_TITLE_HIDE_PRINT_MARK,
                                          Resources.Strings.Resources.MESSAGE_BODY_HIDE_PRINT_MARK_FREE))
                        {
                            PrintMarkVisible = false;
                            var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(SelectedCanvasAreaType.ModelValue,
                                                                                                SelectedDirection.ModelValue);

                            CanvasSettingManager.Instance.SetCanvasType(Manager, matType, AreaWidth, value);
                        }
                    }
                    else
                    {
                        var matType = CanvasAreaSizeManager.Instance.ConvertToCanvasMatType(SelectedCanvasAreaType.ModelValue,
                                                                                            SelectedDirection.ModelValue);
                        CanvasSettingManager.Instance.SetCanvasType(Manager, matType, AreaWidth, value);
                    }

                    RaisePropertyChanged(() => SelectedCanvasAreaType);
                    RaisePropertyChanged(() => AreaHeight);
                    RaisePropertyChanged(() => ShouldEnableForMatVisible);
                }
            }
        }

        /// <summary>
        /// The width field is editable only in free size or when the manager reports IsRollFeederL;
        /// ShouldEnableForAreaHeight below uses IsRollFeederP in the same way.
        /// </summary>
        public bool ShouldEnableForAreaWidth
        {
            get
            {
                return CanvasSettingManager.Instance.IsRollFeederL(Manager) ||
                       IsFreeSize;
            }
        }

        public bool ShouldEnableForAreaHeight
        {
            get
            {
                return CanvasSettingManager.Instance.IsRollFeederP(Manager) ||
                       IsFreeSize;
            }
        }

        public bool ShouldEnableForDirection
        {
            get { return CanvasSettingManager.Instance.IsDirectionAvailable(Manager); }
        }

        /// <summary>
        /// The mat toggle is enabled only when the manager reports no canvas mat.
        /// </summary>
        public bool ShouldEnableForMatVisible
        {
            get { return !CanvasSettingManager.Instance.HasCanvasMat(Manager); }
        }

        /// <summary>
        /// True when roll feeder is activated, or when print-to-cut or vinyl blade is activated and
        /// the support service also reports that feature as supported.
        /// </summary>
        public bool ShouldShowAreaSizeOption
        {
            get
            {
                return CanvasAccessUtil.ActivatedRollFeeder ||
                       (CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported()) ||
                       (CanvasAccessUtil.ActivatedVinylBlade && CDI.Resolve<ISupportFunctionService>().IsVinylBladeSupported());
            }
        }

        public bool ShouldShowDirection
        {
            get
            {
                return CanvasAccessUtil.ActivatedRollFeeder ||
                       (CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsArtBoardLandscapeSupported());
            }
        }

        public bool ShouldShowPrintMark
        {
            get
            {
                return CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported();
            }
        }

        /// <summary>
        /// Print marks cannot be toggled in roll feeder mode, which matches the area type setter
        /// hiding them on entering it.
        /// </summary>
        public bool ShouldEnableForPrintMark
        {
            get { return !CanvasSettingManager.Instance.IsRollFeeder(Manager); }
        }

        public bool PrintMarkVisible
        {
            get 
            {
                return CanvasSettingManager.Instance.GetPrintMarkVisible(Manager);
            }
            set
            {
                // The size check runs whether the marks are being shown or hidden; either
                // dimension over its Free maximum triggers the question.
                if (PrintMarkVisible != value)
                {
                    // Lifted comparisons are false when a size is null, so a null width or height
                    // goes straight to the else branch.
                    if (AreaWidth > UnitManager.Instance.FreeAreaWidthMaxValue || AreaHeight > UnitManager.Instance.FreeAreaHeightMaxValue)
                    {
                        if (CDI.Resolve<IMessageDialogService>()
                            .ShowQuestion(Resources.Strings.Resources.MESSAGE_TITLE_ARTBOARD_TOO_BIG,
                                          Resources.Strings.Resources.MESSAGE_BODY_ARTBOARD_TOO_BIG))
                        {
                            // Shrinks each side to at most its Free maximum through the setters;
                            // for example, a width of 400 against a maximum of 300 becomes 300.
                            // Because the new size no longer exceeds the maximum, those setters
                            // take their non-prompting branch.
                            AreaWidth = Math.Min(UnitManager.Instance.FreeAreaWidthMaxValue, AreaWidth.Value);
                            AreaHeight = Math.Min(UnitManager.Instance.FreeAreaHeightMaxValue, AreaHeight.Value);

                            CanvasSettingManager.Instance.SetPrintMarkVisible(Manager, value);
                        }
                    }
                    else
                    {
                        CanvasSettingManager.Instance.SetPrintMarkVisible(Manager, value);
                    }
                    // Raised whether or not the user agreed, so a declined toggle shows its old
                    // state again.
                    RaisePropertyChanged(() => PrintMarkVisible);
                    RaisePropertyChanged(() => PrintMarkVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changePrintMarkVisibleCommand;
        public PropertyBindableCommand ChangePrintMarkVisibleCommand
        {
            get
            {
                // Created lazily on the first read and cached; its CanExecute follows
                // ShouldEnableForPrintMark and is re-queried by updateCanvasSize.
                return changePrintMarkVisibleCommand ??
                    (changePrintMarkVisibleCommand = new PropertyBindableCommand(() =>
                    {
                        PrintMarkVisible = !PrintMarkVisible;
                    }, () =>
                    {
                        return ShouldEnableForPrintMark;
                    }));
            }
        }

        public string PrintMarkVisibleToggleString
        {
            get
            {
                return PrintMarkVisible ? Resources.Strings.Resources.PREMIUM_MENU_HIDE_PRINT_MARK : Resources.Strings.Resources.PREMIUM_MENU_SHOW_PRINT_MARK;
            }
        }

        public bool MatImageVisible
        {
            get
            {
                return CanvasSettingManager.Instance.GetMatImageVisible(Manager);
            }
            set
            {
                // Writes and notifies only on an actual change, so repeated identical sets are
                // cheap.
                if (MatImageVisible != value)
                {
                    CanvasSettingManager.Instance.SetMatImageVisible(Manager, value);
                    RaisePropertyChanged(() => MatImageVisible);
                    RaisePropertyChanged(() => MatVisibleToggleString);
                }
            }
        }

        public string MatVisibleToggleString
        {
            get
            {
                return MatImageVisible ? Resources.Strings.Resources.DISPLAY_MENU_HIDE_MAT : Resources.Strings.Resources.DISPLAY_MENU_SHOW_MAT;
            }
        }

        private PropertyBindableCommand changeMatImageVisibleCommand;
        public PropertyBindableCommand ChangeMatImageVisibleCommand
        {
            get
            {
                return changeMatImageVisibleCommand ??
                    (changeMatImageVisibleCommand = new PropertyBindableCommand(() =>
                    {
                        MatImageVisible = !MatImageVisible;
                        // Reads MatImageVisible after toggling, so the label records the new
                        // state: Show when the mat is now visible.
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main,
                                             GoogleAnalyticsConsts.GAAction_HideShowMatImage,
                                             MatImageVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                                             1);
                    },
                    () => { return ShouldEnableForMatVisible; }));
            }
        }

        public bool GridVisible
        {
            get
            {
                return CanvasSettingManager.Instance.GetGridVisible(Manager);
            }
            set
            {
                if (GridVisible != value)
                {
                    CanvasSettingManager.Instance.SetGridVisible(Manager, value);

                    RaisePropertyChanged(() => GridVisible);
                    RaisePropertyChanged(() => GridVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changeGridVisibleCommand;
        public PropertyBindableCommand ChangeGridVisibleCommand
        {
            get
            {
                // Built without a can-execute delegate, unlike the print mark and mat commands.
                return changeGridVisibleCommand ??
                    (changeGridVisibleCommand = new PropertyBindableCommand(() =>
                    {
                        GridVisible = !GridVisible;
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main,
                                             GoogleAnalyticsConsts.GAAction_HideShowGrid,
                                             GridVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                                             1);
                    }));
            }
        }

        public string GridVisibleToggleString
        {
            get
            {
                return GridVisible ? Resources.Strings.Resources.DISPLAY_MENU_HIDE_GRID : Resources.Strings.Resources.DISPLAY_MENU_SHOW_GRID;
            }
        }

        public double? GridSize
        {
            get
            {
                return CanvasSettingManager.Instance.GetGridSize(Manager);
            }
            set
            {
                if (value != null)
                {
                    // An unchanged size returns before any notification; this dereferences the
                    // current grid size, so it expects the manager to hold one.
                    if (GridSize.Value.CompareTo(value.Value) == 0)
                    {
                        return;
                    }
                    // A changed value is passed through ValidationManager.ValidateRange with the
                    // grid maximum and minimum before being stored; null skips this and goes
                    // straight to SetGridSize.
                    value = ValidationManager.ValidateRange(value.Value, GridSizeMaxValue, GridSizeMinValue);
                }
                bool success = CanvasSettingManager.Instance.SetGridSize(Manager, value);
                // Notifies only when SetGridSize reports success, so a rejected value leaves the
                // binding as it is.
                if (success)
                {
                    RaisePropertyChanged(() => GridSize);
                }
            }
        }

        /// <summary>
        /// Fixed display bounds of 0 and 100000 that do not depend on the unit, unlike
        /// GridSizeMinValue and GridSizeMaxValue, which come from UnitManager.
        /// </summary>
        public double DispGridSizeMinValue
        {
            get { return 0; }
        }
        public double DispGridSizeMaxValue
        {
            get { return 100000; }
        }

        public bool GridSnapEnable
        {
            get
            {
                return CanvasSettingManager.Instance.GetGridSnapEnable(Manager);
            }
            set
            {
                if (GridSnapEnable != value)
                {
                    CanvasSettingManager.Instance.SetGridSnapEnable(Manager, value);
                    RaisePropertyChanged(() => GridSnapEnable);
                }
            }
        }

        private PropertyBindableCommand changeGridSnapCommand;
        public PropertyBindableCommand ChangeGridSnapCommand
        {
            get
            {
                return changeGridSnapCommand ??
                    (changeGridSnapCommand = new PropertyBindableCommand(() =>
                    {
                        // Built without a can-execute delegate and, unlike the mat, grid and ruler
                        // toggles, records no analytics event.
                        GridSnapEnable = !GridSnapEnable;
                    }));
            }
        }

        public bool RulerVisible
        {
            get { return CanvasSettingManager.Instance.GetRulerVisible(Manager); }
            set
            {
                if (RulerVisible != value)
                {
                    CanvasSettingManager.Instance.SetRulerVisible(Manager, value);

                    RaisePropertyChanged(() => RulerVisible);
                    RaisePropertyChanged(() => RulerVisibleToggleString);
                }
            }
        }

        private PropertyBindableCommand changeRulerVisibleCommand;
        public PropertyBindableCommand ChangeRulerVisibleCommand
        {
            get
            {
                return changeRulerVisibleCommand ??
                    (changeRulerVisibleCommand = new PropertyBindableCommand(() =>
                    {
                        RulerVisible = !RulerVisible;

                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main,
                                             GoogleAnalyticsConsts.GAAction_ShowHideRuler,
                                             RulerVisible ? GoogleAnalyticsConsts.GALabel_Show : GoogleAnalyticsConsts.GALabel_Hide,
                                             1);
                    }));
            }
        }

        public string RulerVisibleToggleString
        {
            get
            {
                return RulerVisible ? Resources.Strings.Resources.DISPLAY_MENU_HIDE_RULER : Resources.Strings.Resources.DISPLAY_MENU_SHOW_RULER;
            }
        }

        #endregion

        public PropertyDisplayObject<Unit> SelectedUnit
        {
            get
            {
                // Derived from UnitManager's base unit, so it reflects unit changes made anywhere
                // else.
                return UnitDisplayCollection.GetDisplayObject(UnitManager.Instance.BaseUnit);
            }
            set
            {
                if (SelectedUnit != value)
                {
                    // The base unit is changed first, so every getter raised below already reads
                    // values for the new unit.
                    UnitManager.Instance.BaseUnit = value.ModelValue;
                    ApplicationSettingManager.Instance.Setting.Unit = value.ModelValue;
                    // The save runs on the thread pool and is not awaited, so this setter returns
                    // before the setting is written.
                    Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());
                    CanvasSettingManager.Instance.SetRulerUnit(Manager);

                    RaisePropertyChanged(() => SelectedUnit);
                    RaisePropertyChangedByUnit(value.ModelValue);
                    RaisePropertyChanged(() => CanvasTypeDisplayCollection);
                    // Follows the collection notification so the selector re-selects the area type
                    // within the new list.
                    ForceUpdateSelectedCanvasAreaType();
                    // Other view models are told about the new unit after this one has refreshed
                    // its own bindings.
                    Mvx.Resolve<IMvxMessenger>().Publish(new UnitSettingUpdatedMessage(this));
                }
            }
        }

        private PropertyBindableCommand<Unit> changeUnitCommand;
        public PropertyBindableCommand<Unit> ChangeUnitCommand
        {
            get
            {
                return changeUnitCommand ??
                    (changeUnitCommand = new PropertyBindableCommand<Unit>((unit) =>
                    {
                        SelectedUnit = UnitDisplayCollection.GetDisplayObject(unit);
                    }));
            }
        }

        /// <summary>
        /// Both branches raise the same eleven properties and differ only in order: for Point the
        /// minima come before the values and the maxima after, otherwise the maxima come first and
        /// the minima last. Keep the two sets identical when adding a unit-dependent property.
        /// </summary>
        private void RaisePropertyChangedByUnit(Unit toUnit)
        {
            if (toUnit == Unit.Point)
            {
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => DisplayUnit);
                RaisePropertyChanged(() => AreaSizeMinValue);
                RaisePropertyChanged(() => GridSizeMinValue);
                RaisePropertyChanged(() => AreaWidth);
                RaisePropertyChanged(() => AreaHeight);
                RaisePropertyChanged(() => GridSize);
                RaisePropertyChanged(() => AreaSizeWidthMaxValue);
                RaisePropertyChanged(() => AreaSizeHeightMaxValue);
                RaisePropertyChanged(() => GridSizeMaxValue);
            }
            else
            {
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => DisplayUnit);
                RaisePropertyChanged(() => AreaSizeWidthMaxValue);
                RaisePropertyChanged(() => AreaSizeHeightMaxValue);
                RaisePropertyChanged(() => GridSizeMaxValue);
                RaisePropertyChanged(() => AreaWidth);
                RaisePropertyChanged(() => AreaHeight);
                RaisePropertyChanged(() => GridSize);
                RaisePropertyChanged(() => AreaSizeMinValue);
                RaisePropertyChanged(() => GridSizeMinValue);
            }
        }

        /// <summary>
        /// Depends on the current area type: roll feeder mode uses RollFeederSizeMinValue, any
        /// other type uses FreeAreaSizeMinValue.
        /// </summary>
        public double AreaSizeMinValue
        {
            get
            {
                return SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder ?
                       UnitManager.Instance.RollFeederSizeMinValue :
                       UnitManager.Instance.FreeAreaSizeMinValue;
            }
        }

        /// <summary>
        /// Roll feeder mode uses RollFeederSizeMaxValue; otherwise an activated vinyl blade selects
        /// the tiling maximum and anything else the Free maximum. AreaSizeHeightMaxValue below
        /// follows the same rule for heights.
        /// </summary>
        public double AreaSizeWidthMaxValue
        {
            get
            {
                if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder)
                {
                    return UnitManager.Instance.RollFeederSizeMaxValue;
                }
                return CanvasAccessUtil.ActivatedVinylBlade ? UnitManager.Instance.TilingAreaWidthMaxValue : UnitManager.Instance.FreeAreaWidthMaxValue;
            }
        }

        public double AreaSizeHeightMaxValue
        {
            get
            {
                if (SelectedCanvasAreaType.ModelValue == CanvasAreaType.RollFeeder)
                {
                    return UnitManager.Instance.RollFeederSizeMaxValue;
                }
                return CanvasAccessUtil.ActivatedVinylBlade ? UnitManager.Instance.TilingAreaHeightMaxValue : UnitManager.Instance.FreeAreaHeightMaxValue;
            }
        }
        public double GridSizeMinValue
        {
            get { return UnitManager.Instance.GridSizeMinValue; }
        }
        public double GridSizeMaxValue
        {
            get { return UnitManager.Instance.GridSizeMaxValue; }
        }

        /// <summary>
        /// Returns a predicate that is true only inside the inclusive range from GridSizeMinValue
        /// to GridSizeMaxValue; the bounds are reread on each call, so after a unit change the same
        /// delegate checks against the new unit's limits.
        /// </summary>
        public Func<double, bool> ShouldUpdateValueOnLostFocusGridSize
        {
            get
            {
                return (double val) => { return ((GridSizeMinValue <= val) && (val <= GridSizeMaxValue)); };
            }
        }


        /// <summary>
        /// Step, Decimal and DisplayUnit come from UnitManager's current unit and are re-raised by
        /// RaisePropertyChangedByUnit whenever the unit changes.
        /// </summary>
        public double Step
        {
            get { return UnitManager.Instance.Step; }
        }
        public double Decimal
        {
            get { return UnitManager.Instance.Decimal; }
        }
        public string DisplayUnit
        {
            get { return UnitManager.Instance.DisplayString; }
        }
    }
}
