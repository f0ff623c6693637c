/*
 * Serves as the main window's root view model. It builds the canvas, property, object, control and
 * toolbar view models around one shared CanvasViewModel, and exposes the menu commands for files,
 * import and export, help links, account, app update and firmware update. Setup runs in two
 * phases: the constructor creates the children and the object list, and
 * CanvasViewModel_OnManagerInitialized later fills the key table and message receivers that need
 * the canvas manager. Opening a file from the menu, the recent list or the command line always
 * ends in AfterLoadFcmxFile. The SelectedObjectMode and ObjectShapeSelected setters and the
 * ToolModeChanged handler keep the object mode, the shape panel and the current tool in step.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using TORMENEX.Core.Model;
using TORMENEX.Core.Utils;
using TORMENEX.Core.Utils.DebugManager;
using CYROVIA;
using RenveLor.Core.Services;
using ScanCanvas;
using ScanCanvas.Fcmx;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Tiling;
using ScanCanvas.Tool;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using Strings = RenveLor.Resources.Strings.Resources;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.MvxMessages;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.Models.Canvas.Tool;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// Every child view model is given the same CanvasViewModel instance, and its CanvasManager is
	/// exposed here as Manager. Most commands below read Manager when they run, so they depend on
	/// the canvas manager having been initialized.
	/// </summary>
	public class MainViewModel : MvxViewModel, IKeyCapturableViewModel
	{
		/// <summary>
		/// Resolved once in the constructor: this one comes from the Mvx container, while the
		/// dialog and analytics services come from CDI.
		/// </summary>
		private IObjectListService objectListService;
		private IMessageDialogService messageDialogService;
		private IGoogleAnalyticsService gaService;

		public ObjectViewModel ObjectViewModelInstance { get; set; }
		public ControlViewModel ControlViewModelInstance { get; set; }
		public CanvasViewModel CanvasViewModelInstance { get; set; }
		public ToolBarViewModel ToolBarViewModelInstance { get; set; }
		public PropertyViewModelBase PropertyViewModelInstance { get; set; }

		/// <summary>
		/// Backing fields for the bindable layout properties further down; their setters raise
		/// change notifications even when the value does not change.
		/// </summary>
		private bool objectSplitterIsVisible;

		private int controlViewWidth;
		private int objectViewWidth;
		private bool controlSplitterIsVisible;

		/// <summary>
		/// Stays null until InitKeyDownBehavior runs from CanvasViewModel_OnManagerInitialized, so
		/// the key-down handler relies on that initialization having happened first.
		/// </summary>
		private KeyBehaviorManager keyBehaviorManager;

		/// <summary>
		/// createObjectList fills this from the object list service, leaving out the Canvas type.
		/// Shortcuts and the tool-change handler look entries up by Type with FirstOrDefault, so a
		/// type that is missing yields null, and the SelectedObjectMode setter treats null as
		/// clearing the mode.
		/// </summary>
		public ObservableCollection<ObjectModeDisplayObject> ObjectModeCollection { get; set; }
		/// <summary>
		/// Reads through to CanvasViewModelInstance on every access, so it reflects whatever
		/// manager the canvas view model currently holds. Members that can run before
		/// initialization use Manager?. to guard against that.
		/// </summary>
		public Manager Manager
		{
			get
			{
				return CanvasViewModelInstance.CanvasManager;
			}
		}
		public MainViewModel()
		{
			// These events are static. While history recording is prohibited (for example during
			// the point nudges in moveByDirection), view updates are paused through
			// ViewUpdateTimingManager, and they resume when the prohibition ends.
			HistoryProhibitManager.ProhibitionStarted += HistoryProhibitManager_ProhibitionStarted;
			HistoryProhibitManager.ProhibitionEnded += HistoryProhibitManager_ProhibitionEnded;
			FcmxFile.IsLoadAsync = false;
			// The new-file name is set before InitFileState subscribes to FileStateUpdated and
			// marks the state as a new file.
			FileStateManager.Instance.NewFileName = Strings.TITLE_NEW_FILE;
			InitFileState();

			// createObjectList at the end of the constructor sets ObjectShapeSelected to true,
			// which calls showObjectView(true), so this false value is overwritten again before
			// construction finishes.
			ObjectSplitterIsVisible = false;

			// Written to the field directly, so no change notification is raised for this initial
			// value.
			controlSplitterIsVisible = true;

			objectListService = Mvx.Resolve<IObjectListService>();

			messageDialogService = CDI.Resolve<IMessageDialogService>();
			gaService = CDI.Resolve<IGoogleAnalyticsService>();
			// Resolved only locally, because it is handed straight to the object and control view
			// models.
			var dockFloatWindowService = Mvx.Resolve<IDockFloatWindowService>();

			// The order matters: every later view model takes the canvas view model, the control
			// and toolbar view models also take the property view model, and the toolbar view
			// model needs the control view model as well.
			CanvasViewModelInstance = new CanvasViewModel();
			// This event starts the second setup phase, which subscribes to tool changes, fills
			// the key table and loads a file from the command line.
			CanvasViewModelInstance.OnManagerInitialized += CanvasViewModel_OnManagerInitialized;
			PropertyViewModelInstance = new PropertyViewModelBase(CanvasViewModelInstance);
			ObjectViewModelInstance = new ObjectViewModel(dockFloatWindowService, CanvasViewModelInstance);
			ControlViewModelInstance = new ControlViewModel(dockFloatWindowService, CanvasViewModelInstance, PropertyViewModelInstance);
			ToolBarViewModelInstance = new ToolBarViewModel(CanvasViewModelInstance, PropertyViewModelInstance, ControlViewModelInstance);
			// Runs last because the ObjectShapeSelected setter it triggers touches
			// ObjectViewModelInstance through showObjectView, and touches the canvas manager
			// through null-conditional calls.
			createObjectList();
		}

		private void HistoryProhibitManager_ProhibitionStarted()
		{
			ViewUpdateTimingManager.Instance.ForbidUpdate();
		}

		private void HistoryProhibitManager_ProhibitionEnded()
		{
			ViewUpdateTimingManager.Instance.AllowUpdate();
		}

		/// <summary>
		/// Detaches the handlers attached in the constructor, in InitFileState and in
		/// CanvasViewModel_OnManagerInitialized.
		/// </summary>
		~MainViewModel()
		{
			FileStateManager.Instance.FileStateUpdated -= Instance_FileStateUpdated;
			CanvasViewModelInstance.ToolModeChanged -= CanvasViewModelInstance_ToolModeChanged;
			HistoryProhibitManager.ProhibitionStarted -= HistoryProhibitManager_ProhibitionStarted;
			HistoryProhibitManager.ProhibitionEnded -= HistoryProhibitManager_ProhibitionEnded;
		}

		/// <summary>
		/// Builds the shortcut table. Each entry maps a key plus two modifier flags to a command or
		/// action, and the same key can carry different actions per flag pair: S with (true, false)
		/// saves, while S with (true, true) saves under a new name. Commands are read from their
		/// properties once, at registration. Delete and Back wrap DeleteCommand in a lambda so that
		/// its getter is evaluated again on every key press.
		/// </summary>
		private void InitKeyDownBehavior()
		{
			keyBehaviorManager = new KeyBehaviorManager();
			keyBehaviorManager.AddBehavior(SCKey.N, true, false, NewCommand);
			keyBehaviorManager.AddBehavior(SCKey.O, true, false, OpenFileCommand);
			keyBehaviorManager.AddBehavior(SCKey.S, true, true, SaveAsCommand);
			keyBehaviorManager.AddBehavior(SCKey.S, true, false, SaveCommand);
			keyBehaviorManager.AddBehavior(SCKey.E, true, false, ExportCommand);
			keyBehaviorManager.AddBehavior(SCKey.Q, true, false, QuitCommand);

			// Arrow keys nudge the selection: with the second flag clear the step is 1 unit, and
			// with it set moveByDirection multiplies the step by 10.
			keyBehaviorManager.AddBehavior(SCKey.Left, false, false, () => moveByDirection(MovingDir.Left, false));
			keyBehaviorManager.AddBehavior(SCKey.Left, false, true, () => moveByDirection(MovingDir.Left, true));
			keyBehaviorManager.AddBehavior(SCKey.Up, false, false, () => moveByDirection(MovingDir.Up, false));
			keyBehaviorManager.AddBehavior(SCKey.Up, false, true, () => moveByDirection(MovingDir.Up, true));
			keyBehaviorManager.AddBehavior(SCKey.Right, false, false, () => moveByDirection(MovingDir.Right, false));
			keyBehaviorManager.AddBehavior(SCKey.Right, false, true, () => moveByDirection(MovingDir.Right, true));
			keyBehaviorManager.AddBehavior(SCKey.Down, false, false, () => moveByDirection(MovingDir.Down, false));
			keyBehaviorManager.AddBehavior(SCKey.Down, false, true, () => moveByDirection(MovingDir.Down, true));

			keyBehaviorManager.AddBehavior(SCKey.Z, true, false, CanvasViewModelInstance.UndoCommand);
			keyBehaviorManager.AddBehavior(SCKey.Y, true, false, CanvasViewModelInstance.RedoCommand);
			keyBehaviorManager.AddBehavior(SCKey.C, true, false, CanvasViewModelInstance.LayerTreeViewModel.CopyCommand);
			keyBehaviorManager.AddBehavior(SCKey.X, true, false, CanvasViewModelInstance.LayerTreeViewModel.CutCommand);
			keyBehaviorManager.AddBehavior(SCKey.V, true, false, CanvasViewModelInstance.LayerTreeViewModel.PasteCommand);
			keyBehaviorManager.AddBehavior(SCKey.A, true, false, CanvasViewModelInstance.LayerTreeViewModel.SelectAllCommand);
			keyBehaviorManager.AddBehavior(SCKey.A, true, true, CanvasViewModelInstance.LayerTreeViewModel.SelectionClearCommand);

			// Ctrl-style number keys run the edit view model's pathfinder operations, passing the
			// kind as the parameter; key 5 runs the crop command instead.
			keyBehaviorManager.AddBehavior(SCKey.D1, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Weld));
			keyBehaviorManager.AddBehavior(SCKey.D2, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Divide));
			keyBehaviorManager.AddBehavior(SCKey.D3, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.OverlapRemove));
			keyBehaviorManager.AddBehavior(SCKey.D4, true, false, () => ControlViewModelInstance.EditViewModelInstance.PathfinderCommand.Execute(PathfinderKind.Subtract));
			keyBehaviorManager.AddBehavior(SCKey.D5, true, false, ControlViewModelInstance.EditViewModelInstance.CropCommand);
			// DeleteCommand chooses between point removal and layer deletion each time it is read,
			// so it must not be captured once at registration.
			keyBehaviorManager.AddBehavior(SCKey.Back, false, false, () => DeleteCommand.Execute());
			keyBehaviorManager.AddBehavior(SCKey.Delete, false, false, () => DeleteCommand.Execute());

			keyBehaviorManager.AddBehavior(SCKey.OemComma, true, false, CanvasViewModelInstance.LayerTreeViewModel.ShowSelectedLayerCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemComma, true, true, CanvasViewModelInstance.LayerTreeViewModel.HideSelectedLayerCommand);
			keyBehaviorManager.AddBehavior(SCKey.L, true, false, CanvasViewModelInstance.LayerTreeViewModel.LockSelectedLayerCommand);
			keyBehaviorManager.AddBehavior(SCKey.L, true, true, CanvasViewModelInstance.LayerTreeViewModel.UnlockAllLayerCommand);
			keyBehaviorManager.AddBehavior(SCKey.G, true, false, CanvasViewModelInstance.LayerTreeViewModel.GroupCommand);
			keyBehaviorManager.AddBehavior(SCKey.G, true, true, CanvasViewModelInstance.LayerTreeViewModel.UngroupCommand);

			// The bracket keys reorder layers: without the second flag they move one step, and
			// with it they bring the layers to the front or send them to the back.
			keyBehaviorManager.AddBehavior(SCKey.OemCloseBrackets, true, true, CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringToFrontCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemCloseBrackets, true, false, CanvasViewModelInstance.LayerTreeViewModel.ArrangeBringForwardCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemOpenBrackets, true, false, CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendBackwardCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemOpenBrackets, true, true, CanvasViewModelInstance.LayerTreeViewModel.ArrangeSendToBackCommand);

			keyBehaviorManager.AddBehavior(SCKey.OemPlus, true, false, ToolBarViewModelInstance.ZoomInCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemMinus, true, false, ToolBarViewModelInstance.ZoomOutCommand);
			keyBehaviorManager.AddBehavior(SCKey.R, true, false, ControlViewModelInstance.EditAreaViewModelInstance.ChangeRulerVisibleCommand);
			keyBehaviorManager.AddBehavior(SCKey.M, true, false, ControlViewModelInstance.EditAreaViewModelInstance.ChangeMatImageVisibleCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemSemicolon, true, false, ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridVisibleCommand);
			keyBehaviorManager.AddBehavior(SCKey.OemSemicolon, true, true, ControlViewModelInstance.EditAreaViewModelInstance.ChangeGridSnapCommand);

			// Unmodified letter keys pick tools. Space also selects the hand tool, but
			// ViewPreviewKeyDownHandler lets only the first Space press through and remembers the
			// previous tool, so the key-up handler can switch back.
			keyBehaviorManager.AddBehavior(SCKey.V, false, false, ToolBarViewModelInstance.PointerCommand);
			keyBehaviorManager.AddBehavior(SCKey.H, false, false, ToolBarViewModelInstance.HandCommand);
			keyBehaviorManager.AddBehavior(SCKey.Space, false, false, ToolBarViewModelInstance.HandCommand);
			keyBehaviorManager.AddBehavior(SCKey.Z, false, false, ToolBarViewModelInstance.ZoomCommand);

			// Choosing an object mode goes through the SelectedObjectMode setter, which runs
			// doObjectAction and so switches to the matching input tool.
			keyBehaviorManager.AddBehavior(SCKey.T, false, false,
				() => SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Text).FirstOrDefault());
			keyBehaviorManager.AddBehavior(SCKey.P, false, false,
				() => SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Path).FirstOrDefault());
			keyBehaviorManager.AddBehavior(SCKey.F, false, false,
				() => SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Freehand).FirstOrDefault());
			keyBehaviorManager.AddBehavior(SCKey.F2, false, false, () => CanvasViewModelInstance.LayerTreeCollection.SetLayerTextEditMode());

			// The receiver needs Manager, so it can only be built in this second phase. The begin
			// and end handlers set the flags that CanKeyBehaviorAction checks, which blocks
			// shortcuts during path input, freehand input and drag zoom.
			canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);
			canvasDrawMessageReceiver.AddReceiverWithValidation<InputPathMessage_BeginInput>(BeginPathInputReceiver, 1400);
			canvasDrawMessageReceiver.AddReceiverWithValidation<InputPathMessage_EndInput>(EndPathInputReceiver, 1401);
			canvasDrawMessageReceiver.AddReceiverWithValidation<InputFreeHandMessage_BeginInput>(BeginFreeHandInputReceiver, 1500);
			canvasDrawMessageReceiver.AddReceiverWithValidation<InputFreeHandMessage_EndInput>(EndFreeHandInputReceiver, 1501);
			canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ZoomStart>(BeginDragZoomReceiver, 506);
			canvasDrawMessageReceiver.AddReceiverWithValidation<CanvasMessage_ZoomEnd>(EndDragZoomReceiver, 507);
		}

		/// <summary>
		/// Evaluated on every read. When the element manager reports that it is active, the
		/// toolbar's RemovePointCommand is returned; otherwise the layer tree's DeleteCommand is
		/// returned.
		/// </summary>
		public PropertyBindableCommand DeleteCommand
		{
			get
			{
				if (Manager.ElementManager.IsActive() == false)
				{
					return CanvasViewModelInstance.LayerTreeViewModel.DeleteCommand;
				}
				else
				{
					return ToolBarViewModelInstance.RemovePointCommand;
				}
			}
		}

		/// <summary>
		/// Builds a unit step from the direction and scales it when shiftMove is set; for example,
		/// Left with shift gives x = -10 and y = 0. In path edit mode element points are moved, and
		/// otherwise the objects are moved through SCObjectImpl. With grid snap enabled only the
		/// direction is passed to the nearest-grid move, so x and y go unused.
		/// </summary>
		private void moveByDirection(MovingDir dir, bool shiftMove)
		{
			double x = 0.0;
			double y = 0.0;

			switch (dir)
			{
			case MovingDir.Left:
				x = -1.0;
				break;
			case MovingDir.Up:
				y = -1.0;
				break;
			case MovingDir.Right:
				x = 1.0;
				break;
			case MovingDir.Down:
				y = 1.0;
				break;
			}
			// Only the axis set by the switch is non-zero, so scaling both values affects just
			// that axis.
			x = shiftMove ? x * 10.0 : x;
			y = shiftMove ? y * 10.0 : y;

			var isPointMode = CanvasViewModelInstance.IsPathEditMode();
			bool snapEnable = CanvasSettingManager.Instance.GetGridSnapEnable(Manager);
			if (isPointMode)
			{
				if (snapEnable)
				{
					// The point move runs inside a history prohibition scope, and the prohibition
					// handlers in this class pause and resume view updates around it.
					using (new HistoryProhibitManager(Manager.HistoryManager))
					{
						Manager.ElementManager.MovePointToNearestGrid(dir);
					}
				}
				else
				{
					using (new HistoryProhibitManager(Manager.HistoryManager))
					{
						Manager.ElementManager.MoveElementPointBy(x, y, CanvasViewModel.BaseUnit);
					}
				}
			}
			else
			{
				// The object moves are not wrapped in a prohibition scope, unlike the point moves
				// above.
				if (snapEnable)
				{
					Manager.SCObjectImpl.MoveToNearestGrid(dir);
				}
				else
				{
					Manager.SCObjectImpl.MoveBy(x, y, CanvasViewModel.BaseUnit);
				}
			}
		}

		private CanvasDrawMessageReceiver canvasDrawMessageReceiver;
		/// <summary>
		/// Set and cleared by the canvas draw message handlers below, which run between the
		/// matching begin and end messages; while any of these flags is true, CanKeyBehaviorAction
		/// returns false.
		/// </summary>
		private bool isRunningPathInput;
		private bool isRunningFreeHandInput;
		private bool isRunningDragZoom;

		private void BeginPathInputReceiver(InputPathMessage_BeginInput msg)
		{
			isRunningPathInput = true;
		}

		private void EndPathInputReceiver(InputPathMessage_EndInput msg)
		{
			isRunningPathInput = false;
		}

		private void BeginFreeHandInputReceiver(InputFreeHandMessage_BeginInput msg)
		{
			isRunningFreeHandInput = true;
		}

		private void EndFreeHandInputReceiver(InputFreeHandMessage_EndInput msg)
		{
			isRunningFreeHandInput = false;
		}

		private void BeginDragZoomReceiver(CanvasMessage_ZoomStart msg)
		{
			isRunningDragZoom = true;
		}

		/// <summary>
		/// Sends an analytics event for every completed drag zoom, then clears the flag.
		/// </summary>
		private void EndDragZoomReceiver(CanvasMessage_ZoomEnd msg)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ZoomDrag, "", 1);
			isRunningDragZoom = false;
		}

		/// <summary>
		/// Holds the tool to restore when Space is released. CanvasViewModel_OnManagerInitialized
		/// sets it to the select tool, and each first Space press overwrites it.
		/// </summary>
		private ScanCanvas.IToolBase PreviousTool;

		/// <summary>
		/// True until a key-down arrives and reset on every key-up. It lets repeated key-downs from
		/// a held key be told apart from the first one.
		/// </summary>
		private bool isFirstKeyDownEvent = true;

		/// <summary>
		/// Consider a held Space: on the first key-down wasFirst is true, so the current tool is
		/// stored and the hand command runs; auto-repeated key-downs see false and return early, so
		/// PreviousTool is never overwritten with the hand tool. The flag is cleared before the
		/// blocking check, so even a blocked press counts as the first one. Because the flag is
		/// shared by all keys, pressing Space while another key is held is also ignored.
		/// </summary>
		public void ViewPreviewKeyDownHandler(object sender, SCKeyEventArgs e)
		{
			var wasFirst = isFirstKeyDownEvent;
			isFirstKeyDownEvent = false;

			if (!CanKeyBehaviorAction())
			{
				return;
			}

			if (e.Key == SCKey.Space)
			{
				if (wasFirst)
				{
					PreviousTool = Manager.ToolManager.Current;
				}
				else
				{
					return;
				}
			}

			// Looks the entry up by key and modifiers. When nothing matches, the result is null
			// and nothing runs.
			KeyBehavior keyBehavior = keyBehaviorManager.GetKeyBehaivior(e);
			keyBehavior?.Action?.Invoke();
		}

		/// <summary>
		/// Returns false while path input, freehand input or a drag zoom is in progress, or while
		/// the current tool reports a pressed input device.
		/// </summary>
		public bool CanKeyBehaviorAction()
		{
			if (isRunningPathInput || isRunningFreeHandInput || isRunningDragZoom)
			{
				return false;
			}
			if (isPressingMouse)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The current tool's input status is masked with 3; any set bit in that mask counts as
		/// pressing.
		/// </summary>
		private bool isPressingMouse
		{
			get
			{
				return (Manager.ToolManager.Current.InputDeviceStatus & 3) != 0;
			}
		}

		/// <summary>
		/// The first-key flag is reset on every release, even while a mouse button is pressed. The
		/// tool is restored only when Space is released and the hand tool (ToolMove) is still
		/// current, so a tool chosen in the meantime is left as it is.
		/// </summary>
		public void ViewPreviewKeyUpHandler(object sender, SCKeyEventArgs e)
		{
			isFirstKeyDownEvent = true;

			if (isPressingMouse)
			{
				return;
			}

			if (e.Key == SCKey.Space && Manager.ToolManager.Current is ToolMove)
			{
				setToolMode(PreviousTool);
			}
		}

		/// <summary>
		/// Maps a tool instance to the toolbar command that selects it. A null tool or any other
		/// type falls back to the pointer command, because "is" is false for null.
		/// </summary>
		private void setToolMode(IToolBase tool)
		{
			DebugManager.Instance.WriteLine("setToolMode");

			if (tool is ScanCanvas.Tool.ToolSelect)
			{
				ToolBarViewModelInstance.PointerCommand.Execute();
			}
			else if (tool is ToolMove)
			{
				ToolBarViewModelInstance.HandCommand.Execute();
			}
			else if (tool is ToolZoomEx)
			{
				ToolBarViewModelInstance.ZoomCommand.Execute();
			}
			else
			{
				ToolBarViewModelInstance.PointerCommand.Execute();
			}
		}

		/// <summary>
		/// Each command below is built on its first read and cached in its field, so bindings and
		/// the key table all share one instance.
		/// </summary>
		private PropertyBindableCommand openFileCommand;
		public PropertyBindableCommand OpenFileCommand
		{
			get
			{
				return openFileCommand ??
					(openFileCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Open, "", 1);

						SelectAndLoadFcmxFile();
					}));
			}
		}

		private void ShowFailedToLoadFileErrorMessage()
		{
			messageDialogService.ShowError(ErrorCode.E11008);
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E11008.ToString(), 1);
		}

		/// <summary>
		/// Only three load results are handled: a load failure and a missing perforating activation
		/// each show their own error, and success resets history and zoom. Any other result value
		/// passes without any action.
		/// </summary>
		private void AfterLoadFcmxFile(FcmxManager.FileLoadError result)
		{
			if (result == FcmxManager.FileLoadError.FailedToLoadFile)
			{
				ShowFailedToLoadFileErrorMessage();
			}
			else if (result == FcmxManager.FileLoadError.PerforatingNotActivated)
			{
				messageDialogService.ShowError(ErrorCode.E95001);
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E95001.ToString(), 1);
			}
			else if (result == FcmxManager.FileLoadError.Success)
			{
				InitApplicationState();
			}
		}

		/// <summary>
		/// Unlike LoadFcmxFile, no ApplicationManager.CanClose check is made here before
		/// SelectAndLoadFile is called.
		/// </summary>
		private void SelectAndLoadFcmxFile()
		{
			var result = FcmxManager.Instance.SelectAndLoadFile(Manager);
			AfterLoadFcmxFile(result);
		}

		/// <summary>
		/// Used by the recent-files items. When CanClose returns false, nothing is loaded and no
		/// error is shown.
		/// </summary>
		public void LoadFcmxFile(string path)
		{
			if (ApplicationManager.Instance.CanClose())
			{
				var result = FcmxManager.Instance.LoadFile(Manager, path);
				AfterLoadFcmxFile(result);
			}
		}

		private PropertyBindableCommand newCommand;
		public PropertyBindableCommand NewCommand
		{
			get
			{
				return newCommand ??
					(newCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_New, "", 1);

						// The current document must be closable first. The canvas is then
						// recreated with an empty name, the state is marked as a new file with no
						// path, and history and zoom are reset.
						if (ApplicationManager.Instance.CanClose())
						{
							Manager.CreateNew("");
							FileStateManager.Instance.SetFileState(true, null);
							InitApplicationState();
						}
					}));
			}
		}

		/// <summary>
		/// Clearing history means undo cannot reach back into the previous document. The mat scale
		/// is then fitted to the screen.
		/// </summary>
		private void InitApplicationState()
		{
			ClearHistory();
			CanvasSettingManager.Instance.FitMatScaleToScreen(Manager);
		}

		private void InitFileState()
		{
			FileStateManager.Instance.FileStateUpdated += Instance_FileStateUpdated;
			FileStateManager.Instance.SetFileState(true, null);
		}

		/// <summary>
		/// Keeps the title, the recent files menu and other listeners in sync with each file state
		/// change, by publishing FileStateUpdatedMessage through the Mvx messenger.
		/// </summary>
		private void Instance_FileStateUpdated()
		{
			UpdateWindowTitle();
			RaisePropertyChanged(() => RecentFilesCollection);
			Mvx.Resolve<IMvxMessenger>().Publish(new FileStateUpdatedMessage(this));
		}

		private void ClearHistory()
		{
			Manager.HistoryManager.Clear();
		}

		private void UpdateWindowTitle()
		{
			// Produces, for example, "Sample - " followed by the application name for a file named
			// Sample, with " (beta)" appended on beta builds.
			string beta = CDI.Resolve<IApplicationEnvironmentService>().IsBetaVersion() ? " (beta)" : "";
			string title = FileStateManager.Instance.CurrentFileNameWithoutExtension + " - " + Strings.APP_APPLICATION_NAME + beta;
			Mvx.Resolve<IMainWindowService>().SetMainWindowTitle(title);
		}

		/// <summary>
		/// A new list is built on every read and the stored order is reversed, so stored entries
		/// [a.fcmx, b.fcmx] are shown as b.fcmx, a.fcmx. Each item shows only the file name and
		/// gets its own command, which captures the full path. Before loading, that command checks
		/// that the file exists and shows error E11009 when it does not.
		/// </summary>
		public List<RecentFilesMenuItem> RecentFilesCollection
		{
			get
			{
				return ((IEnumerable<string>)ApplicationSettingManager.Instance.Setting.RecentFiles).Reverse()
					.Select(path => new RecentFilesMenuItem(Path.GetFileName(path), path,
						new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Open_Recent, "", 1);

						if(!Mvx.Resolve<IFileService>().ExistFile(path))
						{
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E11009.ToString(), 1);
							messageDialogService.ShowError(ErrorCode.E11009);
							return;
						}

						LoadFcmxFile(path);
					}), true)).ToList();
			}
		}

		private PropertyBindableCommand saveCommand;
		public PropertyBindableCommand SaveCommand
		{
			get
			{
				return saveCommand ??
					(saveCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Save, "", 1);

						// A document that has never been saved asks for a location; otherwise it
						// is written back to the current path without a dialog.
						if (FileStateManager.Instance.IsNewCreate)
						{
							FcmxManager.Instance.SelectAndSaveFile(Manager);
						}
						else
						{
							FcmxManager.Instance.SaveFile(Manager, FileStateManager.Instance.CurrentFilePath);
						}
					}));
			}
		}

		private PropertyBindableCommand saveAsCommand;
		public PropertyBindableCommand SaveAsCommand
		{
			get
			{
				return saveAsCommand ??
					(saveAsCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SaveAs, "", 1);
						FcmxManager.Instance.SelectAndSaveFile(Manager);
					}));
			}
		}

		private PropertyBindableCommand importCommand;
		public PropertyBindableCommand ImportCommand
		{
			get
			{
				return importCommand ??
					(importCommand = new PropertyBindableCommand(() => {
						// The import commands switch to the select tool before they start.
						Manager.ToolManager.ChangeTool<ToolSelect>();
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportImage, "", 1);
						ImportManager.Instance.SelectAndLoadFile(Manager);
					}));
			}
		}

		private PropertyBindableCommand importFcmFromMachineCommand;
		public PropertyBindableCommand ImportFcmFromMachineCommand
		{
			get
			{
				return importFcmFromMachineCommand ??
					(importFcmFromMachineCommand = new PropertyBindableCommand(() => {
						Manager.ToolManager.ChangeTool<ToolSelect>();
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportFCMFromMachine, "", 1);
						FcmManager.Instance.DownloadAndLoadFCM(Manager);
					}));
			}
		}

		private PropertyBindableCommand importScanDataFromMachineCommand;
		public PropertyBindableCommand ImportScanDataFromMachineCommand
		{
			get
			{
				return importScanDataFromMachineCommand ??
					(importScanDataFromMachineCommand = new PropertyBindableCommand(() => {
						Manager.ToolManager.ChangeTool<ToolSelect>();
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportScanDataFromMachine, "", 1);
						FcmManager.Instance.DownloadAndLoadScanData(Manager);
					}));
			}
		}

		private PropertyBindableCommand exportCommand;
		public PropertyBindableCommand ExportCommand
		{
			get
			{
				return exportCommand ??
					(exportCommand = new PropertyBindableCommand(() => {
						// A null result from CreateTempFCM skips the export dialog silently.
						var file = FcmManager.Instance.CreateTempFCM(Manager);
						if (file != null)
						{
							Mvx.Resolve<IBaseDialogService>().ShowExportDialog(file);
						}
					}));
			}
		}

		private PropertyBindableCommand<PDFExportMode> exportPDFCommand;
		public PropertyBindableCommand<PDFExportMode> ExportPDFCommand
		{
			get
			{
				return exportPDFCommand ??
					(exportPDFCommand = new PropertyBindableCommand<PDFExportMode>(mode => {
						// PDF export is refused with error E10008 when the roll feeder setting is
						// on. Otherwise the selection is cleared before the save dialog opens.
						if (CanvasSettingManager.Instance.IsRollFeeder(Manager))
						{
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E10008.ToString(), 1);
							messageDialogService.ShowError(ErrorCode.E10008);
							return;
						}
						Manager.SelectionImpl.ClearSelection();
						PDFManager.Instance.SelectAndSaveFile(Manager, mode);
					}));
			}
		}

		private PropertyBindableCommand quitCommand;
		public PropertyBindableCommand QuitCommand
		{
			get
			{
				return quitCommand ??
					(quitCommand = new PropertyBindableCommand(() => {
						// Closes the main window directly and sends no analytics event.
						Mvx.Resolve<IMainWindowService>().Close();
					}));
			}
		}

		private PropertyBindableCommand aboutCommand;
		public PropertyBindableCommand AboutCommand
		{
			get
			{
				return aboutCommand ??
					(aboutCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_About, "", 1);
						Mvx.Resolve<IBaseDialogService>().ShowAboutDialog();
					}));
			}
		}

		private PropertyBindableCommand guidanceCommand;
		public PropertyBindableCommand GuidanceCommand
		{
			get
			{
				return guidanceCommand ??
					(guidanceCommand = new PropertyBindableCommand(() => {
						Mvx.Resolve<TORMENEX.Core.Services.IGuidanceDialogService>().ShowWindow();
					}));
			}
		}

		private PropertyBindableCommand licenseCommand;
		public PropertyBindableCommand LicenseCommand
		{
			get
			{
				return licenseCommand ??
					(licenseCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_License, "", 1);
						Mvx.Resolve<IBaseDialogService>().ShowLicenseDialog();
					}));
			}
		}

		private PropertyBindableCommand proxyCommand;
		public PropertyBindableCommand ProxyCommand
		{
			get
			{
				return proxyCommand ??
					(proxyCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ProxySetting, "", 1);
						CDI.Resolve<IProxyDialogService>().ShowProxyDialog();
					}));
			}
		}

		private PropertyBindableCommand quickReferenceGuidCommand;
		public PropertyBindableCommand QuickReferenceGuidCommand
		{
			get
			{
				return quickReferenceGuidCommand ??
					(quickReferenceGuidCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineQRG, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetQRGURL());
					}));
			}
		}

		private PropertyBindableCommand helpRhinestoneCommand;
		public PropertyBindableCommand HelpRhinestoneCommand
		{
			get
			{
				return helpRhinestoneCommand ??
					(helpRhinestoneCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineHelpRhinestone, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpRhinestoneURL());
					}));
			}
		}

		private PropertyBindableCommand helpStickerCommand;
		public PropertyBindableCommand HelpStickerCommand
		{
			get
			{
				return helpStickerCommand ??
					(helpStickerCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineHelpSticker, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpStickerURL());
					}));
			}
		}

		private PropertyBindableCommand helpEITCommand;
		public PropertyBindableCommand HelpEITCommand
		{
			get
			{
				return helpEITCommand ??
					(helpEITCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineHelpEIT, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpEITURL());
					}));
			}
		}

		private PropertyBindableCommand helpRollFeederCommand;
		public PropertyBindableCommand HelpRollFeederCommand
		{
			get
			{
				return helpRollFeederCommand ??
					(helpRollFeederCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineHelpRollFeeder, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpRollFeederURL());
					}));
			}
		}

		private PropertyBindableCommand helpPerforatingCommand;
		public PropertyBindableCommand HelpPerforatingCommand
		{
			get
			{
				return helpPerforatingCommand ??
					(helpPerforatingCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineHelpPerforating, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpPerforatingURL());
					}));
			}
		}

		private PropertyBindableCommand helpPrintToCutCommand;
		public PropertyBindableCommand HelpPrintToCutCommand
		{
			get
			{
				// This command and HelpVBKCommand open their pages without sending an analytics
				// event.
				return helpPrintToCutCommand ??
					(helpPrintToCutCommand = new PropertyBindableCommand(() => CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpPrintToCutURL())));
			}
		}

		private PropertyBindableCommand helpVBKCommand;
		public PropertyBindableCommand HelpVBKCommand
		{
			get
			{
				return helpVBKCommand ??
					(helpVBKCommand = new PropertyBindableCommand(() => CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetHelpVBKURL())));
			}
		}

		private PropertyBindableCommand videoTutorialCommand;
		public PropertyBindableCommand VideoTutorialCommand
		{
			get
			{
				return videoTutorialCommand ??
					(videoTutorialCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_OnlineVideo, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetVideoTutorialURL());
					}));
			}
		}

		private PropertyBindableCommand supportPageCommand;
		public PropertyBindableCommand SupportPageCommand
		{
			get
			{
				return supportPageCommand ??
					(supportPageCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SupportPage, "", 1);
						CDI.Resolve<IApplicationEnvironmentService>().ShowURL(URLUtil.GetSupportURL());
					}));
			}
		}

		private PropertyBindableCommand<HelpURLType> helpURLCommand;
		/// <summary>
		/// ヘルプメニューのURLを種類ごとのコマンドで表示する
		/// </summary>
		public PropertyBindableCommand<HelpURLType> HelpURLCommand
		{
			get
			{
				// Execute and CanExecute both go through getHelpURLCommand. A type without a
				// mapping gives null, so Execute does nothing and CanExecute returns false.
				return helpURLCommand ??
					(helpURLCommand = new PropertyBindableCommand<HelpURLType>(
						type => getHelpURLCommand(type)?.Execute(),
						type => getHelpURLCommand(type)?.CanExecute() ?? false));
			}
		}

		/// <summary>
		/// Maps each help link type to its cached command; unmapped values return null.
		/// </summary>
		private PropertyBindableCommand getHelpURLCommand(HelpURLType type)
		{
			switch (type)
			{
				case HelpURLType.QRG: return QuickReferenceGuidCommand;
				case HelpURLType.VideoTutorial: return VideoTutorialCommand;
				case HelpURLType.Support: return SupportPageCommand;
				case HelpURLType.Rhinestone: return HelpRhinestoneCommand;
				case HelpURLType.Sticker: return HelpStickerCommand;
				case HelpURLType.EIT: return HelpEITCommand;
				case HelpURLType.RollFeeder: return HelpRollFeederCommand;
				case HelpURLType.Perforating: return HelpPerforatingCommand;
				case HelpURLType.PrintToCut: return HelpPrintToCutCommand;
				case HelpURLType.VBK: return HelpVBKCommand;
				default: return null;
			}
		}

		private PropertyBindableCommand languageSettingCommand;
		public PropertyBindableCommand LanguageSettingCommand
		{
			get
			{
				return languageSettingCommand ??
					(languageSettingCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_LanguageSetting, "", 1);
						Mvx.Resolve<IBaseDialogService>().ShowLanguageSettingDialog();
					}));
			}
		}

		private PropertyBindableCommand signOutCommand;
		public PropertyBindableCommand SignOutCommand
		{
			get
			{
				return signOutCommand ??
					(signOutCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Signout, "", 1);
						Mvx.Resolve<IBaseDialogService>().ShowAuthentificationInformationDialog();
					}));
			}
		}

		private PropertyBindableCommand accountCommand;
		public PropertyBindableCommand AccountCommand
		{
			get
			{
				return accountCommand ??
					(accountCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_AccountSetting, "", 1);

						var webViewService = Mvx.Resolve<IWebViewDialogService>();
						var vm = new AccountManagementDialogViewModel();
						// Activation info is refreshed only when the account dialog returns true.
						if (webViewService.ShowAccountManageDialog(vm))
						{
							updateActivationInfo();
						}
					}));
			}
		}

		private PropertyBindableCommand updateAccountInfoCommand;
		public PropertyBindableCommand UpdateAccountInfoCommand
		{
			get
			{
				return updateAccountInfoCommand ??
					(updateAccountInfoCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_AccountSetting, "", 1);
						updateActivationInfo();
					}));
			}
		}

		/// <summary>
		/// The result tuple carries the HTTP outcome, the service result and the activation data.
		/// Only when both outcomes succeed is the data applied: it is stored in the background
		/// without being awaited when SaveAuthInfo is set, and applied at once through
		/// SetActivateInfo. The warning check runs in every case.
		/// </summary>
		private void updateActivationInfo()
		{
			var result = CanvasAccessUtil.CheckAccessaryInfo(CanvasAccessUtil.AccessCode);

			if (result.Item1 == HttpErrorKind.Success && result.Item2 == CanvasResult.Success)
			{
				if (ApplicationSettingManager.Instance.Setting.SaveAuthInfo)
				{
					var protectedDataService = CDI.Resolve<IProtectedDataService>();
					Task.Run(async delegate 
					{
						var userID = ApplicationSettingManager.Instance.Setting.CanvasUser;
						await CanvasAccessUtil.updateAccessaryInfo(protectedDataService, result.Item3, userID);
					});
				}
				CanvasAccessUtil.SetActivateInfo(result.Item3);
			}

			ShowActivationInfoMessageDialog(result.Item1, result.Item2);
		}

		/// <summary>
		/// Shows warning N00001 only when either outcome failed; success shows nothing.
		/// </summary>
		private void ShowActivationInfoMessageDialog(HttpErrorKind kind, CanvasResult canvasErrorCode)
		{
			var gaServiceLocal = CDI.Resolve<IGoogleAnalyticsService>();
			if (kind != HttpErrorKind.Success || canvasErrorCode != CanvasResult.Success)
			{
				messageDialogService.ShowWarning(ErrorCode.N00001);
			}
		}

		private PropertyBindableCommand stickerCommand;
		public PropertyBindableCommand StickerCommand
		{
			get
			{
				return stickerCommand ??
					(stickerCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PrintableSticker, "", 1);
						Mvx.Resolve<IBaseDialogService>().ShowStickerDialog();
					}));
			}
		}

		private PropertyBindableCommand tilingCommand;
		public PropertyBindableCommand TilingCommand
		{
			get
			{
				return tilingCommand ??
					(tilingCommand = new PropertyBindableCommand(() => {
						// Every rule that could block tiling is checked first, and each failure
						// reports its own error.
						if (!CheckTilingAvailable())
						{
							return;
						}
						Mvx.Resolve<IBaseDialogService>().ShowTilingSettingDialog(CanvasViewModelInstance);
					}));
			}
		}

		/// <summary>
		/// The checks run in order and stop at the first failure: visible align marks give E10100;
		/// then the first free-form object that is a rhinestone gives E10101, or a pierce object
		/// gives E10102; then bounds wider or taller than the tiling maximum, converted to SC
		/// units, give E10010. Finally the FCM check runs. When it has no errors, warning W10008 is
		/// dropped before the rest are shown, and tiling is allowed when only warnings remain.
		/// </summary>
		private bool CheckTilingAvailable()
		{
			if (Manager.CanvasManager.AlignMarkActuallyVisible)
			{
				messageDialogService.ShowError(ErrorCode.E10100);
				return false;
			}

			foreach (var item in Manager.GetAllObjects<IFreeForm>())
			{
				if (item.IsRhinestone)
				{
					messageDialogService.ShowError(ErrorCode.E10101);
					return false;
				}
				else if (item.IsPierce)
				{
					messageDialogService.ShowError(ErrorCode.E10102);
					return false;
				}
			}

			var bounds = TileSetting.GetBoundsForFcm(Manager);
			if (bounds.Width > UnitManager.Instance.ConvertUnitToSC(UnitManager.Instance.TilingAreaWidthMaxValue) ||
				bounds.Height > UnitManager.Instance.ConvertUnitToSC(UnitManager.Instance.TilingAreaHeightMaxValue))
			{
				messageDialogService.ShowError(ErrorCode.E10010);
				return false;
			}

			var returnValue = new ScanCanvas.Fcmx.FcmxFile(Manager).CheckFcm();
			if (returnValue.Errors.Count == 0)
			{
				returnValue.Warnings.Remove(FcmExportReturnValue.WarningCode.W10008);
			}
			FcmManager.Instance.ShowToFCMErrors(returnValue);
			return returnValue.Errors.Count == 0;
		}

		/// <summary>
		/// These activation flags are computed on each read; RaiseAllPropertiesChanged in
		/// CanvasViewModel_OnManagerInitialized refreshes them all.
		/// </summary>
		public bool ActivatedSticker { get { return CanvasAccessUtil.ActivatedSticker; } }
		public bool ActivatedWeedingBox {
			get
			{
				return ControlViewModelInstance.EditViewModelInstance.ShouldEnableForWeedingBox;
			}
		}
		/// <summary>
		/// PDF export shares the print-to-cut activation, and print-to-cut also requires support
		/// reported by ISupportFunctionService.
		/// </summary>
		public bool ActivatedExportPDF { get { return ActivatedPrintToCut; } }
		public bool ActivatedPrintToCut { get { return CanvasAccessUtil.ActivatedPrintToCut && CDI.Resolve<ISupportFunctionService>().IsPrintToCutSupported(); } }
		public bool ActivatedPerforating { get { return CanvasAccessUtil.ActivatedPerforating; } }
		/// <summary>
		/// Tiling availability follows the vinyl blade activation.
		/// </summary>
		public bool ActivatedTiling { get { return CanvasAccessUtil.ActivatedVinylBlade; } }
		public bool ActivatedPremiumMenu {
			get
			{
				// The premium menu is enabled if any one of sticker, print-to-cut or tiling is
				// activated; perforating is not included.
				return ActivatedSticker || ActivatedPrintToCut || ActivatedTiling;
			}
		}

		private PropertyBindableCommand appUpdateCommand;
		public PropertyBindableCommand AppUpdateCommand
		{
			get
			{
				return appUpdateCommand ??
					(appUpdateCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CheckVersion, "", 1);

						// A null version entry (Item2) means the check failed, and the error comes
						// from Item1. An Unknown error code is replaced with E00009, so the user
						// always sees a specific code.
						var appVersion = CanvasAccessUtil.CheckServerAppVersion();
						bool doUpdate = false;
						if (appVersion.Item2 != null)
						{
							bool isLatestVersion = !VersionUtil.IsNewerUpdaterAvailable(appVersion.Item2.version);

							var loginService = CDI.Resolve<ILoginService>();
							// The dialog returns whether to update and the new "always check"
							// choice. The setting is saved in the background without waiting,
							// before any download starts.
							var result = loginService.ShowUpdateDialog(false, isLatestVersion);
							doUpdate = result.Item1;
							ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate = result.Item2;
							Task.Run(async () => await ApplicationSettingManager.Instance.SaveSettingAsync());

							if (doUpdate)
							{
								gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Update, "", 1);

								string installerPath = "";
								// A failed download has already shown its error, so the command
								// just stops.
								if (!downloadInstaller(appVersion.Item2, ref installerPath))
								{
									return;
								}
								launchInstaller(installerPath);
							}
						}
						else
						{
							var errorCode = appVersion.Item1.GetAppErrorCode();
							if (errorCode == ErrorCode.Unknown)
							{
								errorCode = ErrorCode.E00009;
							}
							messageDialogService.ShowError(errorCode);
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, errorCode.ToString(), 1);
						}
					}));
			}
		}

		/// <summary>
		/// Saves the installer into the application setting folder under the name the AppFile
		/// provides. On an HTTP failure the error is shown, false is returned and installerPath is
		/// left unchanged.
		/// </summary>
		private bool downloadInstaller(AppFile appFile, ref string installerPath)
		{
			var savePath = Path.Combine(
				CDI.Resolve<IApplicationEnvironmentService>().GetApplicationSettingPath(),
				appFile.GetInstallerFileName()
			);
			var httpErrorKind = CanvasAccessUtil.DownloadInstaller(appFile.href, savePath);
			if (httpErrorKind != HttpErrorKind.Success)
			{
				messageDialogService.ShowError(httpErrorKind.GetAppErrorCode());
				return false;
			}
			installerPath = savePath;
			return true;
		}

		private void launchInstaller(string path)
		{
			// When the current document cannot be closed, the downloaded installer is deleted and
			// the update is dropped.
			if (!CanvasViewModelInstance.CanCloseFile())
			{
				CDI.Resolve<IApplicationEnvironmentService>().RemoveFileIfExists(path);
				return;
			}

			// The close check is removed from ApplicationManager, so the window close that follows
			// does not run it a second time.
			ApplicationManager.Instance.CanCloseFunction -= CanvasViewModelInstance.CanCloseFile;
			CDI.Resolve<IApplicationEnvironmentService>().LaunchInstaller(path);
			Mvx.Resolve<IMainWindowService>().Close();
		}

		private PropertyBindableCommand firmwareUpdateCommand;
		public PropertyBindableCommand FirmwareUpdateCommand
		{
			get
			{
				return firmwareUpdateCommand ??
					(firmwareUpdateCommand = new PropertyBindableCommand(() => {
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_CheckMachineUpdate, "", 1);

						// Each step must succeed before the next one runs: USB status, server
						// status, update availability, then user confirmation. Every failure shows
						// its own message and stops.
						var updater = new FirmwareUpdater();

						var transferStatus = updater.UpdateFirmwareStatus();
						if (transferStatus != TransferStatus.Success)
						{
							messageDialogService.ShowUsbTransferError(transferStatus, TransferKind.Firmware);
							return;
						}
						var errorCode = updater.UpdateServerStatus();
						if (errorCode != HttpErrorKind.Success)
						{
							messageDialogService.ShowError(errorCode.GetAppErrorCode());
							return;
						}
						if (!updater.CanUpdate())
						{
							messageDialogService.Show(new MessageData(MessageDialogType.Information, Strings.MESSAGE_TITLE_FIRM_UPDATE, Strings.MESSAGE_BODY_FIRM_UP_TO_DATE));
							return;
						}
						if (messageDialogService.ShowQuestion(Strings.MESSAGE_TITLE_FIRM_UPDATE, Strings.MESSAGE_BODY_FIRM_UPDATE_EXIST))
						{
							// The question dialog is dismissed before the update starts.
							messageDialogService.Dismiss();
							updateFirmware(updater);
						}
					}));
			}
		}

		public PropertyBindableCommand endTextEditCommand;
		/// <summary>
		/// Ends text editing on the canvas through the text object canvas manager.
		/// </summary>
		public PropertyBindableCommand EndTextEditCommand => endTextEditCommand ??
			(endTextEditCommand = new PropertyBindableCommand(() => Manager.TextObjectCanvasManager.EndTextEdit()));

		/// <summary>
		/// The server result is checked before the USB transfer result, so a server error is
		/// reported even if the transfer status also failed.
		/// </summary>
		private void updateFirmware(FirmwareUpdater updater)
		{
			var result = updater.Update();
			if (result.Item1 != HttpErrorKind.Success)
			{
				messageDialogService.ShowError(result.Item1.GetAppErrorCode());
				return;
			}
			if (result.Item2 != TransferStatus.Success)
			{
				messageDialogService.ShowUsbTransferError(result.Item2, TransferKind.Firmware);
				return;
			}

			messageDialogService.Show(new MessageData(
				MessageDialogType.Checkmark, Strings.LABEL_USB_TRANSFER_FIRM_SUCCESS_TITLE, Strings.LABEL_USB_TRANSFER_FIRM_SUCCESS_BODY));
		}

		/// <summary>
		/// Second setup phase, run once the canvas manager exists. Tool-change tracking starts,
		/// every binding is refreshed now that Manager is valid, and PreviousTool defaults to the
		/// select tool. The contents catalog opens automatically when the launch is online and the
		/// feature is supported. The news dialog is queued on the UI context rather than shown
		/// inline. Finally the shortcuts are built and a file given on the command line is loaded.
		/// </summary>
		private void CanvasViewModel_OnManagerInitialized()
		{
			CanvasViewModelInstance.ToolModeChanged += CanvasViewModelInstance_ToolModeChanged;
			this.RaiseAllPropertiesChanged();

			PreviousTool = Manager.ToolManager.GetTool<ScanCanvas.Tool.ToolSelect>();

			if (!CanvasAccessUtil.IsOfflineLaunch && CDI.Resolve<ISupportFunctionService>().IsContentsCatalogSupported())
			{
				ContentsCatalogSelected = true;
			}

			Manager.UIContext.BeginInvoke(() => NewsDataManager.Instance.TryShowNewsDialog());
			InitKeyDownBehavior();
			LoadInitializeFileIfNeeded();
		}

		/// <summary>
		/// Keeps the object mode in step with the current tool. When the chosen entry differs from
		/// the current one, the setter also runs doObjectAction, which clears the selection and
		/// changes to the same tool type again. Image trace and file import are not tools, so the
		/// last branch leaves those modes in place and clears every other mode.
		/// </summary>
		private void CanvasViewModelInstance_ToolModeChanged()
		{
			if (Manager.ToolManager.Current is ToolInputText)
			{
				SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Text).FirstOrDefault();
			}
			else if (Manager.ToolManager.Current is ToolInputPath)
			{
				SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Path).FirstOrDefault();
			}
			else if (Manager.ToolManager.Current is ToolInputFreeHand)
			{
				SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Freehand).FirstOrDefault();
			}
			else if (Manager.ToolManager.Current is ToolInputRhinestone)
			{
				SelectedObjectMode = ObjectModeCollection.Where(e => e.Type == ObjectTypes.Rhinestone).FirstOrDefault();
			}
			else if (SelectedObjectMode?.Type != ObjectTypes.ImageTrace && SelectedObjectMode?.Type != ObjectTypes.FileImport)
			{
				SelectedObjectMode = null;
			}
		}

		/// <summary>
		/// Blocks on the asynchronous existence check. A missing file is skipped without a message,
		/// and no CanClose check is made.
		/// </summary>
		private void LoadInitializeFileIfNeeded()
		{
			string[] args = CDI.Resolve<IApplicationEnvironmentService>().GetCommandLineArgs();
			string filePath = GetInitialFilePath(args);
			if (filePath != string.Empty)
			{
				if (CYROVIA.FileIO.FileExistsAsync(filePath).Result)
				{
					var result = FcmxManager.Instance.LoadFile(Manager, filePath);
					AfterLoadFcmxFile(result);
				}
			}
		}

		/// <summary>
		/// Uses the element at index 1, so the first element is skipped; for example ["app",
		/// "x.fcmx"] gives "x.fcmx". With fewer than two elements the result is the empty string,
		/// which means no file.
		/// </summary>
		private string GetInitialFilePath(string[] args)
		{
			if (args.Length >= 2)
			{
				return args[ 1 ];
			}
			return string.Empty;
		}

		/// <summary>
		/// Leaves out the Canvas type. Setting SelectedObjectMode to null is a no-op on the first
		/// call, because the setter ignores equal values. Setting ObjectShapeSelected to true shows
		/// the object view and resets the tool through null-safe calls.
		/// </summary>
		private void createObjectList()
		{
			var objectList = objectListService.GetObjectList();
			ObjectModeCollection = new ObservableCollection<ObjectModeDisplayObject>();
			foreach (var objectType in objectList)
			{
				if (objectType != ObjectTypes.Canvas)
				{
					ObjectModeCollection.Add(objectListService.GetObjectDisplayObject(objectType));
				}
			}

			SelectedObjectMode = null;
			ObjectShapeSelected = true;
			ObjectShapeEnabled = true;
		}

		/// <summary>
		/// The drawing modes clear the selection and then switch to their input tool. File import
		/// and image trace are one-shot actions: they switch to the select tool, open their dialog,
		/// then deselect every entry and reset SelectedObjectMode, so the same entry can be chosen
		/// again despite the setter's equality check. Types not listed here do nothing.
		/// </summary>
		private void doObjectAction(ObjectModeDisplayObject obj)
		{
			var objectType = obj.Type;
			switch (objectType)
			{
			case ObjectTypes.Text:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Text, "", 1);
				Manager.SelectionImpl.ClearSelection();
				Manager.ToolManager.ChangeTool<ToolInputText>();
				return;
			case ObjectTypes.FileImport:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImportImageFile, "", 1);
				Manager.ToolManager.ChangeTool<ToolSelect>();
				openWindowFunction(ObjectTypes.FileImport);
				foreach(var item in ObjectModeCollection)
				{
					item.IsSelected = false;
				}
				SelectedObjectMode = null;
				return;
			case ObjectTypes.ImageTrace:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ImageTrace, "", 1);
				Manager.ToolManager.ChangeTool<ToolSelect>();
				openWindowFunction(ObjectTypes.ImageTrace);
				foreach (var item in ObjectModeCollection)
				{
					item.IsSelected = false;
				}
				SelectedObjectMode = null;
				return;
			case ObjectTypes.Path:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Path, "", 1);
				Manager.SelectionImpl.ClearSelection();
				Manager.ToolManager.ChangeTool<ToolInputPath>();
				return;
			case ObjectTypes.Freehand:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_FreehandPath, "", 1);
				Manager.SelectionImpl.ClearSelection();
				Manager.ToolManager.ChangeTool<ToolInputFreeHand>();
				return;
			case ObjectTypes.Rhinestone:
				gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PlaceRhinestone, "", 1);
				Manager.SelectionImpl.ClearSelection();
				Manager.ToolManager.ChangeTool<ToolInputRhinestone>();
				return;
			}
		}
		/// <summary>
		/// Only the Text type enters text edit mode; other types are ignored.
		/// </summary>
		private void enterTextInsertMode(ObjectTypes type)
		{
			if (type == ObjectTypes.Text)
			{
				CanvasViewModelInstance.EnterTextEditMode();
			}
		}

		private void openWindowFunction(ObjectTypes type)
		{
			switch (type)
			{
			case ObjectTypes.FileImport:
				ImportManager.Instance.SelectAndLoadFile(Manager);
				break;
			case ObjectTypes.ImageTrace:
				Mvx.Resolve<IBaseDialogService>().ShowImageTraceFileSelectDialog(CanvasViewModelInstance);
				break;
			}
		}

		/// <summary>
		/// The object view and its splitter are always shown or hidden together.
		/// </summary>
		private void showObjectView(bool isVisible)
		{
			ObjectViewModelInstance.IsVisible = isVisible;
			ObjectSplitterIsVisible = isVisible;
		}

		/// <summary>
		/// Floating hides the docked object view and disables and deselects the shape panel, which
		/// also clears the object mode. Docking sets ObjectShapeSelected to true, and that setter
		/// clears the mode, ends text editing and selects the select tool.
		/// </summary>
		private void floatObjectView(bool isFloat)
		{
			showObjectView(!isFloat);

			ObjectShapeEnabled = !isFloat;
			ObjectShapeSelected = !isFloat;

			if (isFloat)
			{
				SelectedObjectMode = null;
			}
		}

		/// <summary>
		/// The analytics category comes from the object view's selected category, so that category
		/// must be set when this runs.
		/// </summary>
		private void OnFloatObjectView()
		{
			gaService.TrackEvent(GoogleAnalyticsExtension.GetSelectedObjectCategory(ObjectViewModelInstance.SelectedCategory.Type), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Float, 1);

			floatObjectView(true);
		}

		private void OnDockObjectView()
		{
			gaService.TrackEvent(GoogleAnalyticsExtension.GetSelectedObjectCategory(ObjectViewModelInstance.SelectedCategory.Type), GoogleAnalyticsConsts.GAAction_FloatDock, GoogleAnalyticsConsts.GALabel_Dock, 1);
			floatObjectView(false);
		}

		/// <summary>
		/// The control view and its splitter are hidden together while floating and shown again
		/// when docked.
		/// </summary>
		private void OnFloatControlView()
		{
			ControlViewModelInstance.IsVisible = false;
			ControlSplitterIsVisible = false;
		}

		private void OnDockControlView()
		{
			ControlViewModelInstance.IsVisible = true;
			ControlSplitterIsVisible = true;
		}

		public int ControlViewWidth
		{
			get { return controlViewWidth; }
			set
			{
				controlViewWidth = value;
				RaisePropertyChanged(() => ControlViewWidth);
			}
		}

		public int ObjectViewWidth
		{
			get { return objectViewWidth; }
			set
			{
				objectViewWidth = value;
				RaisePropertyChanged(() => ObjectViewWidth);
			}
		}

		public bool ObjectSplitterIsVisible
		{
			get { return objectSplitterIsVisible; }
			set
			{
				objectSplitterIsVisible = value;
				RaisePropertyChanged(() => ObjectSplitterIsVisible);
			}
		}

		public bool ControlSplitterIsVisible
		{
			get { return controlSplitterIsVisible; }
			set
			{
				controlSplitterIsVisible = value;
				RaisePropertyChanged(() => ControlSplitterIsVisible);
			}
		}

		private ObjectModeDisplayObject selectedObjectMode;
		/// <summary>
		/// Ignores a value equal to the current one. A non-null mode first deselects the shape
		/// panel (which hides the object view) and then runs doObjectAction. Failures show E99902
		/// for out-of-memory and E99901 otherwise; the new value stays assigned even when its
		/// action fails.
		/// </summary>
		public ObjectModeDisplayObject SelectedObjectMode
		{
			get { return selectedObjectMode; }
			set
			{
				if (selectedObjectMode == value) return;

				try
				{
					selectedObjectMode = value;
					RaisePropertyChanged(() => SelectedObjectMode);

					if (selectedObjectMode != null)
					{
						ObjectShapeSelected = false;
						doObjectAction(selectedObjectMode);
					}
				} catch (OutOfMemoryException)
				{
					gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E99902.ToString(), 1);
					messageDialogService.ShowError(ErrorCode.E99902);
				} catch(Exception)
				{
					gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E99901.ToString(), 1);
					messageDialogService.ShowError(ErrorCode.E99901);
				}
			}
		}

		private bool objectShapeSelected;
		/// <summary>
		/// Setting this to true shows the object view, clears the object mode, ends text editing
		/// and selects the select tool. The null-conditional calls let it run from the constructor,
		/// where the canvas manager may not exist yet. Setting it to false only hides the view.
		/// </summary>
		public bool ObjectShapeSelected
		{
			get { return objectShapeSelected; }
			set
			{
				objectShapeSelected = value;
				RaisePropertyChanged(() => ObjectShapeSelected);
				showObjectView(objectShapeSelected);
				if (objectShapeSelected)
				{
					SelectedObjectMode = null;
					Manager?.TextObjectCanvasManager?.EndTextEdit();
					Manager?.ToolManager?.ChangeTool<ToolSelect>();
				}
			}
		}

		private bool objectShapeEnabled;
		public bool ObjectShapeEnabled
		{
			get { return objectShapeEnabled; }
			set
			{
				objectShapeEnabled = value;
				RaisePropertyChanged(() => ObjectShapeEnabled);
			}
		}

		/// <summary>
		/// Writes the field directly rather than using the setter, so CloseContentsCatalogDialog is
		/// not called for a dialog that is already closing.
		/// </summary>
		private void OnCloseContentsCatalog()
		{
			contentsCatalogSelected = false;
			RaisePropertyChanged(() => ContentsCatalogSelected);
		}

		/// <summary>
		/// Assigned when the catalog is opened and used again to close it.
		/// </summary>
		private IWebViewDialogService contentsCatalogService;
		private bool contentsCatalogSelected;
		public bool ContentsCatalogSelected
		{
			get { return contentsCatalogSelected; }
			// Each time it is set to true, a new dialog view model is created, its close event is
			// wired back to OnCloseContentsCatalog, the dialog is shown, and any text editing is
			// ended. Setting it to false closes the dialog through the stored service.
			set
			{
				contentsCatalogSelected = value;
				RaisePropertyChanged(() => ContentsCatalogSelected);
				if (contentsCatalogSelected)
				{
					contentsCatalogService = Mvx.Resolve<IWebViewDialogService>();
					var vm = new ContentsCatalogDialogViewModel(CanvasViewModelInstance);
					vm.OnClose += OnCloseContentsCatalog;
					contentsCatalogService.ShowContentsCatalogDialog(vm);
					Manager?.TextObjectCanvasManager?.EndTextEdit();
				}
				else
				{
					contentsCatalogService.CloseContentsCatalogDialog();
				}
			}
		}
	}
}
