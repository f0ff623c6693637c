/*
 * Keeps a tree of LayerDisplayObject nodes in step with the objects on a ScanCanvas manager, and
 * exposes the commands and context menus that act on the tree's selection. Canvas messages arrive
 * through a CanvasDrawMessageReceiver registered at construction. Add and remove messages insert
 * or delete nodes, applied to both TreeViewRouteList and the IMacTreeService in the same order so
 * the two stay aligned. Property, transform and selection messages refresh node display and
 * thumbnails. Commands are built lazily on first access and mostly forward to the manager's
 * implementation objects; whenever the tree reports a change, every command's CanExecute is
 * re-raised and the shared context menu is rebuilt in place.
 */
using TORMENEX.Core.DisplayObject;
using TORMENEX.Core.Interface;
using TORMENEX.Core.Model;
using RenveLor.Core.CanvasDrawMessages;
using RenveLor.Core.DisplayObjects;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ScanCanvas;
using ScanCanvas.Figure;
using static ScanCanvas.Figure.LineProperty;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Tool;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	using Resources = RenveLor.Resources.Strings.Resources;

	public class LayerTreeViewModel
	{
		private CanvasViewModel canvasViewModel;
		private IMessageDialogService dialogService;
		private IGoogleAnalyticsService gaService;
		private CanvasDrawMessageReceiver canvasDrawMessageReceiver;
		/// <summary>
		/// Guards the lock error dialog queued from the preview handler: it is set just before the
		/// dialog opens and cleared after, and a callback that finds it set skips the dialog.
		/// </summary>
		private bool showingLockError;

		/// <summary>
		/// The tree model the view binds to. Its selection (SelectedItems) drives most CanExecute
		/// predicates below, and its TreeChanged event triggers the command refresh.
		/// </summary>
		internal RenveLor.Core.Models.LayerTreeCollection<LayerDisplayObject> TreeViewRouteList { get; set; }

		/// <summary>
		/// Shortcut to the canvas manager owned by the CanvasViewModel. It is read on every use, so
		/// it reflects whatever manager that view model currently holds.
		/// </summary>
		private ScanCanvas.Manager Manager
		{
			get
			{
				return canvasViewModel.CanvasManager;
			}
		}

		/// <summary>
		/// Runs on every TreeChanged event so that menu enablement and the Ungroup menu title
		/// follow structural and selection changes in the tree.
		/// </summary>
		private void TreeChangedHandler()
		{
			RaiseCommandCanExecuteChanged();
		}

		/// <summary>
		/// The order matters here. TreeViewRouteList must exist before InitializeTreeView, because
		/// building the context menu reads UngroupTitle, which reads the tree selection. The
		/// services are resolved before the receivers are registered, because message handlers call
		/// them.
		/// </summary>
		public LayerTreeViewModel(CanvasViewModel canvasViewModel)
		{
			this.canvasViewModel = canvasViewModel;
			this.TreeViewRouteList = new RenveLor.Core.Models.LayerTreeCollection<LayerDisplayObject>(Manager);
			this.TreeViewRouteList.TreeChanged += TreeChangedHandler;
			this.dialogService = CDI.Resolve<IMessageDialogService>();
			this.gaService = CDI.Resolve<IGoogleAnalyticsService>();
			this.InitializeTreeView();
		}

		private void InitializeTreeView()
		{
			// The main and group menu collections are built once and then shared by every
			// LayerDisplayObject created later. The main one is refilled in place rather than
			// replaced.
			contextMenuItemCollection = GetContextMenuItemCollection();
			groupContextMenuItemCollection = GetGroupContextMenuItemCollection();

			SetMessageReceiver();
		}

		/// <summary>
		/// Releases the message receiver and detaches from TreeChanged when the view model is
		/// finalized.
		/// </summary>
		~LayerTreeViewModel()
		{
			canvasDrawMessageReceiver.Dispose();
			this.TreeViewRouteList.TreeChanged -= TreeChangedHandler;
		}

		/// <summary>
		/// Registers one handler per message type, each with its numeric code as passed to the
		/// receiver. The transform-start handler is registered without validation under two codes,
		/// 214 and 1302, and receives the base message type.
		/// </summary>
		private void SetMessageReceiver()
		{
			canvasDrawMessageReceiver = new CanvasDrawMessageReceiver(Manager, this);

			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_Add>(SCObjectAddMessageReceiver, 201);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_Remove>(SCObjectRemoveMessageReceiver, 202);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectsInSameGroupMessage_Add>(SCObjectsAddMessageReceiver, 216);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectsInSameGroupMessage_Remove>(SCObjectsRemoveMessageReceiver, 217);

			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_PreviewChangeProperty>(SCObjectPreviewChangePropertyMessageReceiver, 205);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_ChangeProperty>(SCObjectChangePropertyMessageReceiver, 203);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectsInSameGroupMessage_ChangeProperty>(SCObjectsChangePropertyMessageReceiver, 218);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SelectionMessage_ChangedByLibray>(SelectionChangeByLibraryMessageReceiver, 605);

			canvasDrawMessageReceiver.AddReceiverWithValidation<ClipboardMessage_Changed>(ClipboardMessageReceiver, 9000);

			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_CanLock>(SCObjectCanLockMessageReceiver, 204);

			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_RotateStart>(ShapeRotateStartedMessageReceiver, 212);
			canvasDrawMessageReceiver.AddReceiverWithoutValidation(ShapeTransformStartedMessageReceiver, 214, 1302);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_RotateEnd>(ShapeRotateEndedMessageReceiver, 213);
			canvasDrawMessageReceiver.AddReceiverWithValidation<SCObjectMessage_StretchEnd>(ShapeResizeEndedMessageReceiver, 215);
			canvasDrawMessageReceiver.AddReceiverWithValidation<ElementModeMessage_MoveEnd>(ShapeMoveEndedMessageReceiver, 1303);
			canvasDrawMessageReceiver.AddReceiverWithValidation<ElementModeMessage_EndMode>(ElementEditingEndMessageReceiver, 1301);
		}

		/// <summary>
		/// Ending element edit mode counts as a transform end, so thumbnails are switched back on
		/// exactly as after a rotate, move or resize.
		/// </summary>
		private void ElementEditingEndMessageReceiver(ElementModeMessage_EndMode msg)
		{
			ShapeTransformEndedMessageReceiver(msg);
		}

		private void ShapeRotateStartedMessageReceiver(SCObjectMessage_RotateStart msg)
		{
			// Records an analytics event for the angle handle, then does the shared start work of
			// freezing thumbnail updates.
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Edit, GoogleAnalyticsConsts.GAAction_AngleHandle, "", 1);
			ShapeTransformStartedMessageReceiver(msg);
		}

		/// <summary>
		/// Turns off thumbnail updates on every node in the tree while a transform is in progress.
		/// UpdateLayerDisplayObject checks this flag and returns early, so property change messages
		/// during a drag do not refresh any row.
		/// </summary>
		private void ShapeTransformStartedMessageReceiver(SCMessageBase msg)
		{
			foreach (var item in TreeViewRouteList.GetAllItemList())
			{
				var layerDisplayObject = item as LayerDisplayObject;
				layerDisplayObject.ShouldUpdateThumbnail = false;
			}
		}

		private void ShapeRotateEndedMessageReceiver(SCObjectMessage_RotateEnd msg)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Angle, "", 1);
			ShapeTransformEndedMessageReceiver(msg);
		}

		private void ShapeMoveEndedMessageReceiver(ElementModeMessage_MoveEnd msg)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_PositionX, "", 1);
			ShapeTransformEndedMessageReceiver(msg);
		}

		private void ShapeResizeEndedMessageReceiver(SCObjectMessage_StretchEnd msg)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_SizeWidth, "", 1);
			ShapeTransformEndedMessageReceiver(msg);
		}

		/// <summary>
		/// Counterpart of the start handler. On a thread pool task it turns thumbnail updates back
		/// on for every node and raises ThumbnailPath so each row reloads its image once. The
		/// message itself is not used.
		/// </summary>
		private void ShapeTransformEndedMessageReceiver(SCMessageBase msg)
		{
			Task.Run(() =>
			{
				foreach (var item in TreeViewRouteList.GetAllItemList())
				{
					var layerDisplayObject = item as LayerDisplayObject;
					layerDisplayObject.ShouldUpdateThumbnail = true;
					layerDisplayObject.RaisePropertyChanged(() => layerDisplayObject.ThumbnailPath);
				}
			});
		}

		private void SCObjectCanLockMessageReceiver(SCObjectMessage_CanLock msg)
		{
			// Answers every lock query from the canvas with true.
			msg.Result = true;
		}

		private void ClipboardMessageReceiver(ClipboardMessage_Changed msg)
		{
			// Clipboard contents decide whether Paste is enabled, so only that command is
			// refreshed here.
			PasteCommand.RaiseCanExecuteChanged();
		}

		private void SelectionChangeByLibraryMessageReceiver(SelectionMessage_ChangedByLibray msg)
		{
			// Calls the view's callback when the canvas library changes the selection. Nothing
			// happens if no view has set ViewAction.
			TreeViewRouteList.ViewAction?.Invoke();
		}

		private void SCObjectAddMessageReceiver(SCObjectMessage_Add msg)
		{
			// Single adds are filtered by ShouldInsertItem, so objects already in the tree, or
			// objects added to containers the tree does not show, are ignored.
			if (ShouldInsertItem(msg))
			{
				this.InsertItem(msg);
			}
		}

		private void SCObjectsAddMessageReceiver(SCObjectsInSameGroupMessage_Add msg)
		{
			// Filtering for grouped adds happens per message inside InsertItems.
			this.InsertItems(msg);
		}

		private void SCObjectPreviewChangePropertyMessageReceiver(SCObjectMessage_PreviewChangeProperty msg)
		{
			// Only the end-of-edit operations are vetoed here. For every other operation
			// msg.Result is left unchanged.
			switch (msg.Op)
			{
				case SCObjectMessage_PreviewChangeProperty.Operation.ResizeEditmodeEnd:
				case SCObjectMessage_PreviewChangeProperty.Operation.MoveObjectEnd:
				case SCObjectMessage_PreviewChangeProperty.Operation.RotateEditmodeEnd:
				case SCObjectMessage_PreviewChangeProperty.Operation.RotateObjectEnd:
				case SCObjectMessage_PreviewChangeProperty.Operation.ResizeObjectEnd:
					// Result is true only if every selected object is unlocked and, for groups,
					// contains no locked object. All stops at the first failure, so a single
					// message queues at most one error dialog.
					msg.Result = Manager.SelectionManager.Items.All(obj =>
					{
						var result = !obj.Locked;

						if (result && obj.IsGroup())
						{
							result = !obj.AsGroup().HasLockedObject();
						}

						if (!result)
						{
							// The error dialog and its analytics event are queued onto the UI
							// context rather than shown inline. The selection refresh below runs
							// immediately.
							Manager.UIContext.BeginInvoke(() =>
							{
								if (showingLockError)
									return;
								showingLockError = true;
								dialogService.ShowError(ErrorCode.E90002);
								gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90002.ToString(), 1);
								showingLockError = false;
							});
							Manager.SelectionImpl.ForceUpdateSelection();
						}

						return result;
					});
					break;
				default:
					break;
			}
		}

		private void SCObjectChangePropertyMessageReceiver(SCObjectMessage_ChangeProperty msg)
		{
			// Only end-of-transform and select/deselect operations refresh the node. Any other
			// property change leaves the tree display as it is.
			if (msg.Op == ChangePropOperation.ResizeEditmodeEnd ||
				msg.Op == ChangePropOperation.MoveObjectEnd ||
				msg.Op == ChangePropOperation.RotateEditmodeEnd ||
				msg.Op == ChangePropOperation.RotateObjectEnd ||
				msg.Op == ChangePropOperation.ResizeObjectEnd ||
				msg.Op == ChangePropOperation.Select || msg.Op == ChangePropOperation.Deselect)
			{
				// GetLayerObject may return null for an object that is not in the tree;
				// UpdateLayerDisplayObject ignores null.
				var layerDisplayObject = TreeViewRouteList.GetLayerObject(msg.Param.SCObject);
				this.UpdateLayerDisplayObject(layerDisplayObject);
			}
		}

		private void SCObjectsChangePropertyMessageReceiver(SCObjectsInSameGroupMessage_ChangeProperty msgs)
		{
			if (msgs.Op == ChangePropOperation.ResizeEditmodeEnd ||
				msgs.Op == ChangePropOperation.MoveObjectEnd ||
				msgs.Op == ChangePropOperation.RotateEditmodeEnd ||
				msgs.Op == ChangePropOperation.RotateObjectEnd ||
				msgs.Op == ChangePropOperation.ResizeObjectEnd ||
				msgs.Op == ChangePropOperation.Select || msgs.Op == ChangePropOperation.Deselect)
			{
				// Narrows the lookup to the siblings of the first object's node, since the
				// messages describe objects in one group. If the first object has no node or no
				// parent, the lookup falls back to every node in the tree.
				var hintList =
					TreeViewRouteList.GetLayerObject(msgs.Param[0].Param.SCObject)?.Parent?.Children ??
					TreeViewRouteList.GetAllItemList();
				foreach (var layerDisplayObject in
					msgs.Param.Select(msg => TreeViewRouteList.GetLayerObject(hintList, msg.Param.SCObject)))
				{
					this.UpdateLayerDisplayObject(layerDisplayObject);
				}
			}
		}

		private void SCObjectRemoveMessageReceiver(SCObjectMessage_Remove msg)
		{
			// Objects the tree never showed are skipped, so remove messages for filtered-out
			// objects do nothing.
			if (ShouldRemoveItem(msg))
			{
				var layerDisplayObject = TreeViewRouteList.GetLayerObject(msg.Param.SCObject);
				TreeViewRouteList.Remove(layerDisplayObject);
				Mvx.Resolve<IMacTreeService>().Remove(layerDisplayObject);
			}
		}

		private void SCObjectsRemoveMessageReceiver(SCObjectsInSameGroupMessage_Remove msgs)
		{
			// The flat node list is taken once and reused for every lookup. Null results are
			// dropped so that both trees receive only real nodes.
			var allItemList = TreeViewRouteList.GetAllItemList();
			var layerDisplayObjects = msgs.Param.Where(msg => ShouldRemoveItem(msg))
					.Select(msg => TreeViewRouteList.GetLayerObject(allItemList, msg.Param.SCObject))
					.Where(o => o != null)
					.ToList();

			TreeViewRouteList.Remove(layerDisplayObjects);
			Mvx.Resolve<IMacTreeService>().Remove(layerDisplayObjects);
		}

		/// <summary>
		/// Decides whether an added object gets a node. For example: if an object with the same Id
		/// is already present, the answer is false. If there is no target container, it is false.
		/// If the container is a layer, it is true. If the container is a group, it is true only
		/// when that group's Id is already in the tree. Any other container gives false.
		/// </summary>
		private bool ShouldInsertItem(SCObjectMessage_Add addMsg)
		{
			var allItemList = TreeViewRouteList.GetAllItemList();
			var layerDisplayObjects = allItemList.Cast<IScanCanvasObjectOwner>();

			// 挿入対象に現在存在するアイテムを含めない
			if (layerDisplayObjects.Any(e => addMsg.Param.SCObject.Id == e.ScanCanvasObject.Id))
			{
				return false;
			}

			// 挿入コンテナのnullはコンテナを特定できないのでスルー
			if (addMsg.Param.TargetContainer == null)
			{
				return false;
			}

			if (addMsg.Param.TargetContainer is ILayer)
			{
				return true;
			}

			var group = addMsg.Param.TargetContainer as IGroup;
			if (group == null)
			{
				return false;
			}

			if (layerDisplayObjects.Any(e => group.Id == e.ScanCanvasObject.Id))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// True only when an object with the removed object's Id currently has a node in the tree.
		/// </summary>
		private bool ShouldRemoveItem(SCObjectMessage_Remove removeMsg)
		{
			var allItemList = TreeViewRouteList.GetAllItemList();
			var layerDisplayObjects = allItemList.Cast<IScanCanvasObjectOwner>();

			// 現在存在するアイテムのみ除外
			if (!layerDisplayObjects.Any(e => removeMsg.Param.SCObject.Id == e.ScanCanvasObject.Id))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Skips null nodes and nodes whose thumbnails are frozen by a transform in progress. A
		/// node whose canvas object is no longer selected leaves editing mode before all of its
		/// properties are re-raised.
		/// </summary>
		private void UpdateLayerDisplayObject(LayerDisplayObject layerDisplayObject)
		{
			if (layerDisplayObject == null || !layerDisplayObject.ShouldUpdateThumbnail)
				return;

			if (!layerDisplayObject.ScanCanvasObject.Selected)
			{
				layerDisplayObject.IsEditing = false;
			}

			layerDisplayObject.RaiseAllPropertiesChanged();
		}

		private void InsertItem(SCObjectMessage_Add addMsg)
		{
			// Looks up the sibling anchor. If it is missing, the node is inserted inside the
			// target container instead.
			var layerDisplayObject = TreeViewRouteList.GetLayerObject(addMsg.Param.Target);

			// AddにおけるターゲットコンテナがnullもしくはTargetがnullのときは指定されたコンテナに対して一番上に挿入する
			if (addMsg.Param.Target == null || layerDisplayObject == null)
			{
				var newLayerDisplayObject = CreateLayerDisplayObject(addMsg.Param.SCObject);
				var insertionTarget = TreeViewRouteList.GetLayerObject(addMsg.Param.TargetContainer);
				var insertionPoint = ItemInsertionPoint.Inside;
				TreeViewRouteList.AddChild(newLayerDisplayObject, insertionTarget, insertionPoint);
				Mvx.Resolve<IMacTreeService>().AddChild(newLayerDisplayObject, insertionTarget, insertionPoint);
			}
			else
			{
				var newLayerDisplayObject = CreateLayerDisplayObject(addMsg.Param.SCObject);
				// IsInsertAfter places the new node to the Right of the anchor and otherwise to
				// the Left. The same position goes to both trees.
				var insertionPosition = addMsg.Param.IsInsertAfter ? ItemInsertionPosition.Right : ItemInsertionPosition.Left;
				TreeViewRouteList.AddSibling(
					newLayerDisplayObject, layerDisplayObject, addMsg.Param.IsInsertAfter ? ItemInsertionPosition.Right : ItemInsertionPosition.Left);
				Mvx.Resolve<IMacTreeService>().AddSibling(newLayerDisplayObject, layerDisplayObject, insertionPosition);
			}
		}

		/// <summary>
		/// The anchor, container and position all come from the first message only; the other
		/// messages contribute only their objects. Objects are filtered with ShouldInsertItem
		/// before any of them is inserted.
		/// </summary>
		private void InsertItems(SCObjectsInSameGroupMessage_Add addMsgs)
		{
			var firstAddMsg = addMsgs.Param.First();
			var layerDisplayObject = TreeViewRouteList.GetLayerObject(firstAddMsg.Param.Target);

			var validObjects = addMsgs.Param.Where(msg => ShouldInsertItem(msg))
						.Select(msg => CreateLayerDisplayObject(msg.Param.SCObject))
						.ToList();

			// AddにおけるターゲットコンテナがnullもしくはTargetがnullのときは指定されたコンテナに対して一番上に挿入する
			if (firstAddMsg.Param.Target == null || layerDisplayObject == null)
			{
				var insertionTarget = TreeViewRouteList.GetLayerObject(firstAddMsg.Param.TargetContainer);
				var insertionPoint = ItemInsertionPoint.Inside;

				TreeViewRouteList.AddChildren(validObjects, insertionTarget, insertionPoint);
				Mvx.Resolve<IMacTreeService>().AddChildren(validObjects, insertionTarget, insertionPoint);
			}
			else
			{
				var insertionPosition = firstAddMsg.Param.IsInsertAfter ? ItemInsertionPosition.Right : ItemInsertionPosition.Left;

				TreeViewRouteList.AddSiblings(
					validObjects, layerDisplayObject, insertionPosition);
				Mvx.Resolve<IMacTreeService>().AddSiblings(validObjects, layerDisplayObject, insertionPosition);
			}
		}

		/// <summary>
		/// Builds a node recursively. A group becomes an Attach node when IsAsset is set and a
		/// Group node otherwise, and its children are built and attached under it before the parent
		/// is returned. A non-group object becomes a plain Object node. Every node gets its own
		/// attribute menu, while the main and group menus are the shared instances.
		/// </summary>
		private LayerDisplayObject CreateLayerDisplayObject(IScanCanvasObject scanCanvasObject)
		{
			var contextMenuItemCollection = this.contextMenuItemCollection;
			var attributeContextMenuItemCollection = GetAttributeContextMenuItemCollection();
			var groupContextMenuItemCollection = this.groupContextMenuItemCollection;
			if (scanCanvasObject.IsGroup())
			{
				var group = scanCanvasObject.AsGroup();
				var layerType = group.IsAsset ? LayerTypes.Attach : LayerTypes.Group;
				LayerDisplayObject parent = new LayerDisplayObject(
					scanCanvasObject,
					layerType,
					DropAction,
					contextMenuItemCollection,
					attributeContextMenuItemCollection,
					groupContextMenuItemCollection,
					CanDrop);
				var newLayerObjects =
					group.Items.Items.Select(item =>
						CreateLayerDisplayObject(item)).ToList();
				TreeViewRouteList.AddChildren(newLayerObjects, parent);
				return parent;
			}
			else
			{
				return new LayerDisplayObject(
					scanCanvasObject,
					LayerTypes.Object,
					DropAction,
					contextMenuItemCollection,
					attributeContextMenuItemCollection,
					groupContextMenuItemCollection,
					CanDrop);
			}
		}

		private ObservableCollection<LayerDisplayObject> TreeSelectedItems
		{
			get
			{
				return TreeViewRouteList.SelectedItems;
			}
		}

		/// <summary>
		/// A drop target is accepted only if it accepts every currently selected item. With nothing
		/// selected the loop is skipped and the drop is allowed.
		/// </summary>
		private bool CanDrop(LayerDisplayObject dstItem)
		{
			foreach (var orgItem in TreeSelectedItems)
			{
				if (!dstItem.CanDrop(dstItem, orgItem))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The tree move runs inside an ExpandedKeeper scope around TreeViewRouteList, which is
		/// disposed once the drop is done.
		/// </summary>
		private void DropAction(ITreeViewItemContext orgItem, ITreeViewItemContext dstItem)
		{
			gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_DragDrop, "", 1);
			using (new ExpandedKeeper(TreeViewRouteList))
			{
				TreeViewRouteList.DropAction(orgItem, dstItem);
			}
		}

		private void RaiseCommandCanExecuteChanged()
		{
			CopyCommand.RaiseCanExecuteChanged();
			CutCommand.RaiseCanExecuteChanged();
			DuplicateCommand.RaiseCanExecuteChanged();
			DeleteCommand.RaiseCanExecuteChanged();
			GroupCommand.RaiseCanExecuteChanged();
			PasteCommand.RaiseCanExecuteChanged();
			ImageTraceCommand.RaiseCanExecuteChanged();
			PathFittingCommand.RaiseCanExecuteChanged();
			ConvertToShapeCommand.RaiseCanExecuteChanged();
			SelectAllCommand.RaiseCanExecuteChanged();
			SelectionClearCommand.RaiseCanExecuteChanged();
			ShowSelectedLayerCommand.RaiseCanExecuteChanged();
			HideSelectedLayerCommand.RaiseCanExecuteChanged();
			LockSelectedLayerCommand.RaiseCanExecuteChanged();
			UngroupCommand.RaiseCanExecuteChanged();
			ArrangeBringToFrontCommand.RaiseCanExecuteChanged();
			ArrangeBringForwardCommand.RaiseCanExecuteChanged();
			ArrangeSendBackwardCommand.RaiseCanExecuteChanged();
			ArrangeSendToBackCommand.RaiseCanExecuteChanged();
			ArrangeCommand.RaiseCanExecuteChanged();
			// The shared collection is cleared and refilled rather than replaced, so views already
			// bound to it keep the same instance. Rebuilding it also recomputes UngroupTitle for
			// the current selection.
			contextMenuItemCollection.Clear();
			contextMenuItemCollection.AddRange(GetContextMenuItemCollection());
			this.canvasViewModel.ContextMenuItemCollection = contextMenuItemCollection;
		}

		/// <summary>
		/// Each command below is created on first access of its property and cached in its backing
		/// field. The first delegate executes the command and the second answers CanExecute.
		/// </summary>
		private PropertyBindableCommand groupCommand;
		public PropertyBindableCommand GroupCommand
		{
			get
			{
				return groupCommand = groupCommand ?? new PropertyBindableCommand(
					() =>
					{
						// The analytics event is recorded before the depth check, so rejected
						// attempts are counted as well.
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextGroupUngroup, GoogleAnalyticsConsts.GALabel_Group, 1);
						// Enablement only checks selection shape (CanActivateMenuGroup); the
						// nesting depth limit is checked here at execution and reported as E90003.
						if (!CanExecuteGroup())
						{
							dialogService.ShowError(ErrorCode.E90003);
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90003.ToString(), 1);
							return;
						}
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.GroupImpl.Grouping("", false, ScanCanvas.Group.GroupType.Attach);
						}
					},
					() =>
					{
						return this.CanActivateMenuGroup();
					});
			}
		}

		private PropertyBindableCommand attachCommand;
		public PropertyBindableCommand AttachCommand
		{
			get
			{
				// Same flow as Group apart from the execute-time check, which is CanExecuteAttach,
				// and the second Grouping argument, which is true instead of false.
				return attachCommand = attachCommand ?? new PropertyBindableCommand(
					() =>
					{
						if (!CanExecuteAttach())
						{
							dialogService.ShowError(ErrorCode.E90003);
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90003.ToString(), 1);
							return;
						}
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.GroupImpl.Grouping("", true, ScanCanvas.Group.GroupType.Attach);
						}
					},
					() =>
					{
						return this.CanActivateMenuAttach();
					});
			}
		}

		private PropertyBindableCommand ungroupCommand;
		public PropertyBindableCommand UngroupCommand
		{
			get
			{
				return ungroupCommand = ungroupCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextGroupUngroup, GoogleAnalyticsConsts.GAAction_Group_Ungroup, 1);
						// Unlike Group, the ExpandedKeeper here is created with true.
						using (new ExpandedKeeper(TreeViewRouteList, true))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.GroupImpl.Ungrouping();
						}
					},
					() =>
					{
						return this.CanActivateMenuUngroup();
					});
			}
		}

		private PropertyBindableCommand unattachCommand;
		public PropertyBindableCommand UnattachCommand
		{
			get
			{
				// Shares the Ungrouping call with UngroupCommand. It differs only in its
				// enablement rule, which requires every selected node to be an Attach node, and in
				// recording no analytics event.
				return unattachCommand = unattachCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new ExpandedKeeper(TreeViewRouteList, true))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.GroupImpl.Ungrouping();
						}
					},
					() =>
					{
						return this.CanActivateMenuDeAttach();
					});
			}
		}

		private PropertyBindableCommand cutCommand;
		public PropertyBindableCommand CutCommand
		{
			get
			{
				return cutCommand = cutCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextCut, "", 1);
						using (new HistoryProhibitManager(Manager.HistoryManager))
							Manager.Clipboard.Cut();
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand pasteCommand;
		public PropertyBindableCommand PasteCommand
		{
			get
			{
				return pasteCommand = pasteCommand ?? new PropertyBindableCommand(
				() =>
				{
					gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextPaste, "", 1);
					// Paste is enabled whenever the clipboard has content, but this execute-time
					// check on the tree (with argument 4) can still refuse, and then shows E90003.
					if (TreeViewRouteList.IsPasteAvailable(4))
					{
						Manager.Clipboard.Paste();
					}
					else
					{
						dialogService.ShowError(ErrorCode.E90003);
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90003.ToString(), 1);
					}
				},
				() =>
				{
					return CanActivateMenuPaste();
				});
			}
		}

		private PropertyBindableCommand selectAllCommand;
		public PropertyBindableCommand SelectAllCommand
		{
			get
			{
				return selectAllCommand = selectAllCommand ?? new PropertyBindableCommand(
					() =>
					{
						// Switches from the rhinestone input tool to the select tool before
						// selecting all. Manager and ToolManager are null-checked only for this
						// test.
						if (Manager?.ToolManager?.Current is ToolInputRhinestone)
						{
							Manager.ToolManager.ChangeTool<ToolSelect>();
						}
						Manager.SelectionImpl.SelectAll();
					},
					() =>
					{
						return true;
					});
			}
		}

		private PropertyBindableCommand selectionClearCommand;
		public PropertyBindableCommand SelectionClearCommand
		{
			get
			{
				return selectionClearCommand = selectionClearCommand ?? new PropertyBindableCommand(
					() =>
					{
						Manager.SelectionImpl.ClearSelection();
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand copyCommand;
		public PropertyBindableCommand CopyCommand
		{
			get
			{
				return copyCommand = copyCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextCopy, "", 1);
						Manager.Clipboard.Copy();
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand duplicateCommand;
		public PropertyBindableCommand DuplicateCommand
		{
			get
			{
				return duplicateCommand = duplicateCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextDuplicate, "", 1);
						using (new HistoryProhibitManager(Manager.HistoryManager))
							Manager.Clipboard.Duplicate();
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand fillPageCommand;
		/// <summary>
		/// 選択した図形の複製を並べて作業領域を埋める
		/// </summary>
		public PropertyBindableCommand FillPageCommand
		{
			get
			{
				return fillPageCommand = fillPageCommand ?? new PropertyBindableCommand(
					() =>
					{
						// Combines the rotated bounds of all selected objects into one box that
						// serves as the tile size. A zero width or height stops the command before
						// the loop could divide by zero.
						var bounds = Manager.SelectionManager.Items.Select(obj => obj.ObjFrame.RotatedBounds).ToList();
						double left = bounds.Min(b => b.Left), top = bounds.Min(b => b.Top);
						double width = bounds.Max(b => b.Right) - left, height = bounds.Max(b => b.Bottom) - top;
						var area = Manager.CanvasManager.WorkArea;
						if (width <= 0 || height <= 0)
							return;

						// 元の図形の位置を基準に、領域に収まる升目へ順に複製する(複製すると複製が選択される)
						int firstColumn = -(int)Math.Floor((left - area.Left) / width), lastColumn = (int)Math.Floor((area.Right - left) / width) - 1;
						int firstRow = -(int)Math.Floor((top - area.Top) / height), lastRow = (int)Math.Floor((area.Bottom - top) / height) - 1;
						// Tracks the cell of the most recent copy, starting at the original's
						// cell.
						int column = 0, row = 0;
						using (new HistoryProhibitManager(Manager.HistoryManager))
						{
							for (int r = firstRow; r <= lastRow; r++)
								for (int c = firstColumn; c <= lastColumn; c++)
								{
									// Skips the original's own cell.
									if (r == 0 && c == 0)
										continue;
									// The offset is measured from the previous copy's cell. For
									// example, going from cell (0, 1) to cell (1, 0) moves by -1
									// width and +1 height.
									Manager.Clipboard.Duplicate((c - column) * width, (r - row) * height);
									column = c;
									row = r;
								}
						}
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand deleteCommand;
		public PropertyBindableCommand DeleteCommand
		{
			get
			{
				return deleteCommand = deleteCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextDelete, "", 1);
						using (new HistoryProhibitManager(Manager.HistoryManager))
							Manager.SCObjectImpl.Remove();
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand showSelectedLayerCommand;
		public PropertyBindableCommand ShowSelectedLayerCommand
		{
			get
			{
				return showSelectedLayerCommand = showSelectedLayerCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new HistoryProhibitManager(Manager.HistoryManager))
							foreach (var item in TreeSelectedItems)
							{
								item.ScanCanvasObject.Visible = true;
							}
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand hideSelectedLayerCommand;
		public PropertyBindableCommand HideSelectedLayerCommand
		{
			get
			{
				return hideSelectedLayerCommand = hideSelectedLayerCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new HistoryProhibitManager(Manager.HistoryManager))
							foreach (var item in TreeSelectedItems)
							{
								item.ScanCanvasObject.Visible = false;
							}
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand lockSelectedLayerCommand;
		public PropertyBindableCommand LockSelectedLayerCommand
		{
			get
			{
				return lockSelectedLayerCommand = lockSelectedLayerCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new HistoryProhibitManager(Manager.HistoryManager))
							Manager.SCObjectImpl.SetLock(TreeSelectedItems.Select(item => item.ScanCanvasObject), true);
					},
					() =>
					{
						return !TreeViewRouteList.IsSelectionEmpty(false);
					});
			}
		}

		private PropertyBindableCommand unlockAllLayerCommand;
		public PropertyBindableCommand UnlockAllLayerCommand
		{
			get
			{
				return unlockAllLayerCommand = unlockAllLayerCommand ?? new PropertyBindableCommand(
					() =>
					{
						// Unlocks every node in the tree, not just the selection. It is always
						// enabled.
						using (new HistoryProhibitManager(Manager.HistoryManager))
							Manager.SCObjectImpl.SetLock(
								TreeViewRouteList.GetAllItemList().Select(item => ((LayerDisplayObject)item).ScanCanvasObject), false);
					},
					() =>
					{
						return true;
					});
			}
		}

		/// <summary>
		/// The last three members are aliases that share values with the second, third and fourth
		/// members, so switch cases on the main names also match them.
		/// </summary>
		public enum ArrangeKind
		{
			BringToFront,
			BringForward,
			SendBackward,
			SendToBack,

			BringFoward = BringForward, Backward = SendBackward, Back = SendToBack,
		}

		private PropertyBindableCommand<ArrangeKind> arrangeCommand;
		public PropertyBindableCommand<ArrangeKind> ArrangeCommand
		{
			get
			{
				return arrangeCommand = arrangeCommand ?? new PropertyBindableCommand<ArrangeKind>(
					kind =>
					{
						using (new HistoryProhibitManager(Manager.HistoryManager))
						{
							// The default branch covers SendToBack, its alias, and any other
							// value, so an unknown kind acts as send to back.
							switch (kind)
							{
								case ArrangeKind.BringToFront:
									gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextArrange, GoogleAnalyticsConsts.GALabel_BringToFront, 1);
									ArrangeBringToFrontCommand.Execute();
									break;
								case ArrangeKind.BringForward:
									gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextArrange, GoogleAnalyticsConsts.GALabel_BringForward, 1);
									ArrangeBringForwardCommand.Execute();
									break;
								case ArrangeKind.SendBackward:
									gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextArrange, GoogleAnalyticsConsts.GALabel_SendBackward, 1);
									ArrangeSendBackwardCommand.Execute();
									break;
								default:
									gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextArrange, GoogleAnalyticsConsts.GALabel_SendToBack, 1);
									ArrangeSendToBackCommand.Execute();
									break;
							}
						}
					},
					kind =>
					{
						// Requires a non-empty selection, tested with the argument true, and
						// requires that the first selected object is not inside a SpecialGroup.
						// The kind parameter is ignored, so all four orders are enabled together.
						return
							!TreeViewRouteList.IsSelectionEmpty(true) &&
							!(TreeViewRouteList.SelectedItems[0].ScanCanvasObject.Parent is SpecialGroup);
					});
			}
		}

		private PropertyBindableCommand arrangeBringToFrontCommand;
		public PropertyBindableCommand ArrangeBringToFrontCommand
		{
			get
			{
				return arrangeBringToFrontCommand = arrangeBringToFrontCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.ObjectZIndexImpl.BringToFront();
						}
					},
					() =>
					{
						// Reads the arrangeCommand field directly, so ArrangeCommand must have
						// been accessed first. GetContextMenuItemCollection creates it before the
						// child menu items.
						return arrangeCommand.CanExecute(ArrangeKind.BringToFront);
					});
			}
		}

		private PropertyBindableCommand arrangeBringForwardCommand;
		public PropertyBindableCommand ArrangeBringForwardCommand
		{
			get
			{
				return arrangeBringForwardCommand = arrangeBringForwardCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.ObjectZIndexImpl.MoveUp();
						}
					},
					() =>
					{
						return arrangeCommand.CanExecute(ArrangeKind.BringForward);
					});
			}
		}

		private PropertyBindableCommand arrangeSendBackwardCommand;
		public PropertyBindableCommand ArrangeSendBackwardCommand
		{
			get
			{
				return arrangeSendBackwardCommand = arrangeSendBackwardCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.ObjectZIndexImpl.MoveDown();
						}
					},
					() =>
					{
						return arrangeCommand.CanExecute(ArrangeKind.SendBackward);
					});
			}
		}

		private PropertyBindableCommand arrangeSendToBackCommand;
		public PropertyBindableCommand ArrangeSendToBackCommand
		{
			get
			{
				return arrangeSendToBackCommand = arrangeSendToBackCommand ?? new PropertyBindableCommand(
					() =>
					{
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.ObjectZIndexImpl.SendToBack();
						}
					},
					() =>
					{
						return arrangeCommand.CanExecute(ArrangeKind.SendToBack);
					});
			}
		}

		private PropertyBindableCommand imageTraceCommand;
		public PropertyBindableCommand ImageTraceCommand
		{
			get
			{
				return imageTraceCommand = imageTraceCommand ?? new PropertyBindableCommand(
					() =>
					{
						// Uses the first selected node. CanExecute guarantees that it is the only
						// one and that it is an image free form.
						var freeform = TreeSelectedItems[0].ScanCanvasObject.AsFreeForm();
						Mvx.Resolve<IBaseDialogService>().ShowImageTraceDialog(freeform, canvasViewModel);
					},
					() =>
					{
						return CanActivateMenuImageTrace();
					});
			}
		}

		private PropertyBindableCommand convertToShapeCommand;
		public PropertyBindableCommand ConvertToShapeCommand
		{
			get
			{
				return convertToShapeCommand = convertToShapeCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextConvertToPath, "", 1);
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
								Manager.TextObjectImpl.ConvertToShape();
						}
					},
					() =>
					{
						return TreeViewRouteList.IsTextSelected();
					});
			}
		}
		private PropertyBindableCommand pathFittingCommand;
		public PropertyBindableCommand PathFittingCommand
		{
			get
			{
				return pathFittingCommand = pathFittingCommand ?? new PropertyBindableCommand(
					() =>
					{
						gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_ContextFitText, "", 1);
						// Path fitting reuses the grouping depth limit, so a selection too deep to
						// group is rejected with E90003.
						if (!CanExecuteGroup())
						{
							dialogService.ShowError(ErrorCode.E90003);
							gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_ControlPanel_Layers, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E90003.ToString(), 1);
							return;
						}
						using (new ExpandedKeeper(TreeViewRouteList))
						{
							using (new HistoryProhibitManager(Manager.HistoryManager))
							{
								// Splits the two selected free forms into the text object and the
								// non-text path, which are passed to CreatePathFitting in that
								// order.
								var text = TreeSelectedItems.Select(o => o.ScanCanvasObject as IFreeForm).SingleValue(f => f.IsTextObject);
								var path = TreeSelectedItems.Select(o => o.ScanCanvasObject as IFreeForm).SingleValue(f => !f.IsTextObject);
								Manager.TextObjectImpl.CreatePathFitting(text, path);
							}
						}
					},
					() =>
					{
						// Enabled only for exactly two free forms that could be grouped, where at
						// least one is a text object without IsPierce and at least one is
						// IsNormalObject.
						if (CanActivateMenuGroup() && TreeSelectedItems.Count == 2)
						{
							if (TreeSelectedItems.All(o => o.ScanCanvasObject.IsFreeForm()))
							{
								if (TreeSelectedItems.Any(o => o.ScanCanvasObject.AsFreeForm().IsTextObject && !o.ScanCanvasObject.AsFreeForm().IsPierce))
								{
									return TreeSelectedItems.Any(o => o.ScanCanvasObject.AsFreeForm().IsNormalObject);
								}
							}
						}
						return false;
					}
				);
			}
		}
		/// <summary>
		/// The shared main context menu, filled once at construction and refilled on every tree
		/// change.
		/// </summary>
		private ObservableCollectionEx<IContextMenuItemContext> contextMenuItemCollection;
		/// <summary>
		/// Builds a fresh menu each call. Entries with no arguments serve as separators. The
		/// Arrange entry carries its four order commands as children, and its own command is
		/// ArrangeCommand.
		/// </summary>
		public ObservableCollectionEx<IContextMenuItemContext> GetContextMenuItemCollection()
		{
			var contextMenuItemCollection = new ObservableCollectionEx<IContextMenuItemContext>();

			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_CUT, CutCommand));
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_COPY, CopyCommand));
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_PASTE, PasteCommand));
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_DUPLICATE, DuplicateCommand));
			contextMenuItemCollection.Add(new ContextMenuItem());
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_DELETE, DeleteCommand));
			contextMenuItemCollection.Add(new ContextMenuItem());
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_ITEM_GROUP, GroupCommand));
			contextMenuItemCollection.Add(new ContextMenuItem(this.UngroupTitle, UngroupCommand));
			contextMenuItemCollection.Add(new ContextMenuItem());
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_FIT_TO_PATH, PathFittingCommand));
			contextMenuItemCollection.Add(new ContextMenuItem());
			contextMenuItemCollection.Add(new ContextMenuItem(Resources.MENU_CONVERT_TO_SHAPES, ConvertToShapeCommand));
			contextMenuItemCollection.Add(new ContextMenuItem());

			var arrange = new ContextMenuItem(Resources.MENU_ARRANGE, ArrangeCommand);
			arrange.Children.Add(new ContextMenuItem(Resources.MENU_ARRANGE_BRING_TO_FRONT, ArrangeBringToFrontCommand));
			arrange.Children.Add(new ContextMenuItem(Resources.MENU_ARRANGE_BRING_FORWARD, ArrangeBringForwardCommand));
			arrange.Children.Add(new ContextMenuItem(Resources.MENU_ARRANGE_SEND_BACKWARD, ArrangeSendBackwardCommand));
			arrange.Children.Add(new ContextMenuItem(Resources.MENU_ARRANGE_SEND_TO_BACK, ArrangeSendToBackCommand));
			contextMenuItemCollection.Add(arrange);
			return contextMenuItemCollection;
		}

		/// <summary>
		/// Shows the release-text-from-path label only when every selected object is a path
		/// fitting. An empty selection falls back to the Ungroup label, because All would be true
		/// for an empty list.
		/// </summary>
		public string UngroupTitle
		{
			get
			{
				if (TreeSelectedItems.Count == 0)
				{
					return Resources.MENU_ITEM_UNGROUP;
				}
				return TreeSelectedItems.All(item => item.ScanCanvasObject.IsPathFitting) ? Resources.MENU_RELEASE_TEXT_FROM_PATH : Resources.MENU_ITEM_UNGROUP;
			}
		}

		/// <summary>
		/// Builds one entry per CutDrawType display value. The entry's command applies that value
		/// to the clicked node's free form, and the last predicate reports whether the node's
		/// current value already equals it.
		/// </summary>
		private ObservableCollection<IContextMenuItemContext> GetAttributeContextMenuItemCollection()
		{
			var attributeContextMenuItemCollection = new ObservableCollection<IContextMenuItemContext>();

			foreach (var item in new CutDrawTypeDisplayObjectCreator<CutDrawType>().CreatePropertyObservableCollection())
			{
				attributeContextMenuItemCollection.Add(new AttributeContextMenuItem(
					item.DisplayName,
					new PropertyBindableCommand<LayerDisplayObject>(
						param =>
						{
							var scanCanvasObject = param.ScanCanvasObject;
							// Non free forms and nodes that already have this value are left
							// alone, so choosing the current value has no effect.
							if (scanCanvasObject.IsFreeForm() && scanCanvasObject.AsFreeForm().LineProp.CutDraw != item.ModelValue)
							{
								// 入力ロックされている場合は処理を行わない
								if (scanCanvasObject.Locked)
								{
									dialogService.ShowError(ErrorCode.E90002);
									return;
								}

								// The Gr value is refused for a rhinestone free form, for an
								// object whose parent node holds an OrderMadeRhinestoneGroup
								// (E95002), and for a path fitting (E90004).
								if (item.ModelValue == CutDrawType.Gr)
								{
									// ストーンの場合は処理を中断する
									if (scanCanvasObject is RhinestoneFreeForm ||
										(param.Parent as LayerDisplayObject)?.ScanCanvasObject is OrderMadeRhinestoneGroup)
									{
										dialogService.ShowError(ErrorCode.E95002);
										return;
									}
									// パスフィッティングの場合は処理を中断する
									else if (scanCanvasObject.IsPathFitting)
									{
										dialogService.ShowError(ErrorCode.E90004);
										return;
									}
								}
								using (new HistoryProhibitManager(scanCanvasObject.Manager.HistoryManager))
									scanCanvasObject.AsFreeForm().SetLineCutDraw(item.ModelValue);
							}
						},
						param => { return true; }),
					param => { return param.ScanCanvasObject.IsFreeForm() && param.ScanCanvasObject.AsFreeForm().LineProp.CutDraw == item.ModelValue; })
				);
			}
			return attributeContextMenuItemCollection;
		}

		/// <summary>
		/// Gives every node a freshly built attribute menu. Each call creates new collections and
		/// commands per node rather than sharing one.
		/// </summary>
		public void UpdateAttributeContextMenuItemCollection()
		{
			foreach (LayerDisplayObject item in TreeViewRouteList.GetAllItemList().OfType<LayerDisplayObject>())
			{
				item.AttributeContextMenuItemCollection = GetAttributeContextMenuItemCollection();
			}
		}

		/// <summary>
		/// The group menu built once at construction and shared by every node.
		/// </summary>
		private ObservableCollection<IContextMenuItemContext> groupContextMenuItemCollection;
		private ObservableCollection<IContextMenuItemContext> GetGroupContextMenuItemCollection()
		{
			var groupContextMenuItemCollection = new ObservableCollection<IContextMenuItemContext>();

			foreach (var item in new GroupTypeDisplayObjectCreator<RenveLor.Core.Models.GroupType>().CreatePropertyObservableCollection())
			{
				groupContextMenuItemCollection.Add(new ContextMenuItem(
					item.DisplayName,
					new PropertyBindableCommand<LayerDisplayObject>(
						param =>
						{
							var layerDisplayObject = param;
							// The group's IsAsset flag and the node's LayerType are changed
							// together, matching the mapping CreateLayerDisplayObject uses. Enum
							// values other than Attach and Group change nothing.
							if (param.ScanCanvasObject.AsGroup() is IGroup group)
							{
								if (item.ModelValue == RenveLor.Core.Models.GroupType.Attach)
								{
									group.IsAsset = true;
									layerDisplayObject.LayerType = LayerTypes.Attach;
								}
								else if (item.ModelValue == RenveLor.Core.Models.GroupType.Group)
								{
									group.IsAsset = false;
									layerDisplayObject.LayerType = LayerTypes.Group;
								}
							}
						},
						param => { return true; }))
				);
			}
			return groupContextMenuItemCollection;
		}

		//グループコマンドを押し下げられるかどうか
		private bool CanActivateMenuGroup()
		{
			// Grouping needs at least two selected nodes. Top-level nodes with no parent can
			// always be grouped.
			if (TreeSelectedItems.Count < 2)
			{
				return false;
			}
			var hierarchItem = TreeSelectedItems.FirstOrDefault();
			var parent = hierarchItem.Parent;
			if (parent == null)
			{
				return true;
			}
			// Only the first selected node's parent is checked. If the selection covers every
			// child of that parent, grouping is disabled; for example, three selected out of three
			// children gives false, while two out of three gives true.
			if (parent.Children.Count == TreeSelectedItems.Count)
			{
				return false;
			}
			return true;
		}

		public bool CanExecuteGroup()
		{
			// 3階層を超える場合はエラー
			List<ITreeViewItemContext> list = new List<ITreeViewItemContext>();
			// Collects the selected nodes and all of their descendants so the deepest one can be
			// found.
			foreach (LayerDisplayObject layer in TreeSelectedItems)
			{
				list.Add(layer);
				list.AddRange(TreeViewRouteList.GetAllItemList(layer));
			}
			// Adding a group adds one level. For example, a deepest Hierarchy of 3 gives 4 and is
			// allowed, while 4 gives 5 and is rejected.
			if (TreeViewRouteList.GetMostDeepHierarchyItem(list).Hierarchy + 1 > 4)
			{
				return false;
			}

			return true;
		}

		//グループ化解除コマンドを押し下げられるかどうか
		private bool CanActivateMenuUngroup()
		{
			// Enabled only when every selected node is a Group node. An Attach node anywhere in
			// the selection disables it.
			if (TreeSelectedItems.Count == 0)
			{
				return false;
			}

			foreach (var layer in TreeSelectedItems)
			{
				if (layer.LayerType != LayerTypes.Group)
				{
					return false;
				}
			}

			return true;
		}

		//添付コマンドを押し下げられるかどうか
		private bool CanActivateMenuAttach()
		{
			// Attaching has no sibling-coverage rule. Any two or more selected nodes enable it.
			return TreeSelectedItems.Count >= 2;
		}

		/// <summary>
		/// Applies the same depth rule as CanExecuteGroup: the deepest selected or descendant
		/// Hierarchy plus one may not exceed 4.
		/// </summary>
		public bool CanExecuteAttach()
		{
			// 3階層を超える場合はエラー
			List<ITreeViewItemContext> list = new List<ITreeViewItemContext>();
			foreach (LayerDisplayObject layer in TreeSelectedItems)
			{
				list.Add(layer);
				list.AddRange(TreeViewRouteList.GetAllItemList(layer));
			}
			if (TreeViewRouteList.GetMostDeepHierarchyItem(list).Hierarchy + 1 > 4)
			{
				return false;
			}

			return true;
		}

		//添付解除コマンドを押し下げられるかどうか
		private bool CanActivateMenuDeAttach()
		{
			// Enabled only when every selected node is an Attach node.
			if (TreeSelectedItems.Count == 0)
			{
				return false;
			}

			foreach (var layer in TreeSelectedItems)
			{
				if (layer.LayerType != LayerTypes.Attach)
				{
					return false;
				}
			}

			return true;
		}

		//ペーストコマンドを押し下げられるかどうか
		private bool CanActivateMenuPaste()
		{
			return !Manager.Clipboard.IsEmpty;
		}

		private bool CanActivateMenuImageTrace()
		{
			// Requires exactly one selected node whose object is a free form with an image figure.
			return TreeSelectedItems.Count == 1 && TreeSelectedItems[0].ScanCanvasObject.IsFreeForm() && TreeSelectedItems[0].ScanCanvasObject.AsFreeForm().Figure.IsImage;
		}

		private IBaseSCObjectContainer GetSelectedItemContainer()
		{
			// Returns null for an empty selection, and otherwise the canvas parent of the first
			// selected object.
			if (TreeSelectedItems.Count == 0)
			{
				return null;
			}
			// 選択したオブジェクトはすべて同じコンテナに所属しているのでFirstOrDefalte()で良い
			return TreeSelectedItems.FirstOrDefault().ScanCanvasObject.Parent;
		}

		/// <summary>
		/// Walks past selected nodes in the given direction until it finds one that is not
		/// selected. It returns null when the tree's walk runs out of nodes.
		/// </summary>
		private RenveLor.Core.DisplayObjects.LayerDisplayObject GetNextItem(LayerDisplayObject item, bool isAfter = true)
		{
			var nextLayerObject = TreeViewRouteList.GetNextItem(item, isAfter) as LayerDisplayObject;
			if (nextLayerObject == null)
				return null;

			if (nextLayerObject.IsSelected)
				return GetNextItem(nextLayerObject, isAfter);

			return nextLayerObject;
		}

		private void SetConditionOfDrawingViewContextMenu()
		{
			// Adds this view model's group predicates to the canvas view model's handlers.
			canvasViewModel.CanActivateMenuGroup += this.CanActivateMenuGroup;
			canvasViewModel.CanExecuteGroup += this.CanExecuteGroup;
		}
	}
}
