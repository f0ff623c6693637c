/*
 * Backs a rhinestone control panel: it exposes stone size, arrangement pattern and per-pattern
 * spacing and angle settings, either for a single selected order-made rhinestone group or for
 * free-form rhinestones and the rhinestone input tool. Each arrangement setter copies the current
 * arrangement parameters, changes one field and hands the copy to ArrangeRhineStone.
 * ArrangeRhineStone ungroups the selected group if there is one, reruns the arrangement under a
 * loading indicator and a history scope, reports failures, then raises every property. Canvas
 * messages are registered only once the canvas manager exists, and they refresh properties and
 * commands or rerun the arrangement. With no rearrangeable group, getters read from a fresh
 * default parameter set that carries the remembered stone size.
 */
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ScanCanvas;
using ScanCanvas.Figure;
using TORMENEX.Core.DisplayObject;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using static ScanCanvas.Geometry.UnitConverter;
using TORMENEX.Core.Command;
using static TORMENEX.Core.DisplayObject.PropertyDisplayObjectExtension;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// Built with the owning CanvasViewModel; all canvas access goes through it, so the
    /// manager-dependent members only work once that view model has created its manager.
    /// </summary>
    public class RhinestoneViewModel : MvxViewModel
    {
        public CanvasViewModel CanvasViewModel { get; private set; }
        /// <summary>
        /// Read on every access rather than cached, so it is null until CanvasViewModel exists and
        /// has a CanvasManager.
        /// </summary>
        public Manager Manager { get { return CanvasViewModel?.CanvasManager; } }

        /// <summary>
        /// Their callbacks are set in the constructor: a unit change re-raises the unit-dependent
        /// properties, and a stretch reruns the arrangement without pushing history.
        /// </summary>
        MvxMessageReceiver<UnitSettingUpdatedMessage> messageReceiver;
        MvxMessageReceiver<StretchExecutedMessage> stretchMessageReceiver;

        /// <summary>
        /// Both commands are created lazily, on first read of their public properties.
        /// </summary>
        private PropertyBindableCommand showRhinestoneCountDialogCommand;
        private PropertyBindableCommand showStoneSizeTableCommand;

        private IBaseDialogService baseDialogService;
        private IMessageDialogService messageDialogService;
        private IGoogleAnalyticsService gaService;

        /// <summary>
        /// Set to a fresh parameter set in the constructor.
        /// </summary>
        RhinestoneArrrangementParam defaultArrangementParam;

        /// <summary>
        /// Created in CanvasViewModel_OnManagerInitialized and disposed in the finalizer; it stays
        /// null if the manager is never initialized.
        /// </summary>
        CanvasDrawMessageReceiver canvasDrawMessageReceiver;

        /// <summary>
        /// Each read builds a new collection from RhinestoneManager's stone size list, so changes
        /// made to the returned collection never reach that list.
        /// </summary>
        public ObservableCollection<int> StoneSizeSSCollection
        {
            get
            {
                return new ObservableCollection<int>(RhinestoneManager.Instance.StoneSizeSSList);
            }
        }

        /// <summary>
        /// Switching to or from the rhinestone input tool changes
        /// StoneSizeForRhinestoneFreeFormVisible, which flips StoneSize and StoneSizeEnable between
        /// the group value and the free-form value, so both are re-raised.
        /// </summary>
        void CanvasViewModel_ToolModeChanged()
        {
            RaisePropertyChanged(() => StoneSize);
            RaisePropertyChanged(() => StoneSizeEnable);
        }

        /// <summary>
        /// Stone size used for groups arranged later; it is shown and used whenever no group can be
        /// rearranged. It starts at 10 and is only ever assigned non-null values.
        /// </summary>
        int? stoneSizeForRhinestoneGroupFromNowOn = 10;

        public RhinestoneViewModel(CanvasViewModel viewModel)
        {
            CanvasViewModel = viewModel;

            CanvasViewModel.ToolModeChanged += CanvasViewModel_ToolModeChanged;
            CanvasViewModel.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;

            // The sender is cast to EditAreaViewModel, so this message is expected to come from
            // that view model, and its selected unit decides the order of the notifications.
            messageReceiver = new MvxMessageReceiver<UnitSettingUpdatedMessage>((UnitSettingUpdatedMessage message) =>
            {
                RaisePropertyChangedByUnit((message.Sender as EditAreaViewModel).SelectedUnit.ModelValue);
            });
            // A completed stretch reruns the arrangement with the group's current parameters,
            // without pushing history.
            stretchMessageReceiver = new MvxMessageReceiver<StretchExecutedMessage>((StretchExecutedMessage message) =>
            {
                RearrangeRhinestone(shouldPushHistory: false);
            });

            // Services
            baseDialogService = Mvx.Resolve<IBaseDialogService>();
            // The other two services are resolved through CDI, while the base dialog service comes
            // from Mvx.
            messageDialogService = CDI.Resolve<IMessageDialogService>();
            gaService = CDI.Resolve<IGoogleAnalyticsService>();

            // Rhinestone Grouping Default Params
            defaultArrangementParam = new RhinestoneArrrangementParam();
            
            ArrangePatternCollection = new ObservableCollection<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>>();
            var displayCreator = new RhinestonePatternDisplayObjectCreator<RhinestoneManager.ArrangementPatterns>();
            // The six patterns the panel offers; the display collection below is built from this
            // list.
            var arrangeTypes = new List<RhinestoneManager.ArrangementPatterns>() {
                RhinestoneManager.ArrangementPatterns.FREE_FILL,
                RhinestoneManager.ArrangementPatterns.ALONG_LINE,
                RhinestoneManager.ArrangementPatterns.LATTICE_FILL,
                RhinestoneManager.ArrangementPatterns.CONT_FILL,
                RhinestoneManager.ArrangementPatterns.CIRCLE_FILL,
                RhinestoneManager.ArrangementPatterns.FIT_FILL
            };
            ArrangePatternCollection = displayCreator.CreatePropertyObservableCollection(arrangeTypes);
        }

        /// <summary>
        /// Runs on the finalizer thread. It detaches from ToolModeChanged and disposes the
        /// draw-message receiver if the manager was ever initialized.
        /// </summary>
        ~RhinestoneViewModel()
        {
            CanvasViewModel.ToolModeChanged -= CanvasViewModel_ToolModeChanged;
            canvasDrawMessageReceiver?.Dispose();
        }

        /// <summary>
        /// Reruns the arrangement of the selected order-made group with the group's own stored
        /// parameters. It does nothing unless exactly one rearrangeable group is selected, so it is
        /// harmless to call from resize notifications.
        /// </summary>
        private void RearrangeRhinestone(bool shouldPushHistory = true)
        {
            if (!rearrangementEnable) return;

            ArrangeRhineStone(targetRhinestoneGroup.ArrrangementParam, shouldPushHistory);
        }

        /// <summary>
        /// Applies arrangeParams either to the selected order-made group or, if none can be
        /// rearranged, to the current selection with an empty name. Both the stretch handlers and
        /// every panel setter go through here. All work runs inside one history scope, so what it
        /// records is closed when the using block ends.
        /// </summary>
        private void ArrangeRhineStone(RhinestoneArrrangementParam arrangeParams, bool shouldPushHistory = true)
        {
            using (var history = new HistoryProhibitManager(Manager.HistoryManager))
            {
                // Stretch-triggered rearrangement passes false, and the scope's Cancel is then
                // called before any change is made.
                if (!shouldPushHistory) history.Cancel();

                FreeFormRhinestoneResult result = null;

                // チェーンアクションで,change_propertyメッセージが発信される際に、エラーメッセージを表示するため、
                // ローディング画面を実装する.
                CDI.Resolve<IIndicatorDialogService>().ShowSynchronously(RenveLor.Resources.Strings.Resources.LABEL_WAIT, () =>
                {
                    // Colors are taken from neither fill nor stroke. Only stroke thickness is
                    // used, set to 35.
                    var setting = new FreeFormRhinestoneParams()
                    {
                        UseFillColor = false,
                        UseStrokeColor = false,
                        UseStrokeThickness = true,
                        StrokeThickness = 35
                    };

                    var name = "";
                    if (rearrangementEnable)
                    {
                        name = targetRhinestoneGroup.Name;
                        var firstRhinestone = targetRhinestoneGroup.GetFirstRhinestone();
                        // The angle is read before ungrouping because the group object is replaced
                        // by the ungrouped shape.
                        var before = targetRhinestoneGroup.Angle;

                        // The group is dissolved first. Selecting its result makes that result the
                        // selection rotated in the finally block, and the selection
                        // ArrangeRhinestoneData runs on.
                        var ungroupRS = RhinestoneManager.Instance.UngroupOrdermadeRhinestoneGroup(Manager, targetRhinestoneGroup);
                        try
                        {
                            Manager.SelectionImpl.SelectAndEdit(ungroupRS);

                            if (arrangeParams.ArrangeType == RhinestoneManager.ArrangementPatterns.FREE_FILL)
                            {
                                // Free fill creates no new arrangement and leaves result null. The
                                // ungrouped shape's angle is added instead, for example group
                                // angle 30 plus shape angle 15 rotates the selection by 45.
                                before += ungroupRS.Angle;
                            }
                            else
                            {
                                // The group's name is passed on, so the rearranged result can
                                // carry the old name.
                                result = RhinestoneManager.Instance.ArrangeRhinestoneData(Manager, arrangeParams, setting, name);
                            }
                        }
                        finally
                        {
                            // In a finally block so that the captured angle is applied and the
                            // selection refreshed even if arranging throws.
                            Manager.SelectionManager.SelectionGroup.Rotate(before);
                            Manager.SelectionManager.Update();
                        }
                    }
                    else
                    {
                        // With no rearrangeable group, a new arrangement is built from the current
                        // selection, with an empty name.
                        result = RhinestoneManager.Instance.ArrangeRhinestoneData(Manager, arrangeParams, setting, name);
                    }
                });
                
                // A null result comes from the free-fill path or from an arrangement call that
                // returned nothing. Either way the error report is skipped, and so is the property
                // refresh below.
                if (result == null) return;

                if (!result.Success)
                {
                    // The error code is derived from the result. Tracking and the error dialog are
                    // queued onto the canvas UI context, while history is cancelled right away.
                    ErrorCode error = CanvasWorkspaceError.GetError(result.Error);
                    Manager.UIContext.BeginInvoke(() => {
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone, GoogleAnalyticsConsts.GAAction_Error,
                          error.ToString(), 1);
                        messageDialogService.ShowError(error);
                    });
                    Manager.HistoryManager.Cancel();
                }

                // Every panel value depends on the group's parameters, which the arrangement just
                // replaced, so all properties are refreshed.
                this.RaiseAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Receivers are registered only here because Manager is null before this event. Each
        /// handler is registered with its own number.
        /// </summary>
        void CanvasViewModel_OnManagerInitialized()
        {
            canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_Changed>(SelectionChangePropertyMessageReceiver, 600);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ChangedByLibray>(SelectionChangeByLibraryMessageReceiver, 605);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_StretchEnd>(ShapeResizeEndedMessageReceiver, 215);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_PreviewChangeProperty>(SCObjectPreviewChangePropertyMessageReceiver, 205);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_ChangeProperty>(SCObjectChangePropertyMessageReceiver, 203);
        }

        /// <summary>
        /// A finished resize refits the group's stones to its new bounds, without adding history.
        /// </summary>
        void ShapeResizeEndedMessageReceiver(SCObjectMessage_StretchEnd msg) {
          RearrangeRhinestone(shouldPushHistory: false);
        }

        /// <summary>
        /// Property changes, previewed property changes and both kinds of selection change all lead
        /// to the same full refresh through SelectionChangeProc.
        /// </summary>
        void SCObjectChangePropertyMessageReceiver(SCObjectMessage_ChangeProperty msg)
        {
            SelectionChangeProc();
        }

        void SCObjectPreviewChangePropertyMessageReceiver(SCObjectMessage_PreviewChangeProperty msg)
        {
            SelectionChangeProc();
        }

        void SelectionChangePropertyMessageReceiver(SelectionMessage_Changed msg)
        {
            SelectionChangeProc();
        }

        void SelectionChangeByLibraryMessageReceiver(SelectionMessage_ChangedByLibray msg)
        {
            SelectionChangeProc();
        }

        /// <summary>
        /// A selection or property change can alter which target and which parameters the panel
        /// reads, so every property and the command state are re-evaluated.
        /// </summary>
        void SelectionChangeProc()
        {
            RaiseAllPropertiesChanged();
            RaiseAllCommandCanExecuteChanged();
        }

        /// <summary>
        /// Only the count dialog command has an enable condition to re-check.
        /// </summary>
        void RaiseAllCommandCanExecuteChanged()
        {
            ShowRhinestoneCountDialogCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Spacing values are stored in canvas units and converted for display, so every converted
        /// value, the step, the decimals and the unit label are re-raised. Angles and
        /// CircleFillStep are not converted, so they are left out.
        /// </summary>
        void RaisePropertyChangedByUnit(Unit toUnit)
        {
            RaisePropertyChanged(() => SpaceStep);
            RaisePropertyChanged(() => Decimal);
            RaisePropertyChanged(() => DisplayUnit);
            // For Millimeter, SpaceMinValue is raised before the spacing values and SpaceMaxValue
            // after them; for any other unit it is the other way round. New spacing properties
            // belong between the two bound notifications.
            if (toUnit == Unit.Millimeter)
            {
                RaisePropertyChanged(() => SpaceMinValue);
            }
            else
            {
                RaisePropertyChanged(() => SpaceMaxValue);
            }
            RaisePropertyChanged(() => AlongLineSpacing);
            RaisePropertyChanged(() => LatticeFillXSpacing);
            RaisePropertyChanged(() => LatticeFillYSpacing);
            RaisePropertyChanged(() => ContFillXSpacing);
            RaisePropertyChanged(() => ContFillYSpacing);
            RaisePropertyChanged(() => CircleFillSpacing);
            RaisePropertyChanged(() => FitFillXSpacing);
            RaisePropertyChanged(() => FitFillYSpacing);
            if (toUnit == Unit.Millimeter)
            {
                RaisePropertyChanged(() => SpaceMaxValue);
            }
            else
            {
                RaisePropertyChanged(() => SpaceMinValue);
            }
        }

        #region Commands
        /// <summary>
        /// Records an analytics event, then opens the count dialog with the canvas view model and
        /// this panel.
        /// </summary>
        public PropertyBindableCommand ShowRhinestoneCountDialogCommand
        {
            get
            {
                return showRhinestoneCountDialogCommand ??
                     (showRhinestoneCountDialogCommand = new PropertyBindableCommand(
                         () => {
                             gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone, GoogleAnalyticsConsts.GAAction_RhinestoneCount, "", 1);
                             baseDialogService.ShowRhinestoneCountDialog(CanvasViewModel, this);
                         },
                         () => {
                             // With no layer tree the command counts as having a selection, so it
                             // is disabled only by an empty layer selection or by path edit mode.
                             bool layerTreeNoSelected = (CanvasViewModel.LayerTreeCollection != null) ? CanvasViewModel.LayerTreeCollection.SelectedItems.Count == 0 : false;
                             bool isInPath = (CanvasViewModel != null) ? CanvasViewModel.IsPathEditMode() : false;

                             return !layerTreeNoSelected && !isInPath;
                         }
                         ));
            }
        }

        /// <summary>
        /// Opens the bundled stone size PDF through the file service.
        /// </summary>
        public PropertyBindableCommand ShowStoneSizeTableCommand
        {
            get
            {
                return showStoneSizeTableCommand ??
                     (showStoneSizeTableCommand = new PropertyBindableCommand(
                         () =>
                         {
                             Mvx.Resolve<IFileService>().ShowPDF("rhinestone.pdf");
                         }
                         ));
            }
        }
        #endregion

        #region Property
        /// <summary>
        /// Both come from UnitManager, so they follow the display unit picked in the edit area.
        /// </summary>
        public string DisplayUnit { get { return UnitManager.Instance.DisplayString; } }
        public double Decimal { get { return UnitManager.Instance.Decimal; } }

        public ObservableCollection<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>> ArrangePatternCollection { get; private set; }
        /// <summary>
        /// Maps the target's ArrangeType back to its display object. With no rearrangeable group
        /// this is the default type of a fresh parameter set.
        /// </summary>
        public PropertyDisplayObject<RhinestoneManager.ArrangementPatterns> SelectedArrangementPattern { get { return ArrangePatternCollection.GetDisplayObject(targetRhinestoneArrangeParam().ArrangeType); } }
        PropertyBindableCommand<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>> arrangePatternSelectedCommand;
        /// <summary>
        /// Runs OnArrangePatternSelected with the item the user picked.
        /// </summary>
        public PropertyBindableCommand<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>> ArrangePatternSelectedCommand
        {
            get
            {
                return arrangePatternSelectedCommand ??
                    (arrangePatternSelectedCommand = new PropertyBindableCommand<PropertyDisplayObject<RhinestoneManager.ArrangementPatterns>>(OnArrangePatternSelected));
            }
        }

        //レイヤーヒエラルキーでラインストーン個数を配置したい場合
        public bool CanArrangeRhinestoneByHierarchy()
        {
            // Only the first selected layer's level is checked. For example, a first item at
            // Hierarchy 3 passes and one at 4 fails.
            return CanvasViewModel.LayerTreeCollection.SelectedItems.Count > 0 &&
                   CanvasViewModel.LayerTreeCollection.SelectedItems[0].Hierarchy < 4;   // not support to Hierarchy '4' and '5'.
        }

        /// <summary>
        /// Spacing step, bounds and decimals come from UnitManager and change with the display
        /// unit. The other steps are fixed at 1.
        /// </summary>
        public double SpaceStep { get { return UnitManager.Instance.RhinestoneSpacingStep; } }
        public int SizeStep { get { return 1; } }
        public int AngleStep { get { return 1; } }
        public int StepStep { get { return 1; } }
        
        public double SpaceMinValue { get { return UnitManager.Instance.RhinestoneSpacingMinValue; } }
        public double SpaceMaxValue { get { return UnitManager.Instance.RhinestoneSpacingMaxValue; } }
        /// <summary>
        /// Size bounds follow RhinestoneManager's stone size list. Angle bounds are 0–359, slant
        /// 45–135 and step count 2–50.
        /// </summary>
        public int SizeMinValue { get { return RhinestoneManager.Instance.MinStoneSizeSS(); } }
        public int SizeMaxValue { get { return RhinestoneManager.Instance.MaxStoneSizeSS(); } }
        public int AngleMinValue { get { return 0; } }
        public int AngleMaxValue { get { return 359; } }
        public int SlantAngleMinValue { get { return 45; } }
        public int SlantAngleMaxValue { get { return 135; } }
        public int StepMinValue { get { return 2; } }
        public int StepMaxValue { get { return 50; } }

        /// <summary>
        /// Reads and writes the size in the target's parameters. Setting copies the parameters,
        /// records the size and rearranges. value.Value requires a non-null value;
        /// StoneSizeForRhinestoneGroup drops null before calling.
        /// </summary>
        int? inputedStoneSizeForRhinestoneGroup
        {
            get
            {
                return targetRhinestoneArrangeParam().RhinestoneSizeSS;
            }
            set
            {
                RhinestoneArrrangementParam newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                newParam.RhinestoneSizeSS = value.Value;
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone,
                    GoogleAnalyticsConsts.GAAction_StoneSize, newParam.RhinestoneSizeSS.ToString(), 1);
                ArrangeRhineStone(newParam);
            }
        }
        /// <summary>
        /// Shows the group's size when a group can be rearranged, otherwise the remembered size.
        /// Setting always updates the remembered size, and it rearranges only when a group is
        /// selected.
        /// </summary>
        public int? StoneSizeForRhinestoneGroup
        {
            get
            {
                if (RhinestoneManager.CanRearrangeRhinestone(Manager)) return inputedStoneSizeForRhinestoneGroup;
                else return stoneSizeForRhinestoneGroupFromNowOn;
            }
            set
            {
                // Without a group the comparison still works, because the parameters read then
                // carry the remembered size. Example: remembered 10, set 12, no group, so only the
                // remembered value becomes 12.
                if (!value.HasValue || inputedStoneSizeForRhinestoneGroup == value) return;

                if (RhinestoneManager.CanRearrangeRhinestone(Manager))
                    inputedStoneSizeForRhinestoneGroup = value;

                stoneSizeForRhinestoneGroupFromNowOn = value;
                RaisePropertyChanged(() => StoneSizeForRhinestoneGroup);
                RaisePropertyChanged(() => StoneSize);
            }
        }

        /// <summary>
        /// True only when a tool is current, the selection is not empty, and every selected item is
        /// a non-pierce RhinestoneFreeForm.
        /// </summary>
        bool isOnlyRhinestoneFreeFormSelected
        {
            get
            {
                if (Manager?.ToolManager?.Current == null || Manager.SelectionManager.Items.Count == 0) return false;
                return Manager.SelectionManager.Items.All(e => (e as RhinestoneFreeForm != null) && !e.AsFreeForm().IsPierce);
            }
        }
        bool toolIsInputRhinestone
        {
            get
            {
                return (Manager?.ToolManager?.Current != null && Manager.ToolManager.Current as ToolInputRhinestone != null);
            }
        }

        /// <summary>
        /// Selected free-forms are read through the layer tree, unless the input tool is current,
        /// in which case the tool's own size wins. Any other selection yields null.
        /// </summary>
        internal int? StoneSizeForRhinestoneFreeForm
        {
            get
            {
                if (isOnlyRhinestoneFreeFormSelected && !toolIsInputRhinestone) return CanvasViewModel.LayerTreeCollection.GetProperty(SCObject => (SCObject as RhinestoneFreeForm)?.StoneSize);
                else if (toolIsInputRhinestone) return (Manager.ToolManager.Current as ToolInputRhinestone).StoneSize;
                else return null;
            }
            set
            {
                // Returns without change on a missing tool manager, a null value or an unchanged
                // value.
                if (Manager?.ToolManager == null || !value.HasValue || StoneSizeForRhinestoneFreeForm == value) return;

                int v = value.Value;

                // The input tool's size is set first, so the next stones placed use it even when
                // no free-form is selected.
                Manager.ToolManager.GetTool<ToolInputRhinestone>().StoneSize = v;

                if (Manager.SelectionManager.Items.OfType<RhinestoneFreeForm>().Count() > 0)
                {
                    // Every selected free-form gets the new size inside its own history scope. A
                    // RhinestoneSizeChangedMessage is then published for other listeners.
                    using (new HistoryProhibitManager(Manager.HistoryManager))
                    {
                        foreach (var i in Manager.SelectionManager.Items.OfType<RhinestoneFreeForm>())
                        {
                            i.StoneSize = v;
                        }
                    }
                }

                RaisePropertyChanged(() => StoneSizeForRhinestoneFreeForm);
                RaisePropertyChanged(() => StoneSize);
                Mvx.Resolve<IMvxMessenger>().Publish(new RhinestoneSizeChangedMessage(this));
            }
        }


        /// <summary>
        /// Routes to the group value or the free-form value. When rhinestones are not activated,
        /// the group path is never visible, so the free-form value is used.
        /// </summary>
        public int? StoneSize
        {
            get
            {
                if (StoneSizeForRhinestoneGroupVisible) return StoneSizeForRhinestoneGroup;
                else return StoneSizeForRhinestoneFreeForm;
            }
            set
            {
                if (StoneSizeForRhinestoneGroupVisible) StoneSizeForRhinestoneGroup = value;
                else StoneSizeForRhinestoneFreeForm = value;
            }
        }
        /// <summary>
        /// Enabled state follows the same routing as StoneSize.
        /// </summary>
        public bool StoneSizeEnable
        {
            get
            {
                if (StoneSizeForRhinestoneGroupVisible) return StoneSizeForRhinestoneGroupEnable;
                else return StoneSizeForRhinestoneFreeFormEnable;
            }
        }

        /// <summary>
        /// The stored value is in canvas units and converted to the display unit. The setter
        /// compares in display units, converts back and rearranges. The other spacing properties
        /// below follow the same pattern.
        /// </summary>
        public double? AlongLineSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().AlongLineSpacing);
            }
            set
            {
                // With no group selected, the copy is a fresh default set plus this field, and
                // ArrangeRhineStone builds a new arrangement from the selection.
                if (value.HasValue && AlongLineSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.AlongLineSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Lattice fill X spacing: converted, compared and rearranged like AlongLineSpacing.
        /// </summary>
        public double? LatticeFillXSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().LatticeFillXSpacing);
            }
            set
            {
                if (value.HasValue && LatticeFillXSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.LatticeFillXSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Lattice fill Y spacing, handled the same way.
        /// </summary>
        public double? LatticeFillYSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().LatticeFillYSpacing);
            }
            set
            {
                if (value.HasValue && LatticeFillYSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.LatticeFillYSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Angles are stored and shown in degrees with no unit conversion.
        /// </summary>
        public double? LatticeFillDirAngle
        {
            get
            {
                return targetRhinestoneArrangeParam().LatticeFillDirAngle;
            }
            set
            {
                if (value.HasValue && LatticeFillDirAngle != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());

                    newParam.LatticeFillDirAngle = (double)value;
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Slant angle, unconverted. The panel exposes a 45–135 range for it.
        /// </summary>
        public double? LatticeFillSlantAngle
        {
            get
            {
                return targetRhinestoneArrangeParam().LatticeFillSlantAngle;
            }
            set
            {
                if (value.HasValue && LatticeFillSlantAngle != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());

                    newParam.LatticeFillSlantAngle = (double)value;
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Continuous fill X spacing, unit-converted like the others.
        /// </summary>
        public double? ContFillXSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().ContFillXSpacing);
            }
            set
            {
                if (value.HasValue && ContFillXSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.ContFillXSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Continuous fill Y spacing, unit-converted like the others.
        /// </summary>
        public double? ContFillYSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().ContFillYSpacing);
            }
            set
            {
                if (value.HasValue && ContFillYSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.ContFillYSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Circle fill spacing, unit-converted like the others.
        /// </summary>
        public double? CircleFillSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().CircleFillSpacing);
            }
            set
            {
                if (value.HasValue && CircleFillSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.CircleFillSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Step count is an integer and needs no conversion.
        /// </summary>
        public int? CircleFillStep
        {
            get
            {
                return targetRhinestoneArrangeParam().CircleFillStep;
            }
            set
            {
                if (value.HasValue && CircleFillStep != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.CircleFillStep = value.Value;
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// The stored start angle is an integer, so the setter truncates: 12.7 is stored as 12.
        /// </summary>
        public double? CircleFillStartAngle
        {
            get
            {
                return targetRhinestoneArrangeParam().CircleFillStartAngle;
            }
            set
            {
                if (value.HasValue && CircleFillStartAngle != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    // The change check is done on the double, so 12.7 against a stored 12 still
                    // rearranges, with 12 again.
                    newParam.CircleFillStartAngle = (int)value.Value;
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Fit fill X spacing, unit-converted like the others.
        /// </summary>
        public double? FitFillXSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().FitFillXSpacing);
            }
            set
            {
                if (value.HasValue && FitFillXSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.FitFillXSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Fit fill Y spacing, unit-converted like the others.
        /// </summary>
        public double? FitFillYSpacing
        {
            get
            {
                return UnitManager.Instance.ConvertUnitFromSC(targetRhinestoneArrangeParam().FitFillYSpacing);
            }
            set
            {
                if (value.HasValue && FitFillYSpacing != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.FitFillYSpacing = (double)UnitManager.Instance.ConvertUnitToSC(value);
                    ArrangeRhineStone(newParam);
                }
            }
        }
        /// <summary>
        /// Fit fill direction, in degrees with no conversion.
        /// </summary>
        public double? FitFillDirAngle
        {
            get
            {
                return targetRhinestoneArrangeParam().FitFillDirAngle;
            }
            set
            {
                if (value.HasValue && FitFillDirAngle != value)
                {
                    var newParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
                    newParam.FitFillDirAngle = (double)value;
                    ArrangeRhineStone(newParam);
                }
            }
        }
        #endregion

        #region Plugin Internals
        /// <summary>
        /// The comparisons use != false, so a missing layer tree, whose result is null, also
        /// disables arrangement, just as a selected image, pierce or path-fitting element does.
        /// </summary>
        public bool ArrangementEnable
        {
            get
            {
                if (CanvasViewModel.LayerTreeCollection?.IsImageElementSelected() != false) return false;
                if (CanvasViewModel.LayerTreeCollection?.IsPierceSelected() != false) return false;
                if (CanvasViewModel.LayerTreeCollection?.IsPathFittingSelected() != false) return false;

                return RhinestoneManager.CanArrangeRhinestone(Manager);
            }
        }

        /// <summary>
        /// Every read of targetRhinestoneGroup in this class is guarded by this property, which
        /// requires a layer tree and the manager's rearrange check.
        /// </summary>
        bool rearrangementEnable
        {
            get
            {
                return CanvasViewModel.LayerTreeCollection != null && RhinestoneManager.CanRearrangeRhinestone(Manager);
            }
        }
        OrderMadeRhinestoneGroup targetRhinestoneGroup
        {
            get
            {
                // Exactly one selected item that is an order-made group; any other selection gives
                // null.
                if (Manager.SelectionManager.Count != 1) return null;
                var obj = Manager.SelectionManager.Items.FirstOrDefault();
                if (obj.IsOrderMadeRhinestoneGroup()) return obj as OrderMadeRhinestoneGroup;
                return null;
            }
        }

        /// <summary>
        /// With a rearrangeable group this returns the group's own parameter object, which callers
        /// copy before changing. Otherwise it returns fresh defaults carrying the remembered size;
        /// the int cast holds because that size is never null.
        /// </summary>
        RhinestoneArrrangementParam targetRhinestoneArrangeParam()
        {
            RhinestoneArrrangementParam ret = null;

            if (rearrangementEnable)
            {
                ret = targetRhinestoneGroup.ArrrangementParam;
            }
            else
            {
                // 無効状態だったら自身の設定値返却
                ret = new RhinestoneArrrangementParam();
                ret.RhinestoneSizeSS = (int)stoneSizeForRhinestoneGroupFromNowOn;
            }

            return ret;
        }

        internal bool StoneSizeForRhinestoneGroupEnable
        {
            get
            {
                // Group size input needs rhinestones activated and arrangement allowed for the
                // selection.
                return CanvasAccessUtil.ActivatedRhinestone && ArrangementEnable;
            }
        }
        internal bool StoneSizeForRhinestoneFreeFormEnable
        {
            get
            {
                // Every selected item must be a non-pierce free form. Non-free-form items give
                // null and fail. An empty selection passes, for example when the input tool is
                // current and nothing is selected.
                if (CanvasAccessUtil.ActivatedRhinestone && StoneSizeForRhinestoneFreeFormVisible)
                {
                    return Manager.SelectionManager.Items.All(e => e.AsFreeForm()?.IsPierce == false);
                }
                return false;
            }
        }

        internal bool StoneSizeForRhinestoneGroupVisible
        {
            get
            {
                // Group and free-form visibility never both hold, and both are false when
                // rhinestones are not activated.
                return CanvasAccessUtil.ActivatedRhinestone && !StoneSizeForRhinestoneFreeFormVisible;
            }
        }

        internal bool StoneSizeForRhinestoneFreeFormVisible
        {
            get
            {
                // Either the input tool is current or the selection is all non-pierce free-forms.
                return toolIsInputRhinestone || isOnlyRhinestoneFreeFormSelected;
            }
        }

        public bool IsOptionVisible
        {
            get
            {
                // Free fill has no options to show; every other pattern does.
                return SelectedArrangementPattern.ModelValue != RhinestoneManager.ArrangementPatterns.FREE_FILL;
            }
        }
        public bool IsAlongLine
        {
            get
            {
                // One flag per pattern. At most one is true, matching the selected pattern's
                // options block.
                return SelectedArrangementPattern.ModelValue == RhinestoneManager.ArrangementPatterns.ALONG_LINE;
            }
        }

        public bool IsLatticeFill
        {
            get
            {
                return SelectedArrangementPattern.ModelValue == RhinestoneManager.ArrangementPatterns.LATTICE_FILL;
            }
        }

        public bool IsContFill
        {
            get
            {
                return SelectedArrangementPattern.ModelValue == RhinestoneManager.ArrangementPatterns.CONT_FILL;
            }
        }

        public bool IsCircleFill
        {
            get
            {
                return SelectedArrangementPattern.ModelValue == RhinestoneManager.ArrangementPatterns.CIRCLE_FILL;
            }
        }

        public bool IsFitFill
        {
            get
            {
                return SelectedArrangementPattern.ModelValue == RhinestoneManager.ArrangementPatterns.FIT_FILL;
            }
        }

        void OnArrangePatternSelected(PropertyDisplayObject<RhinestoneManager.ArrangementPatterns> selectedItem)
        {
            // Picking the pattern that is already active does nothing, so no rearrangement runs.
            if (SelectedArrangementPattern.Equals(selectedItem)) return;

            // Only the first selected layer's level is checked, and on failure error E94005 is
            // shown and tracked.
            if (!CanArrangeRhinestoneByHierarchy())
            {
                messageDialogService.ShowError(ErrorCode.E94005);
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone, GoogleAnalyticsConsts.GAAction_Error,
                  ErrorCode.E94005.ToString(), 1);
                return;
            }

            // The current parameters are copied with only the pattern type changed, so spacings
            // and sizes carry over to the new pattern.
            RhinestoneArrrangementParam newArrangeParam = new RhinestoneArrrangementParam(targetRhinestoneArrangeParam());
            newArrangeParam.ArrangeType = selectedItem.ModelValue;
            var labelString = newArrangeParam.ArrangeType.GetRhinestoneArrangementLabel();
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Rhinestone, GoogleAnalyticsConsts.GAAction_FillPatterns, labelString, 1);
            ArrangeRhineStone(newArrangeParam);
            // Raised after arranging, so the selection reflects the resulting parameters.
            // ArrangeRhineStone may already have raised all properties.
            RaisePropertyChanged(() => SelectedArrangementPattern);
        }

        #endregion
    }
}
