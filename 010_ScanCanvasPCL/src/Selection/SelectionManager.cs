/*
 * Tracks the selected canvas objects, each mapped to its on-canvas selection frame, and mirrors
 * them into the group manager's temporary group. When more than one item is selected, that group
 * gets a frame of its own. Selecting and deselecting follow a common order: push undo history if
 * needed, add or remove frames, hide the group frame, rebuild the temporary group, show the group
 * frame again for multiple items, adjust handle visibility, then post messages. SelectAndEdit
 * decides whether to enter or leave group editing before selecting. Removal, moving, zooming and
 * selection-state events act on the current selection, and StopUpdating suspends frame updates
 * until its token is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Linq.EnumExtension;
using ScanCanvas.Canvas;
using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Text;

namespace ScanCanvas.Selection
{
    public class SelectionManager : ManagerBase, ISelectionManager
    {
        /// <summary>
        /// Keys are the selected objects plus, when shown, SelectionGroup itself.
        /// </summary>
        Dictionary<IScanCanvasObject, IUISelectionFrame> selections;

        public IUISelectionFrame SelectionFrame
        {
            get
            {
                // Prefers the group frame; otherwise the lone frame; with no entries, or several
                // without a group frame, it is null.
                if (selections.ContainsKey(SelectionGroup)) return selections[SelectionGroup];
                else if (selections.Keys.Count == 1) return selections[selections.Keys.First()];
                return null;
            }
        }

        public IList<IScanCanvasObject> Items
        {
            get
            {

                // Returns a fresh copy without the group key, so callers may change it without
                // touching the dictionary.
                var list = new List<IScanCanvasObject>(selections.Keys);
                list.Remove(SelectionGroup);
                return list;
            }

        }

        public int Count
        {
            get
            {
                // Counts dictionary entries, which include the group frame: two selected items
                // give 3.
                return selections.Count;
            }
        }

        public ISelectionGroup SelectionGroup
        {
            get
            {
                return Owner.GroupManager.TempGroup;
            }
        }

        ISelectionCanvasContainer canvas;

        SelectingFrameOn mFrameOn = SelectingFrameOn.None;
        public SelectionManager(ISelectionCanvasContainer canvasContainer)
        {
            canvas = canvasContainer;
            selections = new Dictionary<IScanCanvasObject, IUISelectionFrame>();
        }

        public SelectingFrameOn FrameOn
        {
            get
            {
                // Reports None whenever nothing is selected, whatever value was stored.
                if (Items.Count == 0) return SelectingFrameOn.None;
                return mFrameOn;
            }
            set
            {
                mFrameOn = value;
            }
        }

        public bool Select(IScanCanvasObject obj)
        {
            if (selections.ContainsKey(obj)) return false;

            // The edit mode may map the object to another one or reject it with null, so the
            // membership check is repeated on the result.
            obj = Owner.EditModeManager.EditMode.GetSelectionObject(Owner, obj);
            if (obj == null) return false;

            if (selections.ContainsKey(obj)) return false;
            // History is pushed only after both early returns, so a refused select records
            // nothing.
            if (Owner.HistoryManager.NeedSelection)
                Owner.HistoryManager.PushDo();

            CreateSelectionFrame(obj);
            UpdateSelectionFramePointVisibility();

            // The group frame is removed before the temporary group is refilled and recreated
            // after, so it is always built from the new member set.
            HideMultipleSelectionFrame();

            SelectionGroup.Clear();
            foreach (var s in Items)
                SelectionGroup.Add(s);

            if (Items.Count > 1)
                ShowMultipleSelectionFrame();

            UpdateSelectionFramePointVisibilityForSpecialObject();
            PostSCObjectChanged(obj, ChangePropOperation.Select);

            PostChanged();
            return true;
        }

        public void Select(params IScanCanvasObject[] objects)
        {
            // An empty call returns before history; otherwise history is pushed once even if every
            // object is already selected.
            if (objects.Length < 1) return;

            if (Owner.HistoryManager.NeedSelection)
                Owner.HistoryManager.PushDo();

            foreach (var item in objects)
            {
                if (!selections.ContainsKey(item))
                {
                    var so = Owner.EditModeManager.EditMode.GetSelectionObject(Owner, item);
                    if (so != null && !selections.ContainsKey(so))
                        CreateSelectionFrame(so);
                }
            }

            UpdateSelectionFramePointVisibility();

            HideMultipleSelectionFrame();

            SelectionGroup.Clear();
            foreach (var item in Items)
                SelectionGroup.Add(item);


            // Unlike single Select, this message carries all Items, not just the new ones, and it
            // is posted before the group frame is shown.
            PostSCObjectChanged(Items.ToList(), ChangePropOperation.Select);

            if (Items.Count > 1)
                ShowMultipleSelectionFrame();

            UpdateSelectionFramePointVisibilityForSpecialObject();
            PostChanged();
        }

        public bool CanResize()
        {
            // The rhinestone check comes first; after that a single path-fitting item may resize,
            // and otherwise any PathFittingGroup among Items forbids it.
            if (!ScanCanvas.Rhinestone.RhinestoneManager.CanResizeRhinestone(Owner))
                return false;

            if (Items.SingleValue()?.IsPathFitting == true) return true;
            return !Manager.GetAllObjects<ScanCanvas.Group.PathFittingGroup>(Items).Any();
        }
        private void UpdateSelectionFramePointVisibilityForSpecialObject()
        {
            // When resizing is not allowed, handles are hidden on every frame, the group frame
            // included.
            if (!CanResize())
            {
                foreach (var pair in selections)
                {
                    pair.Value.PointIsVisible = false;
                }
            }
            if (Items.Any(obj => obj.IsPathFitting && obj.AsFreeForm()?.IsGuideLine != true))
            {
                foreach (var pair in selections)
                {
                    pair.Value.XPointIsVisible = pair.Value.YPointIsVisible = false;
                }
            }

            if (Items.Count == 1)
            {
                if (Items[0].IsPathFitting)
                {
                    var param = Owner.TextObjectImpl.GetPathFittingParam(Items[0]);


                    // If no parameter is found, param?.XPosition is null, which differs from
                    // Distribute, so the handle is still set, to hidden for guide lines and shown
                    // otherwise.
                    if (param?.XPosition != AlignPosition.Distribute)
                    {
                        if (Items[0].AsFreeForm()?.IsGuideLine == true)
                            selections[Items[0]].PathFittingPointIsVisible = false;
                        else
                            selections[Items[0]].PathFittingPointIsVisible = true;
                    }
                    // A text free form on a path loses its rotation handle and move area.
                    if (Items[0].IsFreeForm() && Items[0].AsFreeForm().IsTextObject)
                    {
                        selections[Items[0]].RotationPointIsVisible = false;
                        selections[Items[0]].MoveAreaIsVisible = false;
                    }
                }
            }
            else
            {
                // With zero or several items, no frame shows a path-fitting handle.
                foreach (var pair in selections)
                {
                    pair.Value.PathFittingPointIsVisible = false;
                }
            }
        }
        public bool SelectAndEdit(IScanCanvasObject obj)
        {
            // Locked objects are refused before the rhinestone mapping, and the element editor is
            // cleared only once the mapped object is known to be unselected.
            if (obj.Locked) return false;

            obj = Rhinestone.RhinestoneManager.GetSelectionObject(Owner, obj);
            if (selections.ContainsKey(obj)) return false;
            Owner.ElementManager.Clear();

            var objGroup = Owner.GroupManager.FindGroup(obj);
            var editGroup = Owner.EditModeManager.EditMode.Group;

            // Four cases: ungrouped with no group in edit, add to selection; ungrouped while a
            // group is edited, leave the editor and replace the selection; in the edited group,
            // add; in another group, enter that group's editor and replace the selection.
            if (objGroup == null)
            {
                if (editGroup == null)
                    return Select(obj);
                else
                {
                    Owner.EditModeManager.EndGroupEditor();
                    return SelectAndClear(obj);
                }
            }
            else
            {
                if (objGroup == editGroup)
                    return Select(obj);
                else
                {
                    Owner.EditModeManager.StartGroupEditor(objGroup, true);
                    return SelectAndClear(obj);
                }
            }
        }
        private void UpdateSelectionFramePointVisibility()
        {
            // Handles, move area and rotation stay visible only while fewer than two free forms or
            // groups are selected; two free forms hide them on every frame.
            bool pointVisible = selections.Keys.Count(obj => obj.AsFreeForm() != null || obj.AsGroup() != null) < 2;
            foreach (var frame in selections.Values)
            {
                {
                    frame.PointIsVisible = pointVisible;
                    frame.MoveAreaIsVisible = pointVisible;
                    frame.RotationPointIsVisible = pointVisible;
                }
            }
        }
        private void CreateSelectionFrame(IScanCanvasObject obj)
        {
            IUISelectionFrame frame = Owner.FreeFormFactory.CreateSelectionFrame(obj, canvas);
            // Dictionary.Add throws on a duplicate key, which is why every caller checks
            // ContainsKey first.
            selections.Add(obj, frame);
        }
        public bool SelectAndClear(IScanCanvasObject obj)
        {
            if (obj.Locked) return false;

            // When exactly one object is selected, asking for it again, or for anything nested
            // inside it, returns true without changing the selection.
            if (selections.Count == 1 && Owner.GroupManager.TempGroup.Items.Count == 1)
            {
                bool exists = selections.ContainsKey(obj);
                ScanCanvas.Group.GroupManager.CheckNestedObject(selections.Keys.First().AsGroup(), scobj =>
                {
                    if (scobj == obj)
                    {
                        exists = true;
                        return false;
                    }
                    return true;
                });
                if (exists) return true;
            }

            bool ret = false;
            // History recording is prohibited around the clear-and-select pair and re-enabled in
            // finally, even if Select throws.
            if (Owner.HistoryManager.NeedSelection)
                Owner.HistoryManager.Prohibit(true);
            try
            {
                Owner.ClearSelection();
                ret = Select(obj);
            }
            finally
            {
                if (Owner.HistoryManager.NeedSelection)
                    Owner.HistoryManager.Unprohibit(true);
            }
            return ret;
        }
        private IFigure GetFigure(IScanCanvasObject obj)
        {
            IFigure figure = null;
            // Null input and objects that are not free forms both give null.
            if (obj != null)
            {
                var freeForm = obj.AsFreeForm();
                if (freeForm != null)
                    figure = freeForm.Figure;
            }
            return figure;
        }
        public bool Deselect(params IScanCanvasObject[] objects)
        {
            var deselected = objects.Where(obj =>
            {
                if (!selections.ContainsKey(obj)) return false;
                IFreeForm freeForm = obj as IFreeForm;
                // Free forms marked AlwaysSelected are filtered out and cannot be deselected here.
                if (freeForm != null && freeForm.AlwaysSelected) return false;
                return true;
            }).ToArray();

            if (deselected.Count() == 0) return false;

            // With an unrotated group, frames are removed in place; otherwise the remaining
            // objects are cleared and selected again so the temporary group is rebuilt from
            // scratch.
            if (SelectionGroup.Angle == 0)
            {
                SimpleDeselect(deselected);
                return true;
            }


            var remains = selections.Keys.Except(deselected).ToArray();
            Clear();
            Select(remains);

            return true;
        }

        private void SimpleDeselect(IScanCanvasObject[] objects)
        {
            if (Owner.HistoryManager.NeedSelection)
                Owner.HistoryManager.PushDo();

            foreach (var obj in objects)
            {
                RemoveSelectionFrame(obj);
                Owner.GroupManager.TempGroup.Remove(obj);
            }

            PostSCObjectChanged(objects, ChangePropOperation.Deselect);


            UpdateSelectionFramePointVisibility();

            HideMultipleSelectionFrame();
            if (selections.Count > 1)
                ShowMultipleSelectionFrame();
            UpdateSelectionFramePointVisibilityForSpecialObject();
            PostChanged();
        }
        private void RemoveSelectionFrame(IScanCanvasObject obj)
        {
            // The indexer throws if obj has no frame, so callers must pass a selected object.
            canvas.Remove(selections[obj]);
            selections.Remove(obj);
        }
        public void Clear()
        {
            // Returns quietly when neither frames nor temporary group members exist, so no history
            // is pushed.
            if (selections.Count < 1 && Owner.GroupManager.TempGroup.Items.Count < 1) return;

            if (Owner.HistoryManager.NeedSelection)
                Owner.HistoryManager.PushDo();

            // Every frame leaves the canvas, but AlwaysSelected free forms keep their dictionary
            // entries and get no deselect message.
            var freeForms = selections.Keys.Where(obj => obj.AsFreeForm()?.AlwaysSelected != true).ToArray();
            Owner.GroupManager.TempGroup.Clear();

            foreach (var s in selections.Values)
            {
                canvas.Remove(s);
            }
            foreach (var remain in freeForms)
                selections.Remove(remain);

            PostSCObjectChanged(freeForms, ChangePropOperation.Deselect);
            UpdateSelectionState();
            PostChanged();
        }
        public void Reselect()
        {
            // Items is copied before Clear, because Clear empties the dictionary it reads.
            var objs = Items.ToList();
            Clear();
            foreach (var obj in objs)
            {
                Select(obj);
            }
        }

        public void Update()
        {
            // While a StopUpdating token is alive, frames are not refreshed and the group cache is
            // not cleared.
            if (stopUpdating) return;
            foreach (var selection in selections.Values)
            {
                selection.Update();
            }

            SelectionGroup.ObjFrame.ClearCache();
        }

        public void Update(IEnumerable<IScanCanvasObject> objects)
        {
            foreach (var obj in objects)
            {
                if (selections.ContainsKey(obj))
                    selections[obj].Update();
            }
            // The group frame is always refreshed as well, since any member change can move its
            // bounds.
            if (selections.ContainsKey(SelectionGroup))
                selections[SelectionGroup].Update();
        }

        public bool IsSelected(IScanCanvasObject freeForm)
        {
            return selections.ContainsKey(freeForm);
        }

        public bool IsSelectedGroup(IScanCanvasObject obj)
        {
            if (IsSelected(obj)) return true;
            var group = Owner.GroupManager.FindGroup(obj);
            // Walks up through parent groups until one is selected or FindGroup returns null.
            while (group != null)
            {
                if (IsSelected(group)) return true;
                group = Owner.GroupManager.FindGroup(group);
            }
            return false;
        }


        public void Remove(IScanCanvasObject obj)
        {
            // Drops the frame if present, takes the object out of the temporary group, then
            // deletes it from the document.
            if (selections.ContainsKey(obj))
            {
                canvas.Remove(selections[obj]);
                selections.Remove(obj);
            }

            Owner.GroupManager.TempGroup.Remove(obj);
            RemoveObject(obj);
        }

        public void RemoveObject(IScanCanvasObject obj)
        {
            Owner.HistoryManager.Prohibit(true);
            try
            {
                IBaseSCObjectContainer container = Owner.FindContainer(obj);
                if (container != null)
                {
                    // The parent group's child angles are reset after removal, and z-order is
                    // re-sorted before the removal message is sent.
                    container.Items.Remove(obj);
                    (container as IGroup)?.ResetChildrenAngle();
                }
                obj.FastRemove();

                ZIndexSolver.Sort(Owner);

                SCObjectContainerUtils.SendRemoveMessage(Owner, container, obj);
            }
            finally
            {
                Owner.HistoryManager.Unprohibit(true);
            }
        }

        public void Remove()
        {
            Owner.HistoryManager.Prohibit(true);
            try
            {
                // ProhibitEnd is held true during the loop and reset in finally; any open group
                // editor is ended only after all objects are gone.
                Owner.EditModeManager.ProhibitEnd = true;
                try
                {
                    // Keys are copied with ToList because each Remove deletes from the dictionary
                    // being enumerated.
                    foreach (var obj in selections.Keys.ToList())
                        Remove(obj);
                }
                finally
                {
                    Owner.EditModeManager.ProhibitEnd = false;
                }

                if (Owner.EditModeManager.EditMode.Group != null)
                    Owner.EditModeManager.EndGroupEditor();
            }
            finally
            {
                Owner.HistoryManager.Unprohibit(true);
            }
            PostChanged();
        }

        private void ShowMultipleSelectionFrame()
        {
            if (selections.ContainsKey(SelectionGroup))
            {
                return;
            }
            SelectionGroup.Init();
            CreateSelectionFrame(SelectionGroup);
        }

        private void HideMultipleSelectionFrame()
        {
            if (!selections.ContainsKey(SelectionGroup))
            {
                return;
            }
            RemoveSelectionFrame(SelectionGroup);
        }
        public void HideSelectionFrameWhenMulipleSelection()
        {
            // Individual frames are hidden only when the temporary group holds more than one item.
            if (SelectionGroup.Items.Count > 1)
            {
                foreach (var obj in Items)
                {
                    selections[obj].Hide();
                }
            }
        }
        public void ShowSelectionFrameWhenMulipleSelection()
        {
            // This count includes the group frame entry, so one item plus the group frame already
            // counts as multiple.
            bool multipleSelection = selections.Count > 1;
            foreach (var obj in Items)
            {
                selections[obj].Show(multipleSelection);
            }
            UpdateSelectionFramePointVisibilityForSpecialObject();
        }

        private void PostSCObjectChanged(IScanCanvasObject obj, ChangePropOperation op)
        {
            Owner.MessageCenter.Post(new SCObjectMessage_ChangeProperty(obj, op));
        }

        private void PostSCObjectChanged(IList<IScanCanvasObject> objs, ChangePropOperation op)
        {
            Owner.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(objs, op));
        }

        private void PostChanged()
        {
            SelectionMessage_Base message;
            // The message type depends on whether CheckCaller reports the "SelectionImplementer"
            // caller.
            if (Global.NativeOperator.CheckCaller("SelectionImplementer"))
                message = new SelectionMessage_Changed();
            else
                message = new SelectionMessage_ChangedByLibray();

            Owner.MessageCenter.Post(message);
            // Runs later on the UI context: if the selection is then empty and the current tool is
            // not dragging, group editing ends.
            Owner.UIContext.BeginInvoke(() =>
            {
                if (Items.Count == 0 && !Owner.ToolManager.Current.Dragging)
                {
                    Owner.EditModeManager.EndGroupEditor();
                }
            });
        }

        public void SelectAll()
        {
            Owner.EditModeManager.EditMode.SelectAll(Owner);
        }

        public void Move(double x, double y, Unit unit)
        {
            // MoveAll is used here, while the fixed-distance variants call Move, MoveX and MoveY
            // on the same group.
            SelectionGroup.MoveAll(x, y, unit);
        }

        public void MoveWithFixedDistance(double x, double y, Unit unit)
        {
            SelectionGroup.Move(x, y, unit);
        }

        public void MoveWithFixedDistanceX(double x, Unit unit)
        {
            SelectionGroup.MoveX(x, unit);
        }

        public void MoveWithFixedDistanceY(double y, Unit unit)
        {
            SelectionGroup.MoveY(y, unit);
        }

        public IResizeToolTip ResizeToolTip { get { return canvas.ResizeToolTip; } }

        public event EventHandler SelectionStateChanged;

        protected virtual void OnSelectionStateChanged(EventArgs e)
        {
            if (SelectionStateChanged != null)
                SelectionStateChanged(this, e);
        }

        SelectionState selectionState;

        public SelectionState SelectionState
        {
            get
            {
                return selectionState;
            }

            // The setter raises SelectionStateChanged every time, even when the value is
            // unchanged.
            set
            {
                selectionState = value;
                OnSelectionStateChanged(new EventArgs());
            }
        }

        public void UpdateSelectionState()
        {
            // Uses Items, so the group frame entry never affects the state: two items give
            // MultiSelection.
            switch (Items.Count)
            {
                case 0:
                    SelectionState = Selection.SelectionState.NoSelection;
                    break;
                case 1:
                    SelectionState = Selection.SelectionState.SingleSelection;
                    break;
                default:
                    SelectionState = Selection.SelectionState.MultiSelection;
                    break;
            }
        }


        bool stopUpdating = false;
        /// <summary>
        /// Meant for a using block; the flag is a single bool, not a counter, so disposing any
        /// token resumes updates.
        /// </summary>
        public IDisposable StopUpdating()
        {
            return new StopSelectionUpdating(this);
        }
        internal void BeginStopintUpdate()
        {
            stopUpdating = true;
        }
        internal void EndStopingUpdate()
        {
            stopUpdating = false;
        }
        public void DeselectLockedObject()
        {
            // Goes through Deselect, so AlwaysSelected free forms stay selected and the
            // rotated-group rebuild still applies.
            Deselect(Items.Where(obj => obj.Locked).ToArray());
        }
        public void Zoom()
        {
            if (Items.Count == 0) return;
            // Zooms to the rotated bounds of the whole temporary group rather than to any single
            // item.
            var rect = SelectionGroup.ObjFrame.RotatedBounds.Rect;
            Owner.CanvasManager.ZoomInOnRect(rect);
        }

        class StopSelectionUpdating : IDisposable
        {
            SelectionManager selectionManager;
            public StopSelectionUpdating(SelectionManager sm)
            {
                selectionManager = sm;
                selectionManager.BeginStopintUpdate();
            }
            public void Dispose()
            {
                selectionManager.EndStopingUpdate();
            }
        }
    }
}
