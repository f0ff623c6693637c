/*
 * Manager is the central hub of one canvas editing session. Init builds the canvas, layer,
 * selection, element, group, text, history and tool managers in a fixed order, links each
 * ManagerBase back to this instance, registers the tools, and only then sets Ready. Query methods
 * walk layers and nested groups through callbacks, lazy generic iteration, lookup by id and
 * container lookup. The two MoveTo overloads either clone objects into another manager and remove
 * the originals here, or re-parent them within this document between ZIndexSolver updates. It also
 * resets documents, computes wheel zoom and checks figures against the cut area and the align
 * marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Canvas;
using ScanCanvas.Selection;
using ScanCanvas.DragDrop;
using ScanCanvas.EditMode;
using ScanCanvas.InputDevices;
using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Group;
using ScanCanvas.History;
using ScanCanvas.Text;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using ScanCanvas.Rhinestone;
using ScanCanvas.Messages;
using ScanCanvas.UIOperationImplementer;
using ScanCanvas.Fcmx;

namespace ScanCanvas
{
    public class Manager : IManager
    {
        /// <summary>
        /// Default for the historyCount parameter, which Init passes straight to the HistoryManager
        /// constructor.
        /// </summary>
        public const int HISTORY_COUNT_DEFAULT = 15;

        private Dictionary<int, ZoomCallback> mZoomCallbacks;
        /// <summary>
        /// Stored by Init and applied in SetCanvasType only while the canvas manager has not yet
        /// initialised its view margin; a null vector leaves the margin alone.
        /// </summary>
        private UnitVec2 mViewPortMargin;

        /// <summary>
        /// Set only by the parameterised constructor, before Init runs. The parameterless
        /// constructor and a later direct Init call leave it unchanged.
        /// </summary>
        public static Manager LastManager { get; private set; }

        public CollectionOrder Order { get; private set; }
        /// <summary>
        /// TopIsFirst and TopIsLast both compare against Order, which is fixed by Init.
        /// </summary>
        public bool TopIsFirst { get { return Order == CollectionOrder.TopIsFirst; } }

        public bool TopIsLast { get { return Order == CollectionOrder.TopIsLast; } }

        public string Tag { get; set; }
        public ICanvasManager CanvasManager { get; private set; }
        public ILayerManager LayerManager { get; private set; }
        public ISelectionManager SelectionManager { get; private set; }
        public IDragDropManager DragDropManager { get; private set; }
        public IElementManager ElementManager { get; private set; }
        public IGroupManager GroupManager { get; private set; }
        public ITextObjectCanvasManager TextObjectCanvasManager { get; private set; }
        public IHistoryManager HistoryManager { get; private set; }
        public IToolManager ToolManager { get; private set; }
        public IFigureBuilder FigureBuilder { get; private set; }
        public IFreeFormFactory FreeFormFactory { get; private set; }
        public IDeviceDependentParameters DDParameters { get; private set; }
        public IInputDevices InputDevices { get; private set; }
        public ITextGeometryCreator TextGeometryCreator { get; private set; }
        public ISvgImportConfig SvgImportConfig { get; private set; }
        public IThumbnailCreator ThumbnailCreator { get; private set; }

        public Clipboard Clipboard { get; internal set; }
        public MessageCenter MessageCenter { get; internal set; }
        /// <summary>
        /// A plain runtime type test, so any MatManager subclass also counts.
        /// </summary>
        public bool IsMatManager { get { return this is MatManager; } }
        public bool IsNotMatManager { get { return !IsMatManager; } }

        public ObjectZIndexImplementer ObjectZIndexImpl { get; private set; }
        public GroupImplementer GroupImpl { get; private set; }
        public SCObjectImplementer SCObjectImpl { get; private set; }
        public SelectionImplementer SelectionImpl { get; private set; }
        public IEditModeManager EditModeManager { get; private set; }
        public TextObjectImplementer TextObjectImpl { get; private set; }

        public bool Ready { get; private set; }

        public IUIContext UIContext { get; private set; }

        /// <summary>
        /// These two get-only configs are created only in the parameterised constructor. With the
        /// parameterless constructor they stay null.
        /// </summary>
        public MouseWheelZoomConfig MouseWheelZoomConfig { get; }
        public ModifierKeyDragConfig ModifierKeyDragConfig { get; }

        /// <summary>
        /// Only ManagerBase instances are wired up; any other IManagerBase implementation passes
        /// through untouched. Owner is assigned before Init, so the sub-manager's Init can already
        /// reach this manager.
        /// </summary>
        private void SetMe(IManagerBase man)
        {
            if (man is ManagerBase)
            {
                ((ManagerBase)man).Owner = this;
                ((ManagerBase)man).Init();
            }
        }

        /// <summary>
        /// Builds nothing and leaves Ready false until Init is called.
        /// </summary>
        public Manager()
        {
        }

        /// <summary>
        /// LastManager is assigned before Init, so code reached during Init that reads LastManager
        /// sees this instance.
        /// </summary>
        public Manager(CollectionOrder order, ICanvasCreator creator, IDependencyInjectionService diService, UnitVec2 vec, int historyCount = HISTORY_COUNT_DEFAULT, double scaleBase = 36 * 1e-3)
        {
            LastManager = this;
            MouseWheelZoomConfig = new MouseWheelZoomConfig(this);
            ModifierKeyDragConfig = new ModifierKeyDragConfig();

            Init(order, creator, diService, vec, historyCount, scaleBase);
        }

        /// <summary>
        /// Order matters here. CanvasManager comes first because the selection, element, drag-drop
        /// and text managers are built on its sub-canvases. Ready turns true only after the
        /// device-dependent configuration has run on the fully wired manager.
        /// </summary>
        public void Init(CollectionOrder order, ICanvasCreator creator, IDependencyInjectionService diService, UnitVec2 vec, int historyCount, double scaleBase)
        {
            Order = order;
            mViewPortMargin = vec;

            mZoomCallbacks = new Dictionary<int, ZoomCallback>();

            // scaleBase reaches only CanvasManager. Every other manager created below is built
            // from scratch on each call.
            CanvasManager = new CanvasManager(creator, scaleBase);
            SetMe(CanvasManager);

            FigureBuilder = diService.FigureBuilder;
            FigureBuilder.SetManager(this);

            TextGeometryCreator = diService.TextGeometryCreator;

            LayerManager = new LayerManager();
            SetMe(LayerManager);

            EditModeManager = new EditModeManager(this);

            SelectionManager = new SelectionManager(CanvasManager.CanvasSelect);
            SetMe(SelectionManager);

            ElementManager = new ElementManager(CanvasManager.CanvasSelect);
            SetMe(ElementManager);

            GroupManager = new GroupManager();
            SetMe(GroupManager);

            // Text canvas ownership is set before TextObjectCanvasManager is constructed around
            // that canvas.
            CanvasManager.CanvasText.Owner = CanvasManager;
            DragDropManager = new DragDropManager(CanvasManager.CanvasTop, this);
            TextObjectCanvasManager = new TextObjectCanvasManager(CanvasManager.CanvasText, this);

            HistoryManager = new HistoryManager(historyCount);
            SetMe(HistoryManager);

            ToolManager = new ToolManager();
            SetMe(ToolManager);

            FreeFormFactory = diService.FreeFormFactory;

            UnitConverter.Init();

            MessageCenter = new MessageCenter(this, diService.Events);

            Clipboard = new Clipboard(this);

            // Every tool is registered before Current is looked up, because GetTool resolves from
            // this registry. ToolSelect therefore has to be registered first.
            ToolManager.RegistTool<ToolSelect>(new ToolSelect(ToolManager));
            ToolManager.RegistTool<ToolMove>(new ToolMove(ToolManager));
            ToolManager.RegistTool<ToolZoom>(new ToolZoom(ToolManager));
            ToolManager.RegistTool<ToolInputText>(new ToolInputText(ToolManager));
            ToolManager.RegistTool<ToolInputPath>(new ToolInputPath(ToolManager));
            ToolManager.RegistTool<ToolInputFreeHand>(new ToolInputFreeHand(ToolManager));
            ToolManager.RegistTool<ToolInputRhinestone>(new ToolInputRhinestone(ToolManager));

            ToolManager.Current = ToolManager.GetTool<ToolSelect>();

            // These implementers get their Manager assigned after construction.
            // TextObjectImplementer receives it through its constructor instead.
            ObjectZIndexImpl = new ObjectZIndexImplementer();
            ObjectZIndexImpl.Manager = this;

            GroupImpl = new GroupImplementer();
            GroupImpl.Manager = this;

            SCObjectImpl = new SCObjectImplementer();
            SCObjectImpl.Manager = this;

            SelectionImpl = new SelectionImplementer();
            SelectionImpl.Manager = this;

            TextObjectImpl = new TextObjectImplementer(this);

            UIContext = diService.UIContext;

            // The selection group can be set up only once both GroupManager and SelectionManager
            // exist.
            GroupManager.InitSelectionGroup();

            CanvasManager.SetToolModeChangedReceiver();

            // The canvas is hidden at this point of setup, and nothing else in Init shows it
            // again.
            CanvasManager.Hide();

            ThumbnailCreator = diService.ThumbnailCreator;
            ThumbnailCreator.Manager = this;

            diService.DeviceDependentConfig(this);

            Ready = true;
        }

        /// <summary>
        /// Uses the enum's numeric ordering. Any type between FreeSizeRectangle and
        /// FreeSizeComplexTrapezoid inclusive uses width, height and unit; every other type ignores
        /// them.
        /// </summary>
        public void SetCanvasType(CanvasMatType type, double width = 0, double height = 0, Unit unit = Unit.sc)
        {
            if (CanvasMatType.FreeSizeRectangle <= type && type <= CanvasMatType.FreeSizeComplexTrapezoid)
            {
                CanvasManager.SetCanvasTypeFreeSize(type, width, height, unit);
            }
            else
            {
                CanvasManager.SetCanvasType(type);
            }

            // This runs only until the canvas manager reports its margin initialised, so repeated
            // canvas changes do not reapply the constructor margin.
            if (!CanvasManager.IsInitalizedViewMargin && mViewPortMargin != null)
            {
                CanvasManager.SetViewMargin(mViewPortMargin.X, mViewPortMargin.Y, mViewPortMargin.Unit);
            }
        }

        /// <summary>
        /// An ImageTraceManager keeps its selection and element mode untouched.
        /// </summary>
        public void ClearSelection()
        {
            if (this is ImageTraceManager)
            {
                return;
            }

            SelectionManager.Clear();
            ElementManager.EndMode();
        }

        /// <summary>
        /// Calls back for every object on every layer: first each top-level item, then all of its
        /// nested descendants found through CheckNestedObject. The predicate always returns true,
        /// so nested traversal never stops early.
        /// </summary>
        public void GetAllObjects(GetAllObjectsCallback callback)
        {
            foreach (var l in LayerManager.Layers.Items)
            {
                // Each layer's items are copied first, so the callback can add or remove layer
                // items without breaking this enumeration.
                List<IScanCanvasObject> itemList = new List<IScanCanvasObject>();
                itemList.AddRange(l.Items.Items);
                foreach (var i in itemList)
                {
                    callback(i);
                    ScanCanvas.Group.GroupManager.CheckNestedObject(i.AsGroup(), (scobj) =>
                    {
                        callback(scobj);
                        return true;
                    });
                }
            }
        }

        /// <summary>
        /// Lazy depth-first walk across all layers in order. Nothing is read until the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<T> GetAllObjects<T>() where T : class, IScanCanvasObject
        {
            foreach (var l in LayerManager.Layers.Items)
            {
                foreach (var o in GetAllObjects<T>(l))
                {
                    yield return o;
                }
            }
        }

        public IEnumerable<T> GetAllObjectsOnLayer<T>() where T : class, IScanCanvasObject
        {
            return GetAllObjects<T>(LayerManager.Selected);
        }

        /// <summary>
        /// Static helper that needs no manager instance, only the layer's item list.
        /// </summary>
        public static IEnumerable<T> GetAllObjects<T>(ILayer layer) where T : class, IScanCanvasObject
        {
            return GetAllObjects<T>(layer.Items.Items);
        }

        /// <summary>
        /// Recursive preorder filter. An object that is both a T and a group is yielded first, then
        /// its descendants. For example, layer [A, G[B, C]] with every object matching gives A, G,
        /// B, C.
        /// </summary>
        public static IEnumerable<T> GetAllObjects<T>(IList<IScanCanvasObject> items) where T : class, IScanCanvasObject
        {
            foreach (var i in items)
            {
                var layerItem = i as T;
                if (layerItem != null)
                {
                    yield return layerItem;
                }

                if (!i.IsGroup())
                {
                    continue;
                }

                foreach (var o in GetAllObjects<T>(i.AsGroup().Items.Items))
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// Returns the first object with this id in layer order, checking each top-level item
        /// before its nested children, or null if none matches.
        /// </summary>
        public IScanCanvasObject Find(int Id)
        {
            IScanCanvasObject result = null;
            foreach (var l in LayerManager.Layers.Items)
            {
                // Snapshot of the layer items, taken the same way as in the callback overload.
                List<IScanCanvasObject> itemList = new List<IScanCanvasObject>();
                itemList.AddRange(l.Items.Items);
                foreach (var i in itemList)
                {
                    if (i.Id == Id)
                    {
                        result = i;
                        break;
                    }

                    // The nested visitor returns false on a hit to stop descending. The two breaks
                    // below then leave the item loop and the layer loop.
                    ScanCanvas.Group.GroupManager.CheckNestedObject(i.AsGroup(), (scobj) =>
                    {
                        if (scobj.Id == Id)
                        {
                            result = scobj;
                            return false;
                        }
                        return true;
                    });

                    if (result != null)
                    {
                        break;
                    }
                }

                if (result != null)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// A null freeForm is ignored. Otherwise it is centred on (x, y) in the given unit, shown,
        /// and added to the group or else to the selected layer. It is selected even when no layer
        /// is selected and nothing received it.
        /// </summary>
        public void AddFreeForm(IFreeForm freeForm, double x, double y, Unit unit, IGroup group)
        {
            if (freeForm == null)
            {
                return;
            }

            freeForm.MoveByCentralCoordinate(x, y, unit);
            freeForm.Show();

            if (group == null)
            {
                LayerManager.Selected?.Add(freeForm);
            }
            else
            {
                group.Add(freeForm);
            }

            SelectionManager.Select(freeForm);
        }

        /// <summary>
        /// A non-null ParentLayer answers directly. Otherwise the id search below covers layers and
        /// then groups.
        /// </summary>
        public IBaseSCObjectContainer FindContainer(IScanCanvasObject obj)
        {
            if (obj == null)
            {
                return null;
            }

            IBaseSCObjectContainer container = obj.ParentLayer;
            return container ?? FindContainer(obj.Id);
        }

        /// <summary>
        /// Checks only direct children of the container, with no recursion. Returns the container
        /// itself on a match, else null.
        /// </summary>
        private IBaseSCObjectContainer FindContainerSub(IBaseSCObjectContainer container, int id)
        {
            IBaseSCObjectContainer iObj = null;
            foreach (var i in container.Items.Items)
            {
                if (i.Id == id)
                {
                    iObj = container;
                    break;
                }
            }
            return iObj;
        }

        /// <summary>
        /// Layers are searched before the groups listed by GroupManager. If an id appears in both,
        /// the layer wins.
        /// </summary>
        public IBaseSCObjectContainer FindContainer(int id)
        {
            IBaseSCObjectContainer iObj = null;
            foreach (var layer in LayerManager.Layers.Items)
            {
                iObj = FindContainerSub(layer, id);
                if (iObj != null)
                {
                    break;
                }
            }

            if (iObj == null)
            {
                foreach (var group in GroupManager.Items.Items)
                {
                    iObj = FindContainerSub(group, id);
                    if (iObj != null)
                    {
                        break;
                    }
                }
            }

            return iObj;
        }

        /// <summary>
        /// Walks up the container chain. Each step looks up the container of the current container
        /// viewed as a group. The walk returns true once a layer is reached; a container that is
        /// not a group becomes null through the as-cast, which ends the walk with false.
        /// </summary>
        public bool ExistInTree(IScanCanvasObject obj)
        {
            bool exist = false;

            for (IBaseSCObjectContainer container = FindContainer(obj); container != null; container = FindContainer(container as IGroup))
            {
                if (container is ILayer)
                {
                    exist = true;
                    break;
                }
            }

            return exist;
        }

        /// <summary>
        /// Transfers objects to another manager. It returns false for a null target, an empty list,
        /// or when neither targetContainer nor a first target layer exists. On success it returns
        /// true, with each original removed here and a clone in the target.
        /// </summary>
        public bool MoveTo(IList<IScanCanvasObject> objects, IManager target, IBaseSCObjectContainer targetContainer = null)
        {
            if (target == null || objects.Count < 1)
            {
                return false;
            }

            IBaseSCObjectContainer container = targetContainer;
            if (container == null && target.LayerManager.Layers.Items.Count > 0)
            {
                container = target.LayerManager.Layers[0];
            }

            if (container == null)
            {
                return false;
            }

            target.SelectionManager.Clear();

            // The smallest left and top over all rotated bounds form a common origin. Objects
            // without a frame are skipped. Example: lefts 10 and 30 with tops 5 and 2 give origin
            // (10, 2), so clones land at (0, 3) and (20, 0), keeping their relative layout.
            double topOffsetX = double.MaxValue;
            double topOffsetY = double.MaxValue;
            foreach (var obj in objects)
            {
                var objFrame = obj.ObjFrame;
                if (objFrame == null)
                {
                    continue;
                }

                var rect = objFrame.RotatedBounds.Rect;
                if (rect.Left < topOffsetX)
                {
                    topOffsetX = rect.Left;
                }
                if (rect.Top < topOffsetY)
                {
                    topOffsetY = rect.Top;
                }
            }

            foreach (var obj in objects)
            {
                var objFrame = obj.ObjFrame;
                if (objFrame == null)
                {
                    continue;
                }

                var rect = objFrame.RotatedBounds.Rect;
                var clone = Clipboard.AbsCloneTo(target, rect.Left - topOffsetX, rect.Top - topOffsetY, obj);

                // Selection carries over: only clones of objects selected in this manager become
                // selected in the target.
                if (SelectionManager.IsSelected(obj))
                {
                    target.SelectionManager.Select(clone);
                }

                // Group parents use RemoveForce followed by RemoveIfEmpty, so a group left empty
                // by the move is dropped. Any other container uses a plain Remove.
                var parentContainer = FindContainer(obj);
                var group = parentContainer as IGroup;
                if (group == null)
                {
                    parentContainer.Remove(obj);
                }
                else
                {
                    group.RemoveForce(obj);
                    group.RemoveIfEmpty();
                }

                CanvasManager.Remove(obj.GetFigure());
            }

            // Every group is collected in preorder and then reversed, so inner groups are checked
            // before their parents. An outer group that becomes empty once its empty inner groups
            // are gone is then removed too.
            var groups = new List<IGroup>();
            GetAllObjects(obj =>
            {
                var group = obj.AsGroup();
                if (group != null)
                {
                    groups.Add(group);
                }
            });

            // 中のアイテムがない場合は作成しない→アイテムが削除された場合とアイテムがもともと空の場合で実質2回チェックすることになるのでIF文で潰して考慮する
            groups.Reverse();
            foreach (var group in groups)
            {
                group.RemoveIfEmpty();
            }

            // The source selection is refreshed after the removals, and the target's selection
            // status after the clones are selected.
            SelectionManager.Update();

            target.SelectionImpl.SetSelectionStatus();

            return true;
        }

        /// <summary>
        /// Index -1 is never decremented below, because oldIndex is at least -1. With a null target
        /// container, that check never matches anyway.
        /// </summary>
        private void RemoveFromParent(IList<IScanCanvasObject> objects)
        {
            int index = -1;
            RemoveFromParent(objects, null, ref index);
        }

        /// <summary>
        /// Detaches each object using a removal variant that depends on its parent. When an object
        /// leaves the target container from a position before the insertion index, index is reduced
        /// by one. Example: target [a, b, c, d], index 3, moving b (old index 1) gives index 2,
        /// which is still just before d once b is gone.
        /// </summary>
        private void RemoveFromParent(IList<IScanCanvasObject> objects, IBaseSCObjectContainer targetContainer, ref int index)
        {
            foreach (var obj in objects)
            {
                var parentContainer = FindContainer(obj);
                if (parentContainer != null)
                {
                    var oldIndex = parentContainer.Items.IndexOf(obj);
                    if (parentContainer is ILayer)
                    {
                        ((ILayer)parentContainer).RemoveForMoveTo(obj);
                    }
                    else
                    {
                        // Only when removing from the group that is also the destination is
                        // RemoveWithout1Check used; other groups use RemoveForAdd.
                        if (parentContainer == targetContainer && parentContainer is IGroup)
                        {
                            ((IGroup)parentContainer).RemoveWithout1Check(obj);
                        }
                        else
                        {
                            parentContainer.RemoveForAdd(obj);
                        }
                    }

                    if (parentContainer == targetContainer && index > oldIndex)
                    {
                        index--;
                    }
                }
            }
        }

        /// <summary>
        /// A null target does nothing. Each object is moved to the same index in turn. ParentLayer
        /// is set to the layer, or to null when the target is a group. An add message is sent, and
        /// group status is rechecked after each object.
        /// </summary>
        private void AddToContainer(IList<IScanCanvasObject> objects, IBaseSCObjectContainer targetContainer, int index)
        {
            if (targetContainer == null)
            {
                return;
            }

            ILayer layer = targetContainer as ILayer;
            foreach (var obj in objects)
            {
                targetContainer.Items.Move(index, obj);
                obj.ParentLayer = layer;

                SCObjectContainerUtils.SendAddMessage(this, targetContainer, obj);

                (targetContainer as IGroup)?.CheckGroupStatus();
            }
        }

        // 空グループ状態で親にしてしまうと親グループ情報を持てなくなるので変更通知ができない状態となり、align等が効かなくなります。
        // これを防ぐため、移動中は重い上に不安定になるため使いたくないのですが、子をもてない状態にする処理を追加します
        // ただ子オブジェクトが保持していたグループへの参照情報がそのままなので、今後問題になることもあるかも
        private void SetGroupChildLock(IList<IScanCanvasObject> objects, bool childLock)
        {
            // Non-group objects are ignored; only the groups among the given objects are locked or
            // unlocked.
            foreach (var obj in objects)
            {
                var group = obj.AsGroup();
                if (group != null)
                {
                    group.ChildLock = childLock;
                }
            }
        }

        /// <summary>
        /// Re-parents objects inside this document at the given index. Every occurrence of the
        /// target group is first removed from the caller's list, so a group is never moved into
        /// itself. That list is modified in place.
        /// </summary>
        public void MoveTo(IList<IScanCanvasObject> objects, IBaseSCObjectContainer targetContainer, int index)
        {
            IGroup currentEditingGroup = targetContainer as IGroup;

            // グループ編集中でグループ外部を呼び出そうとした時用
            while (objects.IndexOf(currentEditingGroup) > -1)
            {
                objects.Remove(currentEditingGroup);
            }

            // Z-index work is batched. EndUpdate runs in finally, and the single Sort happens once
            // the move is complete.
            ZIndexSolver.BeginUpdate();
            // The selection is copied before the move so it can be reselected afterwards.
            IScanCanvasObject[] selObjs = SelectionManager.Items.ToArray();
            try
            {
                // Groups are locked only between removal and re-adding, and unlocked right after.
                SetGroupChildLock(objects, true);

                RemoveFromParent(objects, targetContainer, ref index);

                AddToContainer(objects, targetContainer, index);

                SetGroupChildLock(objects, false);

                // When the target is a group, its editor is reopened on it.
                if (currentEditingGroup != null)
                {
                    EditModeManager.StartGroupEditor(currentEditingGroup, true);
                }
                else
                {
                    // 今より子の深さが浅くなるグループが閉じられて、開いた扱いになってしまうのを防止（以下のSM.Clear/Select/Updateではダメ。ただcurrentEditingGroupと同じときはもともと設定済みでNOP）
                    EditModeManager.EndGroupEditor();
                }

                // Clear then Select then Update reapplies the pre-move selection against the new
                // parents.
                SelectionManager.Clear();
                SelectionManager.Select(selObjs);
                SelectionManager.Update(selObjs);
            }
            finally
            {
                ZIndexSolver.EndUpdate();
            }

            ZIndexSolver.Sort(this);
        }

        /// <summary>
        /// The select tool, group editing and text editing are ended before the containers are
        /// cleared, so none of them still points at removed objects.
        /// </summary>
        private void ClearAllObjects()
        {
            ToolManager.ChangeTool<ToolSelect>();
            EditModeManager.EndGroupEditor();
            TextObjectCanvasManager.EndTextEdit();

            LayerManager.Clear();
            GroupManager.Clear();
            ElementManager.EndMode();
            CanvasManager.Clear();
        }

        /// <summary>
        /// History is prohibited so the reset and the new layer are not recorded. History, z-index
        /// batching and sorting are restored in finally even if clearing throws. Selection is
        /// cleared only on success.
        /// </summary>
        public void CreateNew(string newLayerName)
        {
            HistoryManager.Prohibit(true);
            ZIndexSolver.BeginUpdate();
            try
            {
                ClearAllObjects();
                var newLayer = LayerManager.Create(newLayerName);
                LayerManager.Selected = newLayer;
            }
            finally
            {
                HistoryManager.Unprohibit(true);
                ZIndexSolver.EndUpdate();
                ZIndexSolver.Sort(this);
            }
            SelectionManager.Clear();
        }

        // Manager内部でコントロールの状態を問い合わせるのは気持ち悪いがしかたない
        // このメソッドを使う側が判定に使いたい状態が多いはずなので内部状態も公開したいが、現状見直すのがたいへんな上いらない変更コストが増えるため保留
        public MouseWheelZoomActionParam CalcWheelZoomByCallback(int delta)
        {
            // By default the current scale comes back with invoke false.
            var scalePercent = CanvasManager.ScalePercent;

            var keyModKeys = ModifierKeyCombination.Create(Global.InputDevices.Keyboard);
            // Zoom is suppressed when either of the two lowest bits of the current tool's
            // InputDeviceStatus is set. For example, status 2 gives 2 & 3 = 2, so the zoom is
            // ignored.
            var ignoreZoom = (ToolManager.Current.InputDeviceStatus & 3) != 0;
            // Applies only when the held modifier combination is configured and zoom is not
            // suppressed. The new scale is then computed from delta and the current ScalePercent.
            var invoke = MouseWheelZoomConfig.Contains(keyModKeys) && !ignoreZoom;
            if (invoke)
            {
                scalePercent = MouseWheelZoomConfig.Invoke(keyModKeys, delta, CanvasManager.ScalePercent);
            }

            return new MouseWheelZoomActionParam(invoke, scalePercent);
        }

        /// <summary>
        /// True only when the bounds of every flattened figure lie inside the work area, passing a
        /// tolerance argument of 1. A form with no figures passes, because All over an empty set is
        /// true.
        /// </summary>
        public bool CheckCutArea(IFreeForm freeForm)
        {
            Rect workArea = CanvasManager.CanvasBack.WorkAreaFromCanvasOrigin;

            var ff = freeForm as BaseFreeForm;
            var flatten = ff.GetFlatten(false);
            var result = flatten.Figures.All(f => workArea.Contains(f.GetBounds(), 1));

            return result;
        }

        /// <summary>
        /// Always passes while align marks are not actually visible. Otherwise each figure's bounds
        /// are tested against every mark rectangle.
        /// </summary>
        public bool CheckAlignMark(IFreeForm freeForm)
        {
            if (!CanvasManager.AlignMarkActuallyVisible)
            {
                return true;
            }

            Rect[] alignRects = CanvasManager.AlignMarkAreas;

            // freeFormの全FreeFormフラット化する
            var ff = freeForm as BaseFreeForm;
            var flatten = ff.GetFlatten(false);

            // 各アラインマークのらRectと交差する図形
            // 交差しているアラインマークのみ要素に登録する
            var intersectRects = flatten.Figures.ToDictionary(f => f, f => f.GetBounds());

            // 交差していないアラインマーク要素を除去し、リストに所属している要素に内包しているアラインマークがあった場合は
            // falseを返し、処理を抜ける
            foreach (var figure in intersectRects.ToList())
            {
                // The dictionary is iterated through a ToList copy, so entries can be removed
                // inside the loop. The containment test below still runs for a figure just
                // removed.
                if (alignRects.All(a => !a.IntersectsWith(figure.Value, 1)))
                {
                    intersectRects.Remove(figure.Key);
                }

                if (alignRects.Any(a => a.Contains(figure.Value, -1)))
                {
                    return false;
                }
            }

            // No figure touches any mark, so the form cannot overlap one.
            if (intersectRects.Count == 0)
            {
                return true;
            }

            // リストに登録してあるfigureにアラインマークが処理で取りきれなかったものが内包していないか、
            // アラインマークと交差していた場合はfalse
            foreach (var figure in intersectRects.Keys)
            {
                // Figures that touch a mark fail when any single segment's bounds lie inside a
                // mark, or when the figure intersects the work-area geometry.
                if (figure.Items.Any(seg => alignRects.Any(a => a.Contains(seg.Bounds, -1))))
                {
                    return false;
                }

                if (figure.IntersectsWith(CanvasManager.WorkAreaGeometry))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Messaging is stopped before the objects are cleared, so no message task runs against
        /// objects being torn down.
        /// </summary>
        public virtual void Dispose()
        {
            // MesseageCenterはタスクの開始、終了が繰り返されるが、その途中でリソースが破棄されるとまずいので
            MessageCenter.Stop();

            // 多くのポインタはマネージャ内に最低1つは所持している。これへのアクセスでリソースへ循環アクセスが生じるのか、なんなのか、都合が悪いことがあったら調査する
            ClearAllObjects();
        }

        public string Name { get; set; }

        public void Rearrange(RearrangeType type)
        {
            switch (type)
            {
                case RearrangeType.ByRotatingAnyAngle: // 00, 45, 90, 135, 180, 225, 270, 315
                    break;

                case RearrangeType.ByRotating0or180:
                    break;

                case RearrangeType.WithoutRotating:
                    break;
            }
        }
    }
}
