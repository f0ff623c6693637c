/*
 * Drives the drawing canvas screen by tying the first drawing manager of its base class to the
 * layer tree, undo/redo commands, context menu, tool cursors and the mat-layout window. When the
 * base raises OnManagerInitialized, the layer tree is built and history and file-state changes are
 * subscribed. Canvas messages then arrive through the receivers registered in SetMessageReceiver
 * and become property-change notifications and plain Action events for the view. IsUnedited
 * follows history changes and file-state updates and gates CanCloseFile, which the application
 * manager consults before closing. ShowMatView starts an arrange run and shows a wait indicator,
 * which onArrangeImplExecuteDone dismisses before it opens the resulting mats.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using TORMENEX.Core.Command;
using TORMENEX.Core.Interface;
using TORMENEX.Core.Utils;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Resources.Strings;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using static ScanCanvas.Global;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using TORMENEX.Core.Model;
using RenveLor.Core.DisplayObjects;
using UnitConverter = ScanCanvas.Geometry.UnitConverter;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.Models.Canvas.Tool;

namespace RenveLor.Core.ViewModels
{
    /// <summary>
    /// Several members dereference CanvasManager without a null check, so they depend on the base
    /// class having filled ManagerList first.
    /// </summary>
    public class CanvasViewModel : DrawableViewModel
    {
        // IoC
        public LayerTreeViewModel LayerTreeViewModel { get; private set; }
        /// <summary>
        /// Null until CanvasViewModel_OnManagerInitialized creates the LayerTreeViewModel; the
        /// null-conditional keeps earlier bindings from throwing.
        /// </summary>
        public LayerTreeCollection<LayerDisplayObject> LayerTreeCollection { get { return LayerTreeViewModel?.TreeViewRouteList; } }

        public Manager CanvasManager
        {
            get
            {
                // Only the first entry of the base class's ManagerList is used; an empty list
                // yields null, which the null-conditional accessors below tolerate.
                if (ManagerList.Count < 1)
                {
                    return null;
                }
                return ManagerList[0];
            }
        }
        /// <summary>
        /// Starts true; HistoryManager_Changed clears it once history holds any entry, and
        /// Instance_FileStateUpdated sets it back whenever FileStateManager reports a file-state
        /// update.
        /// </summary>
        public bool IsUnedited { get; private set; } = true;

        private IIndicatorDialogService indicator;
        private IGoogleAnalyticsService gaService;

        public CanvasViewModel() : base(15)
        {
            // History and file-state subscriptions are deferred to
            // CanvasViewModel_OnManagerInitialized, where CanvasManager is expected to be
            // available.
            OnManagerInitialized += CanvasViewModel_OnManagerInitialized;
            // Lets the application manager call CanCloseFile before it closes.
            ApplicationManager.Instance.CanCloseFunction += CanCloseFile;
            OnViewLoaded += CanvasViewModel_OnViewLoaded;
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
        }

        /// <summary>
        /// Refreshes Undo/Redo enabled state on every history change; IsUnedited only ever flips to
        /// false here, never back to true.
        /// </summary>
        private void HistoryManager_Changed(object sender, HistoryChangedEventArgs e)
        {
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();
            if (!CanvasManager.HistoryManager.IsEmpty)
            {
                IsUnedited = false;
            }
        }

        private void Instance_FileStateUpdated()
        {
            IsUnedited = true;
        }

        private void CanvasViewModel_OnViewLoaded()
        {
            //画面生成時に1度だけ実行される 設定処理
            
        }

        public bool CanCloseFile()
        {
            // Returns true at once when nothing has been edited. Otherwise the confirmation
            // callbacks overwrite result: the first saves, asking for a path for a new file or
            // writing to the current path otherwise, and reports the save result; the second sets
            // true. A callback affects the return value only if it runs before
            // ShowConfirmationDialogIfNeeded returns, else false is returned and closing is
            // refused.
            bool result = IsUnedited;

            if (!result)
            {
                FcmxManager.Instance.ShowConfirmationDialogIfNeeded(() =>
                {
                    if (FileStateManager.Instance.IsNewCreate)
                    {
                        result = FcmxManager.Instance.SelectAndSaveFile(CanvasManager);
                    }
                    else
                    {
                        result = FcmxManager.Instance.SaveFile(CanvasManager, FileStateManager.Instance.CurrentFilePath);
                    }
                }, () =>
                {
                    result = true;
                });
            }

            return result;
        }

        ~CanvasViewModel()
        {
            // Unhooks from the singletons and the history manager so they stop calling back into
            // this instance, and disposes the receiver created in SetMessageReceiver.
            OnManagerInitialized -= CanvasViewModel_OnManagerInitialized;
            canvasDrawMessageReceiver.Dispose();
            ApplicationManager.Instance.CanCloseFunction -= CanCloseFile;
            CanvasManager.HistoryManager.Changed -= HistoryManager_Changed;
            FileStateManager.Instance.FileStateUpdated -= Instance_FileStateUpdated;
        }

        void CanvasViewModel_OnManagerInitialized()
        {
            // Runs when the base raises OnManagerInitialized. The layer tree is built first
            // because ContextMenuItemCollection is taken from it and its setter raises
            // UngroupTitle, which reads it.
            LayerTreeViewModel = new LayerTreeViewModel(this);
            ContextMenuItemCollection = LayerTreeViewModel.GetContextMenuItemCollection();
            CanvasManager.HistoryManager.Changed += HistoryManager_Changed;
            FileStateManager.Instance.FileStateUpdated += Instance_FileStateUpdated;

            CanvasSettingManager.Instance.SetCanvasViewDefaultSetting(CanvasManager);
        }

        #region ToolModeProperty
        /// <summary>
        /// ズームの最小値
        /// </summary>
        public double ZoomMinValue
        {
            get
            {
                return 10;
            }
        }

        /// <summary>
        /// ズームの最大値
        /// </summary>
        public double ZoomMaxValue
        {
            get
            {
                return 1000;
            }
        }

        /// <summary>
        /// ツール選択で選択できるのが選択ツールか
        /// </summary>
        public bool ToolIsSelect
        {
            get
            {
                // Yields false rather than throwing while the manager or tool manager is missing;
                // the other Tool* flags behave the same.
                return CanvasManager?.ToolManager?.Current is ToolSelect;
            }
        }

        /// <summary>
        /// ツール選択で選択できるのが移動ツールか
        /// </summary>
        public bool ToolIsMove
        {
            get
            {
                return CanvasManager?.ToolManager?.Current is ToolMove;
            }
        }

        /// <summary>
        /// ツール選択で選択できるのが拡大ツールか
        /// </summary>
        public bool ToolIsZoom
        {
            get
            {
                return CanvasManager?.ToolManager?.Current is ToolZoomEx;
            }
        }
        #endregion

        protected override void SetMessageReceiver()
        {
            // The receiver is bound to CanvasManager, so this override needs the manager to exist.
            // Each call maps message identifiers to a handler; the generic overloads hand the
            // handler the typed message, the others pass SCMessageBase.
            canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(CanvasManager, this);
        #region レシーバー登録
            //右クリック時の挙動
            canvasDrawMessageReceiver.AddReceiverWithoutValidation(RightButtonDownReceiver,
                503,
                206,
                602);
            // Releasing the right button, not pressing it, is what opens the context menu through
            // RightButtonUpReceiver.
            canvasDrawMessageReceiver.AddReceiverWithoutValidation(RightButtonUpReceiver,
                207,
                504, 603);
            //選択しているElementが変更されたときの挙動
            canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ElementChanged>(SelectionChangedReceiver,
                601);
            //テキストを入力されたときの挙動
            canvasDrawMessageReceiver.AddReceiverWithoutValidation(TextMessageReceiver, TextMessage.All);
            //ElementModeが変化した場合の挙動
            canvasDrawMessageReceiver.AddReceiverWithoutValidation(ElementModeMessageReceiver, ElementModeMessage.All);
            //ZoomScale(ImageSizePercentage)が変更された場合の挙動
            canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ScaleChanged>(ScaleChangeReceiver,
                505);
            //拡大図ドラッグ終了時の挙動
            canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ZoomEnd>(EndDragZoomReceiver,
                507);
            //テキスト編集を開始したときの挙動
            canvasDrawMessageReceiver.AddReceiverWithValidation<TextMessage_BeginTextEdit>(BeginTextEditReceiver,
                902);
            //ツールが切り替えられた場合の挙動
            canvasDrawMessageReceiver.AddReceiverWithValidation<ToolMessage_Changed>(ToolModeChangedReceiver, 1200);
            //パス入力が終了した場合
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputPathMessage_EndInput>(EndPathInputReceiver, 1401);
            //フリーハンド入力が終了した場合
            canvasDrawMessageReceiver.AddReceiverWithValidation<InputFreeHandMessage_EndInput>(EndFreeHandInputReceiver, 1501);
            //穿孔時にエラーが発生した場合
            canvasDrawMessageReceiver.AddReceiverWithValidation<ErrorMessage_Perforating>(PerforatingErrorReceiver, 1700);
        #endregion レシーバー登録
        }

        /// <summary>
        /// キャンバススクロール可能な高さ
        /// </summary>
        public double CanvasScrollableHeight { get; set; }

        /// <summary>
        /// キャンバススクロール可能な幅
        /// </summary>
        public double CanvasScrollableWidth { get; set; }

        /// <summary>
        /// エレメント変化を受け取った際の挙動
        /// </summary>
        /// <param name="msg"></param>
        private void SelectionChangedReceiver(SelectionMessage_ElementChanged msg)
        {
            SelectionElementChanged?.Invoke();
        }

        /// <summary>
        /// テキストを入力された際に受け取る関数
        /// </summary>
        /// <param name="msg"></param>
        private void TextMessageReceiver(SCMessageBase msg)
        {
            // Records one analytics event per text entry, with an empty label and value 1, before
            // notifying the view.
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_TextPut, "", 1);
            TextEditModeChanged?.Invoke();
        }

        /// <summary>
        /// エレメントモードを変化させた際に受け取る関数
        /// </summary>
        /// <param name="msg"></param>
        private void ElementModeMessageReceiver(SCMessageBase msg)
        {
            ElementModeChanged?.Invoke();
        }

        /// <summary>
        /// ズームのスケールを変えた際に受け取る
        /// </summary>
        /// <param name="msg"></param>
        private void ScaleChangeReceiver(CanvasMessage_ScaleChanged msg)
        {
            ZoomScaleChanged?.Invoke();
        }

        /// <summary>
        /// 拡大ドラッグを終了した際に受け取る関数
        /// </summary>
        /// <param name="msg"></param>
        private void EndDragZoomReceiver(CanvasMessage_ZoomEnd msg)
        {
        }

        /// <summary>
        /// テキスト編集を開始した際に受け取る関数
        /// </summary>
        /// <param name="msg"></param>
        private void BeginTextEditReceiver(TextMessage_BeginTextEdit msg)
        {
            // Starting text editing switches back to the select tool; nothing happens when no
            // manager exists.
            var selectTool = CanvasManager?.ToolManager;
            selectTool?.ChangeTool<ToolSelect>();
        }

        /// <summary>
        /// ツールを切り替えた際に受け取る関数
        /// </summary>
        /// <param name="msg"></param>
        private void ToolModeChangedReceiver(ToolMessage_Changed msg)
        {
            // ToolModeの変化に伴ってPropertyを更新
            RaisePropertyChanged(() => CanvasManager);
            // The Tool* flags are derived from ToolManager.Current, so they must be re-raised on
            // every tool change for bindings to refresh; CanvasManager is raised first for
            // bindings that read through it.
            RaisePropertyChanged(() => ToolIsSelect);
            RaisePropertyChanged(() => ToolIsMove);
            RaisePropertyChanged(() => ToolIsZoom);
            ToolModeChanged?.Invoke();
        }

        private void EndPathInputReceiver(InputPathMessage_EndInput msg)
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PathPut, "", 1);
            // The switch back to the select tool is queued on the canvas UI context instead of
            // running while the end-of-input message is still being handled.
            CanvasManager.UIContext.BeginInvoke(() =>
            {
                CanvasManager?.ToolManager?.ChangeTool<ToolSelect>();
            });
        }

        private void EndFreeHandInputReceiver(InputFreeHandMessage_EndInput msg)
        {
            gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FreehandPathPut, "", 1);
        }

        private void PerforatingErrorReceiver(ErrorMessage_Perforating msg)
        {
            CanvasManager.UIContext.BeginInvoke(() =>
            {
                // The error code is built from the message parameter and used both as the
                // analytics label and for the error dialog.
                var errorCode = CanvasWorkspaceError.GetError(msg.Param);
                gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, errorCode.ToString(), 1);
                CDI.Resolve<IMessageDialogService>().ShowError(errorCode);
            });
            // Runs immediately rather than being queued with the dialog above.
            CanvasManager.SelectionImpl.ForceUpdateSelection();
        }

        protected override void RegisterTool()
        {
            // Only the zoom tool is registered here; its bounds come from ZoomMaxValue and
            // ZoomMinValue, passed max first, then min.
            CanvasManager.ToolManager.RegistTool<ToolZoomEx>(new ToolZoomEx(CanvasManager, ZoomMaxValue, ZoomMinValue));
        }

        protected override void SetToolModeCursor()
        {
            // Cursors are bound per tool instance and state index, so the tools must already be
            // registered, including the ToolZoomEx from RegisterTool. The move tool uses the open
            // hand for index 0 and the closed hand for 1; the zoom tool uses plus for 0 and minus
            // for each of its other listed indices.
            var cursorService = Mvx.Resolve<ICursorService>();
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolSelect>(), 0, CursorKind.Select);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolMove>(), 0, CursorKind.HandOpen);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolMove>(), 1, CursorKind.HandClose);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolZoomEx>(), 0, CursorKind.ZoomPlus);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolZoomEx>(), 4, CursorKind.ZoomMinus);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolZoomEx>(), 5, CursorKind.ZoomMinus);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolZoomEx>(), 16, CursorKind.ZoomMinus);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolZoomEx>(), 17, CursorKind.ZoomMinus);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolInputText>(), 0, CursorKind.InputText);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolInputPath>(), 0, CursorKind.InputPath);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolInputFreeHand>(), 0, CursorKind.InputFreehand);
            cursorService.RegisterToolModeCursor(CanvasManager.ToolManager.GetTool<ToolInputRhinestone>(), 0, CursorKind.InputRhinestone);

            // Cursors requested by name rather than by tool state are registered separately.
            cursorService.RegisterUserCursor(CursorTypes.MoveCursor, CursorKind.Move);
            cursorService.RegisterUserCursor(CursorTypes.MovePointCursor, CursorKind.MovePoint);
            cursorService.RegisterUserCursor(CursorTypes.PathCreaterNESWResizeCursor, CursorKind.SizeNESW);
            cursorService.RegisterUserCursor(CursorTypes.PathCreaterNSResizeCursor, CursorKind.SizeNS);
            cursorService.RegisterUserCursor(CursorTypes.PathCreaterNWSEResizeCursor, CursorKind.SizeNWSE);
            cursorService.RegisterUserCursor(CursorTypes.PathCreaterWEResizeCursor, CursorKind.SizeWE);
            cursorService.RegisterUserCursor(CursorTypes.SelectionWaitCursor, CursorKind.Wait);
            cursorService.RegisterUserCursor(UISelectionCursorNames.RotateCursor, CursorKind.Rotate);
        }

        public override bool ExistSelectedObject()
        {
            // True only while the select tool is current and the selection manager holds at least
            // one item; a null selection manager makes the comparison false.
            return ToolIsSelect && CanvasManager.SelectionManager?.Count > 0;
        }

        #region event
        public event Action SelectionElementChanged;
        public event Action TextEditModeChanged;
        public event Action ElementModeChanged;
        public event Action ZoomScaleChanged;
        public event Action ToolModeChanged;
        #endregion

        #region private property
        /// <summary>
        /// Created in SetMessageReceiver and disposed in the finalizer.
        /// </summary>
        private CanvasDrawMessageReceiver canvasDrawMessageReceiver;
        private ObservableCollection<IContextMenuItemContext> contextMenuItemCollection;
        /// <summary>
        /// Both commands are built lazily by their property getters and reused afterwards.
        /// </summary>
        private PropertyBindableCommand undoCommand;
        private PropertyBindableCommand redoCommand;
        private bool contextMenuIsOpen;
        #endregion

        #region public property
        //ViewModelからView間で右クリック要素の連携をとるために拡張したもの
        public ObservableCollection<IContextMenuItemContext> ContextMenuItemCollection
        {
            get
            {
                return contextMenuItemCollection;
            }
            set
            {
                contextMenuItemCollection = value;
                // UngroupTitle is raised too because it comes from the same LayerTreeViewModel
                // that supplies the menu items.
                RaisePropertyChanged(() => ContextMenuItemCollection);
                RaisePropertyChanged(() => UngroupTitle);
            }
        }

        public string UngroupTitle
        {
            get
            {
                // Null until the layer tree exists.
                return LayerTreeViewModel?.UngroupTitle;
            }
        }

        private void RightButtonUpReceiver(SCMessageBase msg)
        {
            ContextMenuIsOpen = true;
        }

        public bool ContextMenuIsOpen
        {
            get
            {
                return contextMenuIsOpen;
            }
            set
            {
                // Notifies only on an actual change. Opening is refused while any tool other than
                // select, move or zoom is current, for example ToolInputPath, so the menu stays
                // closed; closing is always allowed.
                if (contextMenuIsOpen != value)
                {
                    if (value && !ToolIsSelect && !ToolIsMove && !ToolIsZoom)
                    {
                        return;
                    }

                    contextMenuIsOpen = value;
                    RaisePropertyChanged(() => ContextMenuIsOpen);
                }
            }
        }
        #endregion

        #region Undo/Redo command
        public PropertyBindableCommand UndoCommand
        {
            get
            {
                // Built once and cached. The undo runs inside an ExpandedKeeper over the layer
                // tree and a view-update timing range; the using blocks dispose in reverse order,
                // so the timing range ends before the keeper. CanExecute falls back to false
                // without a manager or history and is re-queried by HistoryManager_Changed.
                return undoCommand ?? (undoCommand = new PropertyBindableCommand(() =>
                {
                    using (new ExpandedKeeper(LayerTreeCollection, true))
                    {
                        using (new ViewUpdateTimingManager.ViewUpdateTimingRangeManager())
                        {
                            CanvasManager.HistoryManager.Undo();
                        }
                    }
                }, () =>
                {
                    return CanvasManager?.HistoryManager?.CanUndo ?? false;
                }));
            }
        }

        public PropertyBindableCommand RedoCommand
        {
            get
            {
                // Same structure as UndoCommand, using Redo and CanRedo.
                return redoCommand ?? (redoCommand = new PropertyBindableCommand(() =>
                {
                    using (new ExpandedKeeper(LayerTreeCollection, true))
                    {
                        using (new ViewUpdateTimingManager.ViewUpdateTimingRangeManager())
                        {
                            CanvasManager.HistoryManager.Redo();
                        }
                    }
                }, () =>
                {
                    return CanvasManager?.HistoryManager?.CanRedo ?? false;
                }));
            }

        }
        #endregion

        #region Local Commands
        private void RightButtonDownReceiver(SCMessageBase msg)
        {
        }
        #endregion

        /// <summary>
        /// テキスト編集モードに移行する
        /// </summary>
        public void EnterTextEditMode()
        {
            // Unlike the two queries below, this has no null check on CanvasManager.
            CanvasManager.TextObjectImpl.BeginTextEditMode();
        }

        /// <summary>
        /// パス編集状態にあるかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsPathEditMode()
        {
            // False while no manager or element manager exists.
            return CanvasManager?.ElementManager?.IsActive() ?? false;
        }

        /// <summary>
        /// テキスト編集状態にあるかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsTextEditMode()
        {
            return CanvasManager?.TextObjectCanvasManager?.IsEditMode ?? false;
        }

        protected override void InitializeArrangeImpl()
        {
            ArrangeImpl.Progress += onArrangeImplProgress;
            // ExecuteDone closes the indicator shown by ShowMatView and opens the result.
            ArrangeImpl.ExecuteDone += onArrangeImplExecuteDone;
        }

        protected void onArrangeImplProgress(object sender, ArrangeProgressEventArgs e)
        {
        }

        protected void onArrangeImplExecuteDone(object sender, ArrangeExecuteDoneEventArgs e)
        {
            //自動レイアウトのプログレスバー表示を辞める
            if (indicator != null)
            {
                // Clearing the field lets a later ShowMatView resolve a fresh indicator and keeps
                // a repeated ExecuteDone from dismissing the same one twice.
                indicator.Dismiss();
                indicator = null;
            }

            // With no mats produced, only the indicator is closed and no window opens.
            if (e.Mats == null || e.Mats.Count == 0)
            {
                return;
            }

            var generalWindowSerice = Mvx.Resolve<IGeneralWindowService>();
            var viewModel = new MatBaseViewModel(e.Mats, generalWindowSerice);
            // Shows the mats in a sizable modal window of 1024 by 768.
            generalWindowSerice.Show(viewModel, WindowTypes.Modal_Sizable, 1024, 768, Resources.Strings.Resources.TITLEBAR_MAT_LAYOUT);
        }

        public void ShowMatView()
        {
            // Arranges the current canvas area, then keeps the indicator in a field so
            // onArrangeImplExecuteDone can dismiss it.
            ArrangeImpl.Arrange(CanvasManager, CanvasSettingManager.Instance.GetCanvasArea(CanvasManager));
            indicator = CDI.Resolve<IIndicatorDialogService>();
            indicator.Show(Resources.Strings.Resources.LABEL_WAIT);
        }

        /// <summary>
        /// Static, so every instance shares millimetres as its base unit.
        /// </summary>
        public static readonly UnitConverter.Unit BaseUnit = UnitConverter.Unit.MM;
    }
}
