/*
 * Backs an editing panel for the current canvas selection: it exposes position, size, rotation and
 * distribute spacing as nullable display-unit values, and offers flip, align, distribute,
 * pathfinder, crop, offset and weeding-box commands. Getters read through
 * CanvasViewModel.LayerTreeCollection.GetProperty and convert from canvas units with UnitManager.
 * Setters validate the value, act through Manager.SCObjectImpl and then re-raise their property.
 * Manager is only usable after CanvasViewModel raises OnManagerInitialized, which is when the
 * canvas selection receivers and resize tooltip lines are registered. Selection, text,
 * rhinestone-size and mode notifications all lead to a full property refresh followed by a command
 * enablement refresh.
 */
using TORMENEX.Core.Utils;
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
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.UIOperationImplementer;
using System;
using System.Linq;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// Holds no selection state of its own beyond the aspect-ratio flag and the lazily built
    /// commands; every displayed value is recomputed from the canvas each time the view reads it.
    /// </summary>
    public class EditViewModel: MvxViewModel
    {
        /// <summary>
        /// 単位設定受け取り用Receiver
        /// </summary>
        MvxMessageReceiver<UnitSettingUpdatedMessage> messageReceiver;

        /// <summary>
        /// 文言入力受け取り用Receiver
        /// </summary>
        MvxMessageReceiver<TextPropertyChangedMessage> textMessageReceiver;

        /// <summary>
        /// ラインストーンサイズ変更検出用Receiver
        /// </summary>
        MvxMessageReceiver<RhinestoneSizeChangedMessage> rhinestoneSizeChangedMessageReceiver;

        /// <summary>
        /// Resolved through Mvx.Resolve in the constructor; opens the stretch, offset and
        /// weeding-box dialogs, each of which is handed the CanvasViewModel.
        /// </summary>
        IBaseDialogService baseDialogService;

        /// <summary>
        /// Resolved through CDI; shows error codes when locked objects block an edit, when a
        /// pathfinder operation fails or throws, and when grouping is not possible for the weeding
        /// box.
        /// </summary>
        IMessageDialogService messageDialogService;

        /// <summary>
        /// Receives an analytics event each time a setter actually applies a new value or a command
        /// runs, always under the edit control panel category.
        /// </summary>
        IGoogleAnalyticsService gaService;
        /// <summary>
        /// キャンバスペイントメッセージレシーバー
        /// </summary>
        CanvasDrawMessageReceiver canvasDrawMessageReceiver;

        /// <summary>
        /// Set once in the constructor and never replaced; nearly every getter and command
        /// dereferences it.
        /// </summary>
        public CanvasViewModel CanvasViewModel { get; private set; }

        /// <summary>
        /// Evaluates to null while either CanvasViewModel or its CanvasManager is null. Setters and
        /// command actions dereference it without a check, so they rely on the manager having been
        /// initialized first.
        /// </summary>
        public ScanCanvas.Manager Manager
        {
            get
            {
                return CanvasViewModel?.CanvasManager;
            }
        }

        /// <summary>
        /// User choice behind KeepAspectRatio, on by default; the getter can still report true when
        /// this is false.
        /// </summary>
        bool keepAspectRatio = true;
        /// <summary>
        /// Each command field is filled on first read of its property and reused afterwards, so
        /// RaiseAllCommandCanExecuteChanged reaches the same instances the view has bound to.
        /// </summary>
        PropertyBindableCommand showStretchPercentDialogCommand;
        PropertyBindableCommand<FlipDirection> flipCommand;
        PropertyBindableCommand<AlignmentPosition> alignCommand;
        PropertyBindableCommand<AlignmentPosition> distributeCommand;
        PropertyBindableCommand<AlignmentPosition> distributeByValueCommand;
        PropertyBindableCommand<PathfinderKind> pathfinderCommand;
        PropertyBindableCommand cropCommand;
        PropertyBindableCommand showOffsetDialogCommand;
        PropertyBindableCommand showWeedingBoxDialogCommand;
        PropertyBindableCommand showRoundCornerDialogCommand;

        /// <summary>
        /// The manager-initialized handler is attached first, because the canvas receivers and
        /// tooltip lines need Manager, which is not available yet while the constructor runs.
        /// </summary>
        public EditViewModel(CanvasViewModel viewModel)
        {
            CanvasViewModel = viewModel;
            CanvasViewModel.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;

            // 単位変更通知受け取り用Receiverを登録する
            messageReceiver = new MvxMessageReceiver<UnitSettingUpdatedMessage>((UnitSettingUpdatedMessage message) =>
            {
                var sender = message.Sender as EditAreaViewModel;
                // The new unit is taken from the sending EditAreaViewModel's SelectedUnit, so the
                // property refresh order below matches the unit being switched to.
                RaisePropertyChangedByUnit(sender.SelectedUnit.ModelValue);
            });

            // 文言入力通知受け取り用Receiverを登録する
            textMessageReceiver = new MvxMessageReceiver<TextPropertyChangedMessage>((TextPropertyChangedMessage message) =>
            {
                // Edited text can change the selection bounds, so it gets the same full refresh as
                // a selection change.
                SelectionChangeProc();
            });

            // ラインストーンサイズ変更検出用Receiverを登録する
            rhinestoneSizeChangedMessageReceiver = new MvxMessageReceiver<RhinestoneSizeChangedMessage>((RhinestoneSizeChangedMessage message) =>
            {
                // A rhinestone size change can alter the object size, so it is handled like a
                // selection change.
                SelectionChangeProc();
            });

            baseDialogService = Mvx.Resolve<IBaseDialogService>();
            messageDialogService = CDI.Resolve<IMessageDialogService>();
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }


        /// <summary>
        /// Raises every value that depends on the display unit. Each raise makes the view re-read
        /// that property against the others it already holds, so the order matters: for the DPI
        /// target the minimum bounds come before the values and the maximum bounds after, while for
        /// other units the maximum bounds come first.
        /// </summary>
        private void RaisePropertyChangedByUnit(UnitConverter.Unit toUnit)
        {
            if (toUnit == UnitConverter.Unit.DPI)
            {
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => Unit);
                RaisePropertyChanged(() => SizeMinValue);
                RaisePropertyChanged(() => StretchX);
                RaisePropertyChanged(() => StretchY);
                RaisePropertyChanged(() => SizeMaxValue);
                RaisePropertyChanged(() => DistributeDistanceMinValue);
                RaisePropertyChanged(() => DistributeDistanceMaxValue);
                RaisePropertyChanged(() => DistributeDistance);
                RaisePropertyChanged(() => PositionXMinValue);
                RaisePropertyChanged(() => PositionYMinValue);
                RaisePropertyChanged(() => MoveX);
                RaisePropertyChanged(() => MoveY);
                RaisePropertyChanged(() => PositionXMaxValue);
                RaisePropertyChanged(() => PositionYMaxValue);
            }
            else
            {
                RaisePropertyChanged(() => Step);
                RaisePropertyChanged(() => Decimal);
                RaisePropertyChanged(() => Unit);
                RaisePropertyChanged(() => SizeMaxValue);
                RaisePropertyChanged(() => StretchX);
                RaisePropertyChanged(() => StretchY);
                RaisePropertyChanged(() => SizeMinValue);
                RaisePropertyChanged(() => DistributeDistanceMinValue);
                RaisePropertyChanged(() => DistributeDistanceMaxValue);
                RaisePropertyChanged(() => DistributeDistance);
                RaisePropertyChanged(() => PositionXMaxValue);
                RaisePropertyChanged(() => PositionYMaxValue);

                // A negative X gets its new lower bound published before the value; a zero,
                // positive or null X is published before its bound. The Y axis below follows the
                // same rule independently.
                if (MoveX != null && MoveX < 0)
                {
                    RaisePropertyChanged(() => PositionXMinValue);
                    RaisePropertyChanged(() => MoveX);
                }
                else
                {
                    RaisePropertyChanged(() => MoveX);
                    RaisePropertyChanged(() => PositionXMinValue);
                }

                if (MoveY != null && MoveY < 0)
                {
                    RaisePropertyChanged(() => PositionYMinValue);
                    RaisePropertyChanged(() => MoveY);
                }
                else
                {
                    RaisePropertyChanged(() => MoveY);
                    RaisePropertyChanged(() => PositionYMinValue);
                }
            }
        }

        /// <summary>
        /// Runs once the canvas manager exists. The three selection messages are registered with
        /// validation and a number each, and ElementModeChanged is subscribed here rather than in
        /// the constructor.
        /// </summary>
        void CanvasViewModel_OnManagerInitialized()
        {
            canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionGroupMessage_ChangeProperty>(SelectionGroupChangePropertyMessageReceiver, 1600);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_Changed>(SelectionChangePropertyMessageReceiver, 600);
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ChangedByLibray>(SelectionChangeByLibraryMessageReceiver, 605);
            CanvasViewModel.ElementModeChanged += CanvasViewModel_ElementModeChanged;
            // The tooltip lambdas are evaluated whenever the text is built, so they always show
            // the current size and unit. "{1,7:0.0}" prints one decimal right-aligned in seven
            // characters, for example 12.34 becomes "   12.3"; a null width formats as seven
            // spaces.
            Manager.SelectionManager.ResizeToolTip.AddText(() => String.Format("{0}:{1,7:0.0}{2}", RenveLor.Resources.Strings.Resources.LABEL_WIDTH, StretchX, Unit));
            Manager.SelectionManager.ResizeToolTip.AddText(() => String.Format("{0}:{1,7:0.0}{2}", RenveLor.Resources.Strings.Resources.LABEL_HEIGHT, StretchY, Unit));
        }

        /// <summary>
        /// A mode switch can change what is selectable and editable, so both the displayed values
        /// and every command's enablement are refreshed.
        /// </summary>
        void CanvasViewModel_ElementModeChanged()
        {
            // モード変更時にedit viewmodelの保持するプロパティを更新する
            RaiseAllPropertiesChanged();

            // ボタンの状態を変更する
            RaiseAllCommandCanExecuteChanged();
        }

        /// <summary>
        /// Disposes the canvas receiver if it was ever created and detaches the mode handler
        /// attached in CanvasViewModel_OnManagerInitialized.
        /// </summary>
        ~EditViewModel()
        {
            this.canvasDrawMessageReceiver?.Dispose();
            CanvasViewModel.ElementModeChanged -= CanvasViewModel_ElementModeChanged;
        }

        /// <summary>
        /// Both selection messages, from the canvas and from the library, end in the same refresh
        /// routine.
        /// </summary>
        private void SelectionChangePropertyMessageReceiver(SelectionMessage_Changed msg)
        {
            SelectionChangeProc();
        }

        private void SelectionChangeByLibraryMessageReceiver(SelectionMessage_ChangedByLibray msg)
        {
            SelectionChangeProc();
        }

        /// <summary>
        /// Shared refresh path for selection, text and rhinestone-size messages. Values are raised
        /// before commands so that enablement checks and displayed numbers reflect the same
        /// selection.
        /// </summary>
        private void SelectionChangeProc()
        {
            // EditareaのPosX、PosY、Size、Angle表示を更新する
            this.RaiseAllPropertiesChanged();

            // ボタンの状態を変更する
            RaiseAllCommandCanExecuteChanged();
        }

        /// <summary>
        /// Only moves, rotations, resizes and aspect changes refresh the panel; other property
        /// operations on the selection group leave it untouched.
        /// </summary>
        void SelectionGroupChangePropertyMessageReceiver(SelectionGroupMessage_ChangeProperty msg)
        {
            if (msg.Operation == ChangePropOperation.Move ||
                msg.Operation == ChangePropOperation.Rotate ||
                msg.Operation == ChangePropOperation.Resize ||
                msg.Operation == ChangePropOperation.Aspect)
            {
                // EditareaのPosX、PosY、Size、Angle表示を更新する
                RaiseAllPropertiesChanged();

                // ボタンの状態を変更する
                RaiseAllCommandCanExecuteChanged();
            }
        }

        /// <summary>
        /// Reading each command property here also builds any command not yet created.
        /// PathfinderMenuEnabled is raised as a plain property because it is derived from two
        /// commands' Executable flags rather than being a command itself.
        /// </summary>
        private void RaiseAllCommandCanExecuteChanged()
        {
            AlignCommand.RaiseCanExecuteChanged();
            DistributeCommand.RaiseCanExecuteChanged();
            DistributeByValueCommand.RaiseCanExecuteChanged();
            ShowStretchPercentDialogCommand.RaiseCanExecuteChanged();
            FlipCommand.RaiseCanExecuteChanged();
            AlignCommand.RaiseCanExecuteChanged();
            PathfinderCommand.RaiseCanExecuteChanged();
            CropCommand.RaiseCanExecuteChanged();
            PathFittingCommand.RaiseCanExecuteChanged();
            ShowOffsetDialogCommand.RaiseCanExecuteChanged();
            ShowWeedingBoxDialogCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged(() => PathfinderMenuEnabled);
        }

        /// <summary>
        /// GetProperty receives two readers: one for a single object and one for the selection
        /// group. Both convert the top-left X of the frame bounds from canvas units with
        /// ConvertUnitFromSC. The result can be null, and the view then shows nothing.
        /// </summary>
        public double? MoveX
        {
            get
            {
                return CanvasViewModel.LayerTreeCollection.GetProperty(
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject.ObjFrame.Bounds.TopLeft.X);
                    },
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject?.Manager.SelectionManager.SelectionGroup?.ObjFrame.Bounds.TopLeft.X);
                    });
            }
            set
            {
                // nullの場合、表示しないので処理無し
                if (value == null)
                {
                    return;
                }

                // 同じ値なら処理は無し
                if (MoveX == value)
                {
                    return;
                }

                // Google Analytics
                this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_PositionX);

                //バリデーションチェック
                double valX = ValidationManager.ValidateRange((double)value, PositionXMaxValue, PositionXMinValue);

                // 選択OBJのX座標を変更する
                Manager.SCObjectImpl.MoveXForGroup(valX, (UnitManager.Instance.BaseUnit));
                // Raised again so the view re-reads the position the canvas now reports instead of
                // keeping the typed text.
                RaisePropertyChanged(() => MoveX);
            }
        }

        /// <summary>
        /// Lets the view decide on focus loss whether a typed X is kept. The check is inclusive:
        /// with bounds -10 and 100, both -10 and 100 pass, while 100.1 fails.
        /// </summary>
        public Func<double, bool> ShouldUpdateValueOnLostFocusMoveX
        {
            get
            {
                return val => PositionXMinValue <= val && val <= PositionXMaxValue;
            }
        }

        /// <summary>
        /// Same flow as MoveX on the Y axis: read the top-left Y through GetProperty, skip null or
        /// unchanged values, validate against the Y bounds, and move the group with MoveYForGroup.
        /// </summary>
        public double? MoveY
        {
            get
            {

                return CanvasViewModel.LayerTreeCollection.GetProperty(
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject.ObjFrame.Bounds.TopLeft.Y);
                    },
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject?.Manager.SelectionManager.SelectionGroup?.ObjFrame.Bounds.TopLeft.Y);
                    });
            }
            set
            {
                // nullの場合、表示しないので処理無し
                if (value == null)
                {
                    return;
                }

                // 同じ値なら処理は無し
                if (MoveY == value)
                {
                    return;
                }

                // Google Analytics
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_PositionY);

                //バリデーションチェック
                double valY = ValidationManager.ValidateRange((double)value, PositionYMaxValue, PositionYMinValue);

                // 選択OBJのY座標を変更する
                Manager.SCObjectImpl.MoveYForGroup(valY, (UnitManager.Instance.BaseUnit));
                RaisePropertyChanged(() => MoveY);
            }
        }

        public Func<double, bool> ShouldUpdateValueOnLostFocusMoveY
        {
            get
            {
                // Inclusive range test on the Y bounds, mirroring the X predicate.
                return val => PositionYMinValue <= val && val <= PositionYMaxValue;
            }
        }

        /// <summary>
        /// 横サイズ　プロパティ
        /// </summary>
        public double? StretchX
        {
            get
            {
                // Reads the frame width from the object or the selection group, converted to
                // display units; it is null when GetProperty yields no value.
                return CanvasViewModel.LayerTreeCollection.GetProperty(
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject.ObjFrame.Bounds.Width);
                    },
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject?.Manager.SelectionManager.SelectionGroup?.ObjFrame.Bounds.Width);
                    });
            }
            set
            {
                // nullの場合、表示しないので処理無し
                if (value == null)
                {
                    return;
                }

                // 同じ値なら処理は無し
                if (StretchX == value)
                {
                    return;
                }

                // Google Analytics
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_SizeWidth);

                //バリデーションチェック
                var valWidth = ValidationManager.ValidateRange((double)value, SizeMaxValue, SizeMinValue);

                // When the ratio is kept, the height is scaled from the current size. For example,
                // a 40×20 selection given width 60 gets height 20 * 60 / 40 = 30, and both are
                // applied together.
                if (KeepAspectRatio)
                {
                    var prevWidth = StretchX;
                    var prevHeight = StretchY;

                    // A missing or zero previous dimension ends the setter with no change, which
                    // also keeps the division below from using a zero width.
                    if (prevWidth == null || prevHeight == null || prevWidth == 0 || prevHeight == 0)
                    {
                        return;
                    }

                    var height = (double)prevHeight * valWidth / (double)prevWidth;
                    stretchXandY(valWidth, height);
                }
                else
                {
                    // Without the ratio, only the width changes and the height stays as it is.
                    stretchX(valWidth);
                }
            }
        }

        public double? StretchY
        {
            get
            {
                // Reads the frame height in display units through the same two-reader GetProperty
                // pattern as StretchX.
                return CanvasViewModel.LayerTreeCollection.GetProperty(
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject.ObjFrame.Bounds.Height);
                    },
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return UnitManager.Instance.ConvertUnitFromSC(SCObject?.Manager.SelectionManager.SelectionGroup?.ObjFrame.Bounds.Height);
                    });
            }
            set
            {
                // nullの場合、表示しないので処理無し
                if (value == null)
                {
                    return;
                }

                // 同じ値なら処理は無し
                if (StretchY == value)
                {
                    return;
                }

                // Google Analytics
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_SizeHeight);

                //バリデーションチェック
                var valHeight = ValidationManager.ValidateRange((double)value, SizeMaxValue, SizeMinValue);

                if (KeepAspectRatio)
                {
                    var prevWidth = StretchX;
                    var prevHeight = StretchY;

                    if (prevWidth == null || prevHeight == null || prevWidth == 0 || prevHeight == 0)
                    {
                        return;
                    }

                    // Mirror of the width case: a 40×20 selection given height 10 gets width 40 *
                    // 10 / 20 = 20.
                    var width = (double)prevWidth * valHeight / (double)prevHeight;
                    stretchXandY(width, valHeight);
                }
                else
                {
                    stretchY(valHeight);
                }
            }
        }

        /// <summary>
        /// One inclusive size-range predicate serves both the width and height inputs.
        /// </summary>
        public Func<double, bool> ShouldUpdateValueOnLostFocusStretch
        {
            get
            {
                return val => SizeMinValue <= val && val <= SizeMaxValue;
            }
        }

        public bool KeepAspectRatio
        {
            get
            { 
                // ShouldEnableForAspectRatio is ShouldEnableForSize combined with XPointIsVisible,
                // so the two differ only when size editing is enabled but the frame's X point is
                // hidden. In that case the ratio is reported as kept whatever the stored flag
                // says.
                return keepAspectRatio || (ShouldEnableForAspectRatio != ShouldEnableForSize);
            }
            // Records ON or OFF and stores the flag; it raises no change notification itself.
            set
            {
                // Google Analytics
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_AspectRatio,
                                     value ? GoogleAnalyticsConsts.GALabel_ON : GoogleAnalyticsConsts.GALabel_OFF);
                keepAspectRatio = value;
            }
        }

        /// <summary>
        /// Stretches width and height together from the top-left anchor inside a
        /// HistoryProhibitManager scope on the manager's HistoryManager. The scope is disposed
        /// before StretchExecutedMessage is published, so subscribers receive the message after it
        /// has ended.
        /// </summary>
        private void stretchXandY(double width, double height)
        {
            using (new HistoryProhibitManager(Manager.HistoryManager))
            {
                //横幅・高さを変更する
                Manager.SCObjectImpl.StretchBySizeForGroup(width, height, PointPosition.TopLeft, UnitManager.Instance.BaseUnit);

                RaisePropertyChanged(() => StretchX);
                RaisePropertyChanged(() => StretchY);
            }
            Mvx.Resolve<IMvxMessenger>().Publish(new StretchExecutedMessage(this));
        }

        /// <summary>
        /// Width-only variant with the same scope, anchor and message order.
        /// </summary>
        private void stretchX(double width)
        {
            using (new HistoryProhibitManager(Manager.HistoryManager))
            {
                //横幅を変更する
                Manager.SCObjectImpl.StretchBySizeXForGroup(width, PointPosition.TopLeft, UnitManager.Instance.BaseUnit);

                RaisePropertyChanged(() => StretchX);
            }
            Mvx.Resolve<IMvxMessenger>().Publish(new StretchExecutedMessage(this));
        }

        /// <summary>
        /// Height-only variant with the same scope, anchor and message order.
        /// </summary>
        private void stretchY(double height)
        {
            using (new HistoryProhibitManager(Manager.HistoryManager))
            {
                //高さを変更する
                Manager.SCObjectImpl.StretchBySizeYForGroup(height, PointPosition.TopLeft, UnitManager.Instance.BaseUnit);

                RaisePropertyChanged(() => StretchY);
            }
            Mvx.Resolve<IMvxMessenger>().Publish(new StretchExecutedMessage(this));
        }

        public PropertyBindableCommand ShowStretchPercentDialogCommand
        {
            get
            {
                // Refuses with E90002 when any selected object, or any object inside a selected
                // group, is locked. The current display sizes are converted back to canvas units,
                // and if either conversion yields null no dialog opens.
                return showStretchPercentDialogCommand ?? (showStretchPercentDialogCommand = new PropertyBindableCommand(
                    () =>
                    {
                        // 編集可否チェック
                        if (!noneLockedObject())
                        {
                            messageDialogService.ShowError(ErrorCode.E90002);
                            return;
                        }

                        // BaseUnitに変換する
                        double? scValueW = UnitManager.Instance.ConvertUnitToSC(StretchX);
                        double? scValueH = UnitManager.Instance.ConvertUnitToSC(StretchY);
                        if (scValueW == null || scValueH == null)
                        {
                            // 変換に失敗すればダイアログを表示しない
                            return;
                        }

                        // The dialog is opened inside a HistoryProhibitManager scope, and the
                        // callback passed to it calls Cancel on that same scope. The scope is
                        // still disposed when the using block ends after ShowShapeStretchDialog
                        // returns.
                        using (var historyProhibitManager = new HistoryProhibitManager(Manager.HistoryManager))
                        {
                            baseDialogService.ShowShapeStretchDialog(CanvasViewModel, (double)scValueW, (double)scValueH, () =>
                            {
                                historyProhibitManager.Cancel();
                            });
                        }
                    },
                    () =>
                    {
                        // Enabled only while size editing is possible, that is, with a selection
                        // frame showing its points.
                        return ShouldEnableForSize;
                    }));
            }
        }

        public PropertyBindableCommand<FlipDirection> FlipCommand
        {
            get
            {
                // Directions other than Horizontal and Vertical fall through the switch and do
                // nothing.
                return flipCommand ?? (flipCommand = new PropertyBindableCommand<FlipDirection>(
                    (direction) =>
                    {
                        switch (direction)
                        {
                            case FlipDirection.Horizontal:
                                Manager.SCObjectImpl.FlipHorizontal();
                                break;

                            case FlipDirection.Vertical:
                                Manager.SCObjectImpl.FlipVertical();
                                break;
                        }
                    },
                    (direction) =>
                    {
                        // Flipping is also disabled while a path-fitting object is among the
                        // selected items.
                        return ShouldEnableForCommon && !CanvasViewModel.LayerTreeCollection.IsPathFittingSelected();
                    }));
            }
        }

        public PropertyBindableCommand<AlignmentPosition> AlignCommand
        {
            get
            {
                // The AlignmentPosition value is converted by ToEnum to FreeFormAlignment.Position
                // before it is passed to AlignFreeForm; enablement needs at least two selected
                // items.
                return alignCommand ?? (alignCommand = new PropertyBindableCommand<AlignmentPosition>(
                    (pos) =>
                    {
                        // Alignmentの向きを変更する
                        FreeFormAlignment.Position position = pos.ToEnum<FreeFormAlignment.Position>();

                        Manager.SCObjectImpl.AlignFreeForm(position);
                    },
                    (pos) =>
                    {
                        return ShouldEnableForAlignment;
                    }));
            }
        }

        public PropertyBindableCommand<AlignmentPosition> DistributeCommand
        {
            get
            {
                // Evenly distributes with no explicit spacing; this needs at least three selected
                // items. A null SelectedItems makes the lifted comparison false, so the command is
                // then disabled.
                return distributeCommand ?? (distributeCommand = new PropertyBindableCommand<AlignmentPosition>(
                    (pos) =>
                    {
                        // Distributeの向きを変更する
                        FreeFormAlignment.Position position = pos.ToEnum<FreeFormAlignment.Position>();
                        Manager.SCObjectImpl.DistributeFreeForm(position);
                    },
                    (pos) =>
                    {
                        return ShouldEnableForAlignment && CanvasViewModel.LayerTreeCollection.SelectedItems?.Count >= 3;
                    }));
            }
        }

        /// <summary>
        /// Null while alignment is unavailable, so the view shows no spacing. The value itself
        /// lives on DistributeDistanceManager.Instance rather than in this view model, and the
        /// setter stores it without range validation.
        /// </summary>
        public double? DistributeDistance
        {
            get
            {
                if (!ShouldEnableForAlignment)
                {
                    return null;
                }
                return DistributeDistanceManager.Instance.DistributeDistance;
            }
            set
            {
                DistributeDistanceManager.Instance.DistributeDistance = value;
                // プロパティ変更
                RaisePropertyChanged(() => DistributeDistance);
            }
        }

        public Func<double, bool> ShouldUpdateValueOnLostFocusDistributeDistance
        {
            get
            {
                // Inclusive check against the unit-dependent distribute bounds.
                return val => DistributeDistanceMinValue <= val && val <= DistributeDistanceMaxValue;
            }
        }

        public PropertyBindableCommand<AlignmentPosition> DistributeByValueCommand
        {
            get
            {
                // Horizontal is logged as horizontal spacing and every other position as vertical.
                // The spacing is converted to canvas units before DistributeFreeForm, and a null
                // spacing passes through as null. Unlike DistributeCommand, this needs only two
                // selected items.
                return distributeByValueCommand ?? (distributeByValueCommand = new PropertyBindableCommand<AlignmentPosition>(
                    (pos) =>
                    {
                        // Google Analytics
                        string action = pos == AlignmentPosition.Horizontal ? GoogleAnalyticsConsts.GAAction_Horizontal_Distribute_Space :
                                                                              GoogleAnalyticsConsts.GAAction_Vertical_Distribute_Space;
                        gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, action);

                        FreeFormAlignment.Position position = pos.ToEnum<FreeFormAlignment.Position>();
                        Manager.SCObjectImpl.DistributeFreeForm(position, UnitManager.Instance.ConvertUnitToSC(DistributeDistance));
                    },
                    (pos) =>
                    {
                        return ShouldEnableForAlignment;
                    }));
            }
        }

        /// <summary>
        /// 形状抜き型メニューの活性/非活性のチェック
        /// </summary>
        public PropertyBindableCommand<PathfinderKind> PathfinderCommand
        {
            get
            {
                // Disabled whenever an image element, rhinestone, pierce or path-fitting object is
                // selected, on top of the common selection rule.
                return pathfinderCommand ?? (pathfinderCommand = new PropertyBindableCommand<PathfinderKind>(
                    (pfKind) =>
                    {
                        execPathFinder(pfKind);
                    },
                    (pfKind) =>
                    {
                        // RhinestoneかPierceもしくは、パス編集中まはPathFittingの編集中の場合もfalse
                        return ShouldEnableForCommon &&
                            !CanvasViewModel.LayerTreeCollection.IsImageElementSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsRhinestoneSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPierceSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPathFittingSelected();
                    }));
            }
        }

        /// <summary>
        /// クロップメニューの活性/非活性のチェック
        /// </summary>
        public PropertyBindableCommand CropCommand
        {
            get
            {
                // 画像か図形以外が選択されている場合
                // 自由形状以外が選択されている場合はクロップを非活性にする
                return cropCommand ?? (cropCommand = new PropertyBindableCommand(
                    () =>
                    {
                        execPathFinder(PathfinderKind.Crop);
                    },
                    () =>
                    {
                        // Requires all the gates to pass, exactly two selected free-form items, at
                        // least one image and at least one non-image. For example, an image with a
                        // shape yields true, while two images or two shapes yield false.
                        var layerTreeCollection = CanvasViewModel.LayerTreeCollection;
                        if (ShouldEnableForCrop && ShouldEnableForCommon && !layerTreeCollection.IsRhinestoneSelected() && !layerTreeCollection.IsPierceSelected() && !layerTreeCollection.IsPathFittingSelected())
                        {
                            if (layerTreeCollection.SelectedItems.Count == 2)
                            {
                                if (layerTreeCollection.SelectedItems.All(o => o.ScanCanvasObject.IsFreeForm()))
                                {
                                    if (layerTreeCollection.SelectedItems.Any(o => o.ScanCanvasObject.AsFreeForm().Figure.IsImage))
                                    {
                                        return layerTreeCollection.SelectedItems.Any(o => !o.ScanCanvasObject.AsFreeForm().Figure.IsImage);
                                    }
                                }
                            }
                        }
                        return false;
                    }));
            }
        }
        
        /// <summary>
        /// Lets one menu entry stay enabled when either pathfinder or crop could run; it is
        /// re-raised with the commands.
        /// </summary>
        public bool PathfinderMenuEnabled
        {
            get
            {
                return PathfinderCommand.Executable || CropCommand.Executable;
            }
        }

        /// <summary>
        /// ロックオブジェクトが存在しないか、判定する
        /// </summary>
        /// <returns>true:なし false:あり</returns>
        private bool noneLockedObject()
        {
             // True only if every selected item is unlocked and no selected group contains a
             // locked object; an empty selection therefore counts as having no locked objects.
             return Manager.SelectionManager.Items.All(obj => {
                 var noneLocked = !obj.Locked;
                 if (noneLocked && obj.IsGroup()) {
                     noneLocked = !obj.AsGroup().HasLockedObject();
                 }
                 return noneLocked;
            });
        }

        /// <summary>
        /// Shared by the pathfinder and crop commands. It checks locks first (E90002), then runs
        /// the chosen overlap operation on a new FreeFormOverlapImplementer bound to Manager.
        /// </summary>
        private void execPathFinder(PathfinderKind pfKind)
        {
            // 編集可否チェック
            if (!noneLockedObject())
            {
                messageDialogService.ShowError(ErrorCode.E90002);
                return;
            }

            FreeFormOverlapImplementer overlapImplementer = new FreeFormOverlapImplementer(Manager);
            FreeFormCombinerResult result = null;

            try
            {
                // A kind not listed here leaves result null, which shows no error and does nothing
                // further.
                switch (pfKind)
                {
                    case PathfinderKind.Weld:
                        result = overlapImplementer.Weld();
                        break;
                    case PathfinderKind.Divide:
                        result = overlapImplementer.Divide();
                        break;
                    case PathfinderKind.OverlapRemove:
                        result = overlapImplementer.RemoveOverlapped();
                        break;
                    case PathfinderKind.Subtract:
                        result = overlapImplementer.Subtract();
                        break;
                    case PathfinderKind.Crop:
                        result = overlapImplementer.Crop();
                        break;
                }

                // A failed result has its error mapped to an ErrorCode by CanvasWorkspaceError,
                // which is shown and logged with that code as the label.
                if (result != null && (!result.Success))
                {
                    ErrorCode errorCode = CanvasWorkspaceError.GetError(result.Error);
                    messageDialogService.ShowError(errorCode);
                    CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Error, errorCode.ToString());
                }
            }
            catch
            {
                messageDialogService.ShowError(ErrorCode.E92002);
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E92002.ToString() + "_Exception");
            }
        }

        /// <summary>
        /// パス編集メニューの活性/非活性のチェック
        /// </summary>
        public PropertyBindableCommand PathFittingCommand
        {
            get
            {
                // Forwarded from LayerTreeViewModel rather than owned here; it is null when either
                // CanvasViewModel or LayerTreeViewModel is null. The next two commands are
                // forwarded the same way.
                return CanvasViewModel?.LayerTreeViewModel?.PathFittingCommand;
            }
        }

        public PropertyBindableCommand ConvertToShapeCommand
        {
            get
            {
                return CanvasViewModel?.LayerTreeViewModel?.ConvertToShapeCommand;
            }
        }

        public PropertyBindableCommand FillPageCommand
        {
            get
            {
                return CanvasViewModel?.LayerTreeViewModel?.FillPageCommand;
            }
        }

        public double? RotateAngle
        {
            get
            {
                // The angle is passed through without any unit conversion, since it does not
                // depend on the display unit.
                return CanvasViewModel.LayerTreeCollection.GetProperty(
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return SCObject.Angle;
                    },
                    (ScanCanvas.IScanCanvasObject SCObject) =>
                    {
                        return SCObject?.Manager.SelectionManager.SelectionGroup?.Angle;
                    });
            }
            // Applies the typed angle directly with RotateForGroup; unlike position and size, no
            // range validation happens in this setter.
            set
            {
                // nullの場合、表示しないので処理無し
                if (value == null)
                {
                    return;
                }

                // 同じ値なら処理は無し
                if (RotateAngle == value)
                {
                    return;
                }

                // Google Analytics
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Angle);

                // 選択OBJのAngleを変更する
                Manager.SCObjectImpl.RotateForGroup((double)value);

                RaisePropertyChanged(() => RotateAngle);
            }
        }

        public Func<double, bool> ShouldUpdateValueOnLostFocusRotate
        {
            get
            {
                // Rejects only a typed ±360 while the current angle is 0, for example entering 360
                // at 0 returns false. Entering 360 at 45, or any other value, returns true.
                return val => (Math.Abs(val) == 360 && RotateAngle == 0) == false;
            }
        }

        /// <summary>
        /// Together with MinRotateAngle this gives the input a fixed range of -360 to 360,
        /// independent of the unit.
        /// </summary>
        public double MaxRotateAngle
        {
            get
            {
                return 360;
            }
        }

        public double MinRotateAngle
        {
            get
            {
                return -360;
            }
        }

        public PropertyBindableCommand ShowOffsetDialogCommand
        {
            get
            {
                // Logs the offset-line event before opening the dialog; enablement uses the same
                // exclusions as PathfinderCommand.
                return showOffsetDialogCommand ?? (showOffsetDialogCommand = new PropertyBindableCommand(
                    () =>
                    {
                        // GA(アウトライン加工のオフセットダイアログ)
                        CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_OffsetLine);
                        baseDialogService.ShowOffsetDialog(CanvasViewModel);
                    },
                    () =>
                    {
                        // RhinestoneかPierceもしくは、パス編集中まはOffsetの編集中の場合もfalse
                        return ShouldEnableForCommon &&
                            !CanvasViewModel.LayerTreeCollection.IsImageElementSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsRhinestoneSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPierceSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPathFittingSelected();
                    }));
            }
        }

        public PropertyBindableCommand ShowWeedingBoxDialogCommand
        {
            get
            {
                return showWeedingBoxDialogCommand ?? (showWeedingBoxDialogCommand = new PropertyBindableCommand(
                    () =>
                    {
                        // 選択中オブジェクトチェック
                        // エラーを表示する。
                        if (!CanvasViewModel.LayerTreeViewModel.CanExecuteGroup())
                        {
                            messageDialogService.ShowError(ErrorCode.E93001);
                            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E93001.ToString());
                            return;
                        }
                        else
                        {
                            // GA(アウトライン加工のウィーディングボックスダイアログ)
                            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_WeedingBox);
                        }
                        baseDialogService.ShowWeedingBoxDialog(CanvasViewModel);
                    },
                    () =>
                    {
                        // Image、Pierce、もしくは、パス編集中まはOutlineの編集中の場合もfalse
                        return ShouldEnableForCommon &&
                            !CanvasViewModel.LayerTreeCollection.IsImageElementSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPierceSelected() &&
                            !CanvasViewModel.LayerTreeCollection.IsPathFittingSelected();
                    }));
            }
        }

        public PropertyBindableCommand ShowRoundCornerDialogCommand
        {
            get
            {
                return showRoundCornerDialogCommand ?? (showRoundCornerDialogCommand = new PropertyBindableCommand(
                    () =>
                    {
                    }));
            }
        }

        /// <summary>
        /// Unit, Decimal, Step and the min and max values below all come from UnitManager.Instance,
        /// which is why RaisePropertyChangedByUnit re-raises them after a unit switch.
        /// </summary>
        public string Unit
        {
            get
            {
                return UnitManager.Instance.DisplayString;
            }
        }

        public double Decimal
        {
            get
            {
                return UnitManager.Instance.Decimal;
            }
        }

        public double Step
        {
            get
            {
                return UnitManager.Instance.Step;
            }
        }

        public double SizeMinValue
        {
            get
            {
                return UnitManager.Instance.SizeMinValue;
            }
        }

        public double SizeMaxValue
        {
            get
            {
                return UnitManager.Instance.SizeMaxValue;
            }
        }

        /// <summary>
        /// The Disp bounds are fixed constants that do not change with the unit, so they are never
        /// re-raised.
        /// </summary>
        public double DispSizeMinValue
        {
            get
            {
                return 0.0;
            }
        }

        public double DispSizeMaxValue
        {
            get
            {
                return 100000.0;
            }
        }

        public double PositionXMinValue
        {
            get
            {
                return UnitManager.Instance.PositionXMinValue;
            }
        }

        public double PositionXMaxValue
        {
            get
            {
                return UnitManager.Instance.PositionXMaxValue;
            }
        }

        public double PositionYMinValue
        {
            get
            {
                return UnitManager.Instance.PositionYMinValue;
            }
        }

        public double PositionYMaxValue
        {
            get
            {
                return UnitManager.Instance.PositionYMaxValue;
            }
        }

        public double DispPositionMinValue
        {
            get
            {
                return -100000.0;
            }
        }

        public double DispPositionMaxValue
        {
            get
            {
                return 100000.0;
            }
        }

        public double DistributeDistanceMinValue
        {
            get
            {
                return UnitManager.Instance.DistributeDistanceMinValue;
            }
        }

        public double DistributeDistanceMaxValue
        {
            get
            {
                return UnitManager.Instance.DistributeDistanceMaxValue;
            }
        }

        /// <summary>
        /// Base gate for most commands: false when there is no layer collection, when nothing is
        /// selected, in path edit mode, or when text is selected while the edit mode's group is a
        /// PathFittingGroup.
        /// </summary>
        public bool ShouldEnableForCommon
        {
            get
            {
                if (this.CanvasViewModel?.LayerTreeCollection == null)
                    return false;

                var isEmpty = CanvasViewModel.LayerTreeCollection.IsSelectionEmpty();
                var isEditingPath = CanvasViewModel.IsPathEditMode();
                // Manager is dereferenced here without a null check; only the layer collection was
                // checked above.
                var isContinuingText = Manager.EditModeManager.EditMode.Group is PathFittingGroup && CanvasViewModel.LayerTreeCollection.IsTextSelected();
                return (!isEmpty && !isEditingPath && !isContinuingText);
            }
        }

        /// <summary>
        /// The frame null check comes first, so the dereference of the frame after
        /// ShouldEnableForCommon cannot see a null frame.
        /// </summary>
        public bool ShouldEnableForSize
        {
            get
            {
                // マネージャ、選択フレーム、サブアイテムが無ければfalseを返す
                if (Manager?.SelectionManager?.SelectionFrame == null)
                    return false;
                
                // 選択フレームのポイントが表示可能ならここも表示可
                return ShouldEnableForCommon && (Manager.SelectionManager.SelectionFrame.PointIsVisible);
            }
        }

        /// <summary>
        /// Depends on the frame's rotation point being visible rather than its size points.
        /// </summary>
        public bool ShouldEnableForAngle
        {
            get
            {
                // マネージャ、選択フレーム、サブアイテムが無ければfalseを返す
                if (Manager?.SelectionManager?.SelectionFrame == null) return false;
                
                // 選択フレームの回転ポイントが表示可能ならここも表示可
                return (ShouldEnableForCommon && (Manager.SelectionManager.SelectionFrame.RotationPointIsVisible));
            }
        }

        // ShouldEnableForAspectRatio
        public bool ShouldEnableForAspectRatio
        {
            get
            {
                // The frame dereference is reached only when ShouldEnableForSize is true, which
                // already guarantees the frame exists.
                return ShouldEnableForSize && (Manager.SelectionManager.SelectionFrame.XPointIsVisible);
            }
        }

        public bool ShouldEnableForAlignment
        {
            get
            {
                // Requires at least two selected items; a null collection or item list makes the
                // lifted comparison false.
                return ShouldEnableForCommon && CanvasViewModel?.LayerTreeCollection?.SelectedItems?.Count >= 2;
            }
        }

        public bool ShouldEnableForWeedingBox
        {
            get
            {
                // Depends only on the two CanvasAccessUtil feature flags, not on the current
                // selection.
                return Utils.CanvasAccessUtil.ActivatedRollFeeder || Utils.CanvasAccessUtil.ActivatedVinylBlade;
            }
        }

        public bool ShouldEnableForCrop
        {
            get
            { 
                return false;
            }
        }

        public int Delay
        {
            get
            {
                // Returns 600 when RhinestoneManager reports a single order-made rhinestone
                // selection, and 0 otherwise.
                return RhinestoneManager.IsOrderMadeRhinestoneSingleSelect(Manager) ? 600 : 0;
            }
        }
    }
}
