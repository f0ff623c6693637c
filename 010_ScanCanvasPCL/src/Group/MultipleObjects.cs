/*
 * Holds a group of canvas objects (free forms and nested groups) and applies each edit to every
 * child, recursing into nested groups: moving, rotating, stretching, flipping, locking, showing
 * and hiding, and style changes. Children live in an ordered collection, and where a new child is
 * inserted depends on the manager's TopIsLast. Long edits use paired Begin/End calls (update,
 * stretch, moving, rotate). These calls reach the children and make GetBounds return a cached
 * rectangle instead of recomputing the union of the children. Every removal passes through
 * InnerRemove with flags set by the public entry points, and changes clear cached frames up the
 * chain of parent groups.
 */
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Collections;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using static ScanCanvas.Figure.LineProperty;

namespace ScanCanvas.Group
{
    public class MultipleObjects : BaseScanCanvasObject, IMultipleObjects
    {
        #region メンバ変数

        /// <summary>
        /// Backing value for Locked. The Locked setter also pushes the value to children, while
        /// SetLockedOnly changes only this group.
        /// </summary>
        private bool mLocked;
        private string mName;
        private bool mVisible;
        /// <summary>
        /// Guard against re-entering InnerRemove. While it is true, a nested removal on this group
        /// returns at once.
        /// </summary>
        private bool mProcessingInnerRemove;

        /// <summary>
        /// Frame built around this group in the constructor. It supplies Bounds, PathGeometry and
        /// the cache that ClearCache resets.
        /// </summary>
        private MultipleObjectsFrame objFrame;
        protected delegate void FreeFormActionCallback(BaseFreeForm freeform);
        protected delegate void GroupActionCallback(IMultipleObjects group);

        /// <summary>
        /// Snapshot of GetBounds taken in BeginMoving and shifted by MoveBy while moving. GetBounds
        /// returns it while updating or moving, and EndMoving sets it to null.
        /// </summary>
        private Rect tempBounds;
        /// <summary>
        /// Unrotated frame bounds taken at the outermost BeginStretch. Stretch steps use it as the
        /// fixed reference and keep it in step with the scaled shape.
        /// </summary>
        private Rect stretchBounds;
        /// <summary>
        /// Counter behind IsUpdating. BeginUpdate returns early when it is already positive, so it
        /// does not rise above one through that method.
        /// </summary>
        private int isUpdating;
        /// <summary>
        /// Nesting depth of BeginStretch. Only the step from 0 to 1 captures stretchBounds, and
        /// only the return to 0 in EndStretch finishes the stretch.
        /// </summary>
        private int IsStretching;
        /// <summary>
        /// True between BeginMoving and EndMoving. While set, MoveBy shifts the cached rectangles
        /// instead of clearing caches and redrawing.
        /// </summary>
        private bool IsMoving = false;
        /// <summary>
        /// Snapshots of GetBoundsWithGroup and GetAngleWithGroup taken in BeginMoving. They are
        /// returned in place of fresh computations while moving.
        /// </summary>
        private Rect tempBoundsWithGroup;
        private double tempAngleWithGroup;
        #endregion メンバ変数

		#region プロパティ

        /// <summary>
        /// 親コンテナ
        /// </summary>
        public IGroupManager Owner { get; private set; }

        /// <inheritdoc />
        /// <summary>
        /// 親コンテナ
        /// </summary>
        public IBaseSCObjectContainer Parent => this.Manager.FindContainer(this);

        /// <summary>
        /// Set to true while BeforeRemoveByContainer empties the group and while RemoveForAdd runs,
        /// so the remove hooks can tell those cases apart.
        /// </summary>
        protected bool Removing { get; private set; }
        /// <summary>
        /// A group never reports itself as a free form. AsFreeForm and GetFigure likewise return
        /// null.
        /// </summary>
        public bool IsFreeForm()
        {
            return false;
        }

        public bool IsGroup()
        {
            return (this is IGroup);
        }

        public bool IsRhinestoneGroup()
        {
            return (this is RhinestoneGroup);
        }

        public bool IsReadyMadeRhinestoneGroup()
        {
            return (this is ReadyMadeRhinestoneGroup);
        }

        public bool IsOrderMadeRhinestoneGroup()
        {
            return (this as OrderMadeRhinestoneGroup) != null;
        }

        public IFreeForm AsFreeForm()
        {
            return null;
        }

        /// <summary>
        /// Hides the base member. It returns this only when the runtime type implements IGroup, and
        /// null otherwise.
        /// </summary>
        public new IGroup AsGroup()
        {
            return this as IGroup;
        }

        public IFigure GetFigure()
        {
            return null;
        }

        /// <summary>
        /// PathFittingのフィルタ
        /// </summary>
        /// <returns>IsPathFitting</returns>
        public bool IsPathFitting => this as PathFittingGroup != null;

        /// <summary>
        /// Itemsの定義
        /// </summary>
        public ICollection2<IScanCanvasObject> Items { get; private set; }

        /// <summary>
        /// Exposes the group's own frame under the base frame type, so callers can treat groups and
        /// free forms alike.
        /// </summary>
        public SCObjectFrame ObjFrame => objFrame;

        /// <summary>
        /// オブジェクトの枠の形状を表す Geometory
        /// </summary>
        public PathGeometry FramePathGeometry => ObjFrame.PathGeometry;

        /// <summary>
        /// Taken from the frame's bounds, not from GetBounds, so the temporary rectangles used
        /// while moving or stretching do not affect it directly.
        /// </summary>
        public DoublePoint CenterPoint => ObjFrame.Bounds.CenterPoint;

		#endregion プロパティ

        /// <summary>
        /// Manager is taken from owner.Owner, and Items is built from Manager.Order. The owner must
        /// therefore be non-null with its Owner set. A new group starts visible and unlocked.
        /// </summary>
        public MultipleObjects(IGroupManager owner, string name, bool needMessage)
        {
            mVisible = true;
            mName = name;
            NeedMessage = needMessage;
            Owner = owner;
            this.Manager = owner != null ? owner.Owner : null;
            objFrame = new MultipleObjectsFrame(this);
            Items = new ScanCanvas.Collections.Collections<IScanCanvasObject>(this.Manager.Order);
        }

        #region メソッド

        /// <summary>
        /// Default cloning produces an asset-type group with no rhinestone arrangement parameters.
        /// Subclasses can call GroupClone with other types.
        /// </summary>
        public virtual IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            return GroupClone(manager, needMessage, GroupType.Asset, null);
        }

        /// <summary>
        /// Builds the copy through the target manager's GroupManager and children are added to it
        /// one by one. IsAsset is copied only when this object implements IGroup. The clone
        /// receives the same name and angle and is left hidden.
        /// </summary>
        protected IScanCanvasObject GroupClone(IManager manager, bool needMessage, GroupType groupType = GroupType.Asset, RhinestoneArrrangementParam arrangeParam = null)
        {
            bool isAsset = false;
            if (this is IGroup)
                isAsset = ((IGroup)this).IsAsset;

            IGroup clone = manager.GroupManager.Create(Name, isAsset, needMessage, groupType, arrangeParam);
            clone.Angle = Angle;
            // The clone stays hidden after cloning. Callers that need it shown must set Visible
            // themselves.
            clone.Visible = false;

            IEnumerable<IScanCanvasObject> items;
            // If TopIsFirst and TopIsLast are opposites, Add inserts at index 0 when TopIsFirst is
            // set. Visiting the children [A,B,C] in the order C, B, A then rebuilds [A,B,C] in the
            // clone.
            if (!manager.TopIsFirst)
                items = Items.Items;
            else
                items = Items.Items.Reverse();

            foreach (var item in items)
            {
                var ff = item.AsFreeForm();
                if (ff != null)
                {
                    var ffClone = ff.Clone(manager, needMessage);
                    // The name is copied explicitly onto free-form clones. Group clones get their
                    // name through Create inside their own GroupClone.
                    ffClone.Name = ff.Name;
                    clone.Add(ffClone);
                }
                var group = item.AsGroup();
                if (group != null)
                    clone.Add(group.Clone(manager, needMessage));
            }
            return clone;
        }

        /// <summary>
        /// After the base class stores the new angle, the frame cache of this group and of its
        /// parents is cleared so bounds reflect the rotation.
        /// </summary>
        protected override void SetAngle(double value)
        {
            base.SetAngle(value);
            ClearCache();
        }

        #region セッター/ゲッター

        public bool Locked
        {
            get { return mLocked; }
            set
            {
                mLocked = value;
                // Only children whose value differs are assigned, so children already at the value
                // are left untouched. Nested groups then pass the value on to their own children.
                foreach (var obj in Items.Items)
                    if (obj.Locked != value)
                        obj.Locked = value;
                // After the children, the change is handed to the parent chain through
                // ChangeParentLocked, and a change message follows.
                ChangeParentLocked(Manager.GroupManager, this, value);
                PostChangeMessage(ChangePropOperation.Other);
            }
        }
        /// <summary>
        /// Changes this group alone without touching children. It does nothing when the value is
        /// unchanged, and unlocking also unlocks every ancestor group.
        /// </summary>
        public void SetLockedOnly(bool value)
        {
            if (value == mLocked) return;
            mLocked = value;
            if (!value)
                UnlockParentGroup();
            PostChangeMessage(ChangePropOperation.Other);
        }
        /// <summary>
        /// Walks up the FindGroup chain until it returns null. Once an ancestor is already
        /// unlocked, its SetLockedOnly returns early, so repeated walks stay cheap.
        /// </summary>
        private void UnlockParentGroup()
        {
            var parent = Manager.GroupManager.FindGroup(this);
            while (parent != null)
            {
                parent.SetLockedOnly(false);
                parent = Manager.GroupManager.FindGroup(parent);
            }
        }

        public string Name
        {
            get { return mName; }
            set
            {
                mName = value;
                PostChangeMessage(ChangePropOperation.Other);
            }
        }

        /// <summary>
        /// Default is true, but the constructor always overwrites it with its needMessage argument.
        /// </summary>
        public bool NeedMessage { get; set; } = true;

        /// <summary>
        /// Selection lives entirely in the SelectionManager. This property keeps no local state.
        /// </summary>
        public bool Selected
        {
            get { return Owner.Owner.SelectionManager.IsSelected(this); }
            set
            {
                if (value) Owner.Owner.SelectionManager.Select(this);
                else Owner.Owner.SelectionManager.Deselect(this);
            }
        }

        public bool Visible
        {
            get { return mVisible; }
            set
            {
                // History recording is suspended for the whole change. The finally block restores
                // it even on the early return when the value is unchanged.
                Owner.Owner.HistoryManager.Prohibit(true);
                try
                {
                    if (mVisible == value) return;
                    mVisible = value;
                    // Every nested free form and group is given the new visibility through
                    // CheckNestedObject. The callback returns true for each of them.
                    GroupManager.CheckNestedObject(this, delegate (IGroup g, IFreeForm f)
                    {
                        if (f != null) f.Visible = mVisible;
                        if (g != null) g.Visible = mVisible;
                        return true;
                    });
                    // After the children, ChangeParentVisible handles the containers above this
                    // group.
                    ChangeParentVisible(Manager, this, mVisible);
                    PostChangeMessage(ChangePropOperation.Other);
                }
                finally
                {
                    Owner.Owner.HistoryManager.Unprohibit(true);
                }
            }
        }
        /// <summary>
        /// Sets only this group, leaving children as they are. Showing it also shows its parent
        /// groups through ShowParentGroup, while hiding affects this group alone.
        /// </summary>
        public void SetVisibleOnly(bool value)
        {
            if (value == mVisible) return;
            mVisible = value;
            if (value)
                ShowParentGroup(this.Manager, this);
            PostChangeMessage(ChangePropOperation.Other);
        }
        #endregion セッター/ゲッター

        #region データの伝達方法
        public event SCObjectEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with this object as both sender and argument. The operation kind
        /// reaches overrides but is not passed to subscribers here.
        /// </summary>
        protected virtual void PostChangeMessage(ChangePropOperation op)
        {
            PropertyChanged?.Invoke(this, new SCObjectArgs(this));
        }
        #endregion データの伝達方法
        #region 追加削除関連

        /// <summary>
        /// Returns -1 for null or for the group itself, and otherwise the index given by the
        /// collection. Hooks run around the insertion and the cache is cleared afterwards.
        /// </summary>
        public int Add(IScanCanvasObject obj)
        {
            if (obj == null || obj == this) return -1;

            // The container is looked up before the item is added, so MoveItemsToParent below
            // still receives the container that held this group.
            var oldParent = Owner.Owner.FindContainer(this);
            BeforeAdd(obj);
            int ret = -1;

            // With TopIsLast the item is appended. Otherwise Move(0, obj) places it at the front
            // of the collection.
            if (Manager.TopIsLast)
            {
                ret = Items.Add(obj);
            }
            else
            {
                ret = Items.Move(0, obj);
            }

            // When this is an IGroup whose Index is -1, all children, including the one just
            // added, are moved into the earlier container and this group is left empty.
            if ((this as IGroup) != null && ((IGroup)this).Index == -1)
            {
                MoveItemsToParent(oldParent);
            }

            AfterAdd(obj);
            ClearCache();
            return ret;
        }

        /// <summary>
        /// Repositions a child inside the collection only. It runs no hooks and clears no cache.
        /// </summary>
        public int Move(int index, IScanCanvasObject obj)
        {
            return Items.Move(index, obj);
        }

        /// <summary>
        /// Empties the group from the front. A free-form child is removed from the canvas, a nested
        /// group is emptied recursively first, and then the child is detached without the selection
        /// or one-item checks.
        /// </summary>
        public virtual void BeforeRemoveByContainer()
        {
            Removing = true;
            // The loop ends only because every pass takes Items[0] out of the collection.
            while (Items.Count > 0)
            {
                var obj = Items[0];
                var ff = obj.AsFreeForm();
                var group = obj.AsGroup();

                if (ff != null)
                    ff.Remove();
                if (group != null)
                    group.BeforeRemoveByContainer();
                RemoveWithout1Check(obj);
            }
            Removing = false;
        }
        /// <summary>
        /// Flags set by the public removal methods just before InnerRemove, for use by the
        /// BeforeRemove and AfterRemove overrides. They stay as set after the call.
        /// </summary>
        protected bool IsRemoveForce { get; private set; }
        protected bool Need1Check { get; private set; }
        protected bool ClearSelectionState { get; private set; }

        /// <summary>
        /// The entry points differ only in their flags. RemoveForce sets (force, check, clear
        /// selection) to (true, true, true), Remove to (false, true, true) and also clears the
        /// cache, and RemoveWithout1Check to (false, false, false).
        /// </summary>
        public void RemoveForce(IScanCanvasObject obj)
        {
            IsRemoveForce = true;
            Need1Check = true;
            ClearSelectionState = true;
            InnerRemove(obj);
        }

        public virtual void Remove(IScanCanvasObject obj)
        {
            IsRemoveForce = false;
            Need1Check = true;
            ClearSelectionState = true;
            InnerRemove(obj);
            ClearCache();
        }

        public virtual void RemoveWithout1Check(IScanCanvasObject obj)
        {
            IsRemoveForce = false;
            Need1Check = false;
            ClearSelectionState = false;
            InnerRemove(obj);
        }

        /// <summary>
        /// Same as RemoveWithout1Check, but Removing is true while it runs so hooks can tell a move
        /// into another container from a plain removal.
        /// </summary>
        public virtual void RemoveForAdd(IScanCanvasObject obj)
        {
            Removing = true;
            RemoveWithout1Check(obj);
            Removing = false;
        }

        /// <summary>
        /// BeforeRemoveなどが２重呼出しを防ぐために呼び出し
        /// </summary>

        protected void InnerRemove(IScanCanvasObject obj)
        {
            // If a hook starts another removal on this group, that nested call returns without
            // doing anything. The finally block clears the guard even when a hook throws.
            if (mProcessingInnerRemove) return;
            mProcessingInnerRemove = true;
            try
            {
                // BeforeRemove still sees the item in Items, and AfterRemove runs once it has been
                // taken out.
                BeforeRemove(obj);
                Items.Remove(obj);
                AfterRemove(obj);
            }
            finally
            {
                mProcessingInnerRemove = false;
            }
        }

        /// <summary>
        /// An invalid index is silently ignored. A valid one goes through Remove, so hooks and
        /// cache clearing apply.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (Items.IsValid(index))
                Remove(Items[index]);
        }

        /// <summary>
        /// Removes children one at a time from the front through Remove, so each child gets the
        /// hooks and a cache clear.
        /// </summary>
        public virtual void Clear()
        {
            while (Items.Count > 0)
                Remove(Items[0]);
        }
        #endregion 追加削除関連

        #region 追加・削除の前後処理

        /// <summary>
        /// Hooks that are empty here. Add and InnerRemove call them around every insertion and
        /// removal so subclasses can react.
        /// </summary>
        protected virtual void BeforeAdd(IScanCanvasObject item) { }
        protected virtual void AfterAdd(IScanCanvasObject item) { }
        protected virtual void BeforeRemove(IScanCanvasObject item) { }
        protected virtual void AfterRemove(IScanCanvasObject item) { }
        #endregion 追加・削除の前後処理
        #region 設定
        /// <summary>
        /// 左上を指定座標へ移動する
        /// </summary>

        public virtual void Move(double x, double y, UnitConverter.Unit unit)
        {
            // Converts the target into sc units and moves by its distance from the current
            // top-left corner. For example, a top-left of (10,20) and a target of (15,20) give
            // MoveBy(5, 0).
            DoublePoint pt = ObjFrame.Bounds.GetPoint(PointPosition.TopLeft);
            var x2 = UnitConverter.ToSC(x, unit);
            var y2 = UnitConverter.ToSC(y, unit);
            double dx = x2 - pt.X;
            double dy = y2 - pt.Y;
            MoveBy(dx, dy, UnitConverter.Unit.sc);
        }

        /// <summary>
        /// Keeps the current Top. Both values are in sc at this point, so Move is called with the
        /// sc unit.
        /// </summary>
        public virtual void MoveX(double x, UnitConverter.Unit unit)
        {
            var d = UnitConverter.ToSC(x, unit);
            Move(d, ObjFrame.Bounds.Top, UnitConverter.Unit.sc);
        }

        /// <summary>
        /// Keeps the current Left and moves only vertically, both values in sc.
        /// </summary>
        public virtual void MoveY(double y, UnitConverter.Unit unit)
        {
            var d = UnitConverter.ToSC(y, unit);
            Move(ObjFrame.Bounds.Left, d, UnitConverter.Unit.sc);
        }

        public virtual void MoveBy(double dx, double dy, UnitConverter.Unit unit)
        {
            // During a drag, the distance is converted to sc once and both cached rectangles are
            // shifted, so GetBounds and GetBoundsWithGroup follow the drag without recomputing.
            // Children receive sc values, and no cache is cleared or figure refreshed.
            if (IsMoving)
            {
                var moveX = UnitConverter.ToSC(dx, unit);
                var moveY = UnitConverter.ToSC(dy, unit);
                tempBounds = tempBounds.Move(moveX, moveY);
                tempBoundsWithGroup = tempBoundsWithGroup.Move(moveX, moveY);
                ExecuteItems(this, delegate (BaseFreeForm freeForm)
                {
                    freeForm.MoveBy(moveX, moveY, UnitConverter.Unit.sc);
                },
                delegate (IMultipleObjects group)
                {
                    group.MoveBy(moveX, moveY, UnitConverter.Unit.sc);
                });
            }
            else
            {
                // Outside a drag, the cache is cleared and the children move inside one update
                // bracket, keeping the caller's unit. Their figures are then rebuilt.
                ClearCache();
                BeginUpdate();
                ExecuteItems(this, delegate (BaseFreeForm freeForm)
                {
                    freeForm.MoveBy(dx, dy, unit);
                },
                delegate (IMultipleObjects group)
                {
                    group.MoveBy(dx, dy, unit);
                });
                EndUpdate();
                SendUpdateFigure(this);
            }
        }

        /// <summary>
        /// グループの解除
        /// </summary>
        public virtual void Ungrouping()
        {

        }

        /// <summary>
        /// Sets an absolute angle by rotating children by the difference. For example, with Angle
        /// at 30, Rotate(90) rotates each child by 60 about the centre of GetBounds and stores 90.
        /// </summary>
        public virtual void Rotate(double angle)
        {
            // The difference must be taken before Angle is overwritten, or it would always be
            // zero.
            double diffAngle = angle - Angle;
            Angle = angle;
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.RotateBy(diffAngle, GetBounds().CenterPoint);
            },
            delegate (IMultipleObjects group)
            {
                group.RotateBy(diffAngle, GetBounds().CenterPoint);
            });
            SendUpdateFigure(this);
        }

        /// <summary>
        /// Rotates the children only, about the given point or, when none is given, the centre of
        /// GetBounds. This group's Angle is not changed and figures are not refreshed.
        /// </summary>
        public virtual void RotateBy(double angle, DoublePoint? centerPoint = null)
        {
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.RotateBy(angle, centerPoint ?? GetBounds().CenterPoint);
            },
            delegate (IMultipleObjects group)
            {
                group.RotateBy(angle, centerPoint ?? GetBounds().CenterPoint);
            });
        }

        /// <summary>
        /// Depth-first search that checks this group first, then each child in collection order,
        /// and returns the first match. It returns null when nothing matches.
        /// </summary>
        public IScanCanvasObject FindScanCanvasObjectByName(string name)
        {
            if (Name == name)
                return this;

            foreach (var obj in Items.Items)
            {
                var ret = obj.FindScanCanvasObjectByName(name);
                if (ret != null)
                    return ret;
            }

            return null;
        }

        /// <summary>
        /// Free forms rebuild their figure points, and nested groups recurse through UpdateFigure,
        /// which calls this again for them.
        /// </summary>
        protected virtual void SendUpdateFigure(IMultipleObjects obj)
        {
            ExecuteItems(obj, delegate (BaseFreeForm freeForm)
            {
                freeForm.UpdateFigurePoint();
            }, delegate (IMultipleObjects group)
            {
                (group as MultipleObjects).UpdateFigure();
            });
        }

        /// <summary>
        /// Visits direct children only, leaving deeper levels to the callbacks. An item that is
        /// both a BaseFreeForm and an IMultipleObjects gets both callbacks, and one that is neither
        /// is skipped.
        /// </summary>
        protected static void ExecuteItems(IMultipleObjects objs, FreeFormActionCallback freeFormAction, GroupActionCallback groupAction)
        {
            foreach (var item in objs.Items.Items)
            {
                var freeform = item as BaseFreeForm;
                if (freeform != null)
                {
                    freeFormAction(freeform);
                }
                // The group callback is passed the child, not this group, so recursion proceeds
                // one level per call.
                var group = item as IMultipleObjects;
                if (group != null)
                {
                    groupAction(group);
                }
            }
        }
        #endregion 設定

        #region 子供にかけて取得するもの
        /// <summary>
        /// True while moving, or when any direct child's frame reports changed grouping bounds. An
        /// empty group that is not moving gives false.
        /// </summary>
        public bool IsBoundsChanged
        {
            get
            {
                return IsMoving || Items.Items.Any(o => o.ObjFrame.IsBoundsForGroupingChanged);
            }
        }

        #endregion 追加処理

        #region 変形
        /// <summary>
        /// 倍率指定型の変形
        /// </summary>
        public virtual void StretchByRate(double scaleX, double scaleY, PointPosition pos)
        {
            var ff = AsFreeForm();
            if (ff != null)
            {
                ff.StretchByRate(scaleX, scaleY, pos);
            }
            else
            {
                // Order matters: BeginStretch captures stretchBounds, the children scale about the
                // fixed point, stretchBounds is scaled to match, and EndStretch finalises and
                // re-centres when the depth returns to zero.
                BeginStretch();
                BeginUpdate();
                InnerStretchByRate(scaleX, scaleY, pos);
                // Keeps the reference rectangle in step with the shape, so a further stretch in
                // the same session anchors against the scaled frame.
                stretchBounds = GetFrameSizeByRate(stretchBounds, Angle, scaleX, scaleY, pos);
                EndUpdate();
                EndStretch();
                SendUpdateFigure(this);
            }
        }

        private DoublePoint GetStartPoint(IMultipleObjects group)
        {
            var item = group.Items.Items[0];
            var ff = item as BaseFreeForm;
            if (ff != null)
                return ff.GetActualPathGeometry().Figures[0].Segments[0].StartPoint;
            else
                return GetStartPoint(item as IMultipleObjects);
        }

        /// <summary>
        /// Does nothing when locked. The anchor is the chosen handle on the unrotated
        /// stretchBounds, rotated by Angle about that rectangle's centre so it lies where the
        /// handle appears. At angle 0 the handle point is used unchanged.
        /// </summary>
        public void InnerStretchByRate(double scaleX, double scaleY, PointPosition pos)
        {
            if (Locked) return;

            var stretchCenter = stretchBounds.GetPoint(pos);
            var center = stretchBounds.CenterPoint;
            var point = stretchCenter.RotateAround(Angle, center); // Angleの回転に応じて変更する位置を変える
            InnerStretchByRate(this, scaleX, scaleY, point, Angle);
        }

        /// <summary>
        /// Passes the same anchor point and this group's angle down to every descendant. Only this
        /// group's Locked flag is checked, not the children's.
        /// </summary>
        private void InnerStretchByRate(IScanCanvasObject obj, double scaleX, double scaleY, DoublePoint point, double angle)
        {
            if (Locked) return;

            ExecuteItems(obj as IMultipleObjects, delegate (BaseFreeForm freeForm)
            {
                freeForm.StretchByRate(scaleX, scaleY, point, angle);
            },
            delegate (IMultipleObjects group)
            {
                InnerStretchByRate(group, scaleX, scaleY, point, angle);
            }
            );
        }

        /// <summary>
        /// サイズ指定型の変形
        /// </summary>
        public virtual void StretchBySize(double width, double height, PointPosition pos, UnitConverter.Unit unit)
        {
            // Converts the target size to sc and runs the stretch inside its own BeginStretch and
            // EndStretch bracket.
            var ff = AsFreeForm();
            if (ff != null)
            {
                ff.StretchBySize(width, height, pos, unit);
            }
            else
            {
                BeginStretch();
                StretchBySize(UnitConverter.ToSC(width, unit), UnitConverter.ToSC(height, unit), pos);
                EndStretch();
                SendUpdateFigure(this);
            }
        }

        /// <summary>
        /// Turns a target size into scale factors against the current frame. For example, a frame
        /// 200 wide and a width of 100 give scaleX 0.5. The frame's width and height must be
        /// non-zero.
        /// </summary>
        public void StretchBySize(double width, double height, PointPosition pos)
        {
            var bounds = ObjFrame.Bounds;
            double scaleX = width / bounds.Width;
            double scaleY = height / bounds.Height;
            BeginUpdate();
            InnerStretchByRate(scaleX, scaleY, pos);
            EndUpdate();
            SendUpdateFigure(this);
            // Runs after the children are scaled, so stretchBounds is still the rectangle from
            // before this stretch when it is scaled.
            UpdateCoordinate(pos, scaleX, scaleY);
        }

        /// <summary>
        /// A negative scale mirrors the shape, so the anchor moves to the opposite side on that
        /// axis. Both branches below start from the same GetFrameSizeByRate result and differ only
        /// in whether it is normalised.
        /// </summary>
        private void UpdateCoordinate(PointPosition pos, double scaleX, double scaleY)
        {
            PointPosition newPos = pos;
            if (scaleX < 0)
                newPos = pos.OppositeSide(Orientation.X);
            if (scaleY < 0)
                newPos = newPos.OppositeSide(Orientation.Y);

            var oldBounds = stretchBounds;
            var newBounds = GetFrameSizeByRate(oldBounds, Angle, scaleX, scaleY, pos);

            var oldValue = BaseFrame.GetRotatedBounds(BaseFrame.GetPathGeometry(oldBounds, Angle)).GetPoint(newPos);
            var newValue = BaseFrame.GetRotatedBounds(BaseFrame.GetPathGeometry(newBounds, Angle)).GetPoint(newPos);

            //stretchBounds座標とGetRotatedBounds().GetPointは計算方法が異なっています
            if (newValue.X - oldValue.X != 0 || newValue.Y - oldValue.Y != 0)
            {
                // The comparison above checks the anchor corner of the rotated outline before and
                // after. When it moved, the rectangle is normalised so width and height are not
                // negative. For example, Left 10 and Right -5 become Left -5 and width 15.
                var left = Math.Min(newBounds.Left, newBounds.Right);
                var right = Math.Max(newBounds.Left, newBounds.Right);

                var bottom = Math.Min(newBounds.Bottom, newBounds.Top);
                var top = Math.Max(newBounds.Bottom, newBounds.Top);

                stretchBounds = new Rect(left, bottom, right - left, top - bottom);
            }
            else stretchBounds = GetFrameSizeByRate(stretchBounds, Angle, scaleX, scaleY, pos);
        }

        /// <summary>
        /// Keeps the corner opposite the dragged handle fixed and returns the size the frame would
        /// have with the handle at (x, y). Nothing is changed.
        /// </summary>
        public DoubleSize StretchSizeByMoveSelectionPoint(double x, double y, PointPosition Position)
        {
            PointPosition fixPosition = Position.OppositeSide();
            DoublePoint fixPoint = ObjFrame.GetPoint(fixPosition);
            return StretchSizeByMoveSelectionPoint(x, y, fixPosition, fixPoint);
        }

        /// <summary>
        /// While moving it returns the snapshot from BeginMoving. Otherwise the angle is computed
        /// through the owner chain.
        /// </summary>
        public double GetAngleWithGroup()
        {
            if (IsMoving)
            {
                return tempAngleWithGroup;
            }
            else
            {
                return GetAngleWithGroup(this, Owner, Angle);
            }
        }

        /// <summary>
        /// While moving it returns the snapshot that MoveBy keeps shifted. Otherwise it is computed
        /// from the frame bounds through the owner chain.
        /// </summary>
        public Rect GetBoundsWithGroup()
        {
            if (IsMoving)
            {
                return tempBoundsWithGroup;
            }
            else
            {
                Rect rect = objFrame.Bounds;
                return GetBoundsWithGroup(this, rect, Owner);
            }
        }

        private DoubleSize StretchSizeByMoveSelectionPoint(double x, double y, PointPosition fixPosition, DoublePoint fixPoint)
        {
            var bounds = ObjFrame.Bounds;
            var center = ObjFrame.GetCenterPoint();
            // The pointer position is rotated back by -Angle about the frame centre into the
            // frame's own axes before the size is measured.
            var moveSelectionPoint = new DoublePoint(x, y).RotateAround(-Angle, center);
            return CalcSizeWhenMoveSelectionPointTo(fixPoint.X, fixPoint.Y, moveSelectionPoint.X, moveSelectionPoint.Y, fixPosition, bounds);
        }

        /// <summary>
        /// An axis with zero extent cannot be stretched, so the shared helper is told which axes
        /// may change.
        /// </summary>
        private static DoubleSize CalcSizeWhenMoveSelectionPointTo(double x1, double y1, double x2, double y2, PointPosition Position, Rect bounds)
        {
            var canStretchX = bounds.Width != 0;
            var canStretchY = bounds.Height != 0;

            return BaseScanCanvasObject.CalcSizeWhenMoveSelectionPointTo(x1, y1, x2, y2, Position, bounds, canStretchX, canStretchY);
        }

        /// <summary>
        /// Folds the group's rotation into its children and resets the group angle to 0. Each
        /// child's centre is rotated about the group centre by the old angle, and the child's own
        /// angle grows by the same amount. With an old angle of 0, nothing moves or rotates.
        /// </summary>
        public void ResetChildrenAngle()
        {
            // The centre is read before Angle is set to 0, because changing the angle clears the
            // frame cache.
            var center = CenterPoint.ToPoint2D();
            var angle = Angle;
            Angle = 0;
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                var oldCenter = freeForm.Frame.Bounds.CenterPoint.ToPoint2D();
                var newCenter = oldCenter.RotateAround(ScanCanvas.Geometry.Angle.FromDegrees(angle), center);

                // The child is moved only when its centre shifts by more than the MinSize
                // tolerance.
                if (!Point2D.IsSamePoint(newCenter, oldCenter, MinSize))
                    freeForm.MoveBy(newCenter.X - oldCenter.X, newCenter.Y - oldCenter.Y, UnitConverter.Unit.sc);
                if (angle != 0)
                    freeForm.Rotate(freeForm.Angle + angle);

                // Free forms have their cache cleared unconditionally after the change. Nested
                // groups rely on their own MoveBy and Rotate for that.
                freeForm.ForceClearCache();
            },
            delegate (IMultipleObjects group)
            {
                var oldCenter = group.CenterPoint.ToPoint2D();
                var newCenter = oldCenter.RotateAround(ScanCanvas.Geometry.Angle.FromDegrees(angle), center);

                if (!Point2D.IsSamePoint(newCenter, oldCenter, MinSize))
                    group.MoveBy(newCenter.X - oldCenter.X, newCenter.Y - oldCenter.Y, UnitConverter.Unit.sc);
                if (angle != 0)
                    group.Rotate(group.Angle + angle);
            });
        }

        /// <summary>
        /// Uses the container that currently holds this group as the destination.
        /// </summary>
        public void MoveItemsToParent()
        {
            MoveItemsToParent(Owner.Owner.FindContainer(this));
        }

        /// <summary>
        /// Does nothing when there is no parent container. Each child is announced as removed,
        /// added to the parent, and the collection is then cleared directly without running remove
        /// hooks.
        /// </summary>
        public void MoveItemsToParent(IBaseSCObjectContainer parent)
        {
            if (parent == null)
                return;
            // A copy is iterated so the loop is unaffected if parent.Add changes this group's
            // Items.
            var itemscopy = new List<IScanCanvasObject>();
            itemscopy.AddRange(Items.Items);
            foreach (IScanCanvasObject item in itemscopy)
            {
                //移動する前にグループからの削除を通知する
                SCObjectContainerUtils.SendRemoveMessage(this.Owner.Owner, this, item);

                // Nested groups have ChildLock set only while parent.Add handles them.
                var group = item.AsGroup();
                if (group != null)
                    group.ChildLock = true;
                parent.Add(item);
                if (group != null)
                    group.ChildLock = false;
            }
            // Clears the collection directly, which bypasses InnerRemove and its hooks.
            Items.Items.Clear();
        }

        /// <summary>
        /// Picks the source in priority order: the moving snapshot while updating (if one exists),
        /// stretchBounds while stretching, the snapshot while moving, and otherwise a fresh union
        /// of the children.
        /// </summary>
        public Rect GetBounds()
        {
            if (IsUpdating && tempBounds != null)
            {
                return tempBounds;
            }
            else if (IsStretching > 0)
            {
                return stretchBounds;
            }
            else if (IsMoving && tempBounds != null)
            {
                return tempBounds;
            }
            else
            {
                return GetNewBounds(this);
            }
        }

        private Rect GetNewBounds(MultipleObjects multipleObjects)
        {
            // Starts from an empty rectangle and unions the grouping bounds of free forms and the
            // rotated frame rectangles of nested groups. An empty group yields Rect.Empty.
            var ret = Rect.Empty(); 
            foreach (var item in multipleObjects.Items.Items)
            {
                var ff = item as BaseFreeForm;
                if (ff != null)
                {
                    ret = Rect.Union(ret, ff.BoundsForGrouping());
                }
                var group = item as IMultipleObjects;
                if (group != null)
                {
                    ret = Rect.Union(ret, group.ObjFrame.RotatedBounds.Rect);
                }
            }

            return ret; 
        }

        public void BeginUpdate()
        {
            // A repeated call returns early, so the counter stays at one and a single EndUpdate
            // ends the bracket even after several BeginUpdate calls.
            if (IsUpdating)
                return;

            IsUpdating = true;
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.BeginUpdate();
            },
            delegate (IMultipleObjects group)
            {
                group.BeginUpdate();
            }
            );
        }

        public void EndUpdate()
        {
            if (!IsUpdating)
                return;

            // Children end their update before this group's counter drops, so their bounds are
            // settled before GetBounds stops using the snapshot.
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.EndUpdate();
            },
            delegate (IMultipleObjects group)
            {
                group.EndUpdate();
            }
            );

            IsUpdating = false;
        }

        protected bool IsUpdating
        {
            get
            {
                return isUpdating > 0;
            }
            set
            {
                // True increments the counter, and false decrements it but never below zero.
                if (value)
                    isUpdating++;
                else
                {
                    if (isUpdating > 0)
                        isUpdating--;
                }
            }
        }

        public void BeginStretch()
        {
            // Only the outermost call captures the frame bounds and starts stretching in all
            // descendants. Nested calls just deepen the count.
            if (IsStretching == 0)
            {
                stretchBounds = ObjFrame.Bounds;
                BeginStretch(this);
            }
            IsStretching++;
        }

        /// <summary>
        /// Descends through nested groups without calling their public BeginStretch, so their own
        /// depth and stretchBounds stay untouched.
        /// </summary>
        private void BeginStretch(IMultipleObjects obj)
        {
            ExecuteItems(obj, delegate (BaseFreeForm freeForm)
            {
                freeForm.BeginStretch();
            }, delegate (IMultipleObjects group)
            {
                BeginStretch(group);
            });
        }

        public void EndStretch()
        {
            // An unmatched call is ignored, and the stretch finishes only when the depth reaches
            // zero.
            if (IsStretching == 0) return;

            if (IsStretching > 0)
                IsStretching--;
            if (IsStretching == 0)
            {
                double angle1 = Angle;
                //角度が0のoffsetを得たいので0にする 
                Angle = 0;
                // The children are finalised with the group angle at 0. The group is then set to
                // -angle1 and its frame centre is taken as the pivot, the children are finalised
                // again, and the original angle is restored.
                FinishStretch(this);
                //逆方向の角度を設定してoffsetの中心点を得る
                Angle = -angle1;
                var offset = objFrame.GetCenterPoint();
                BeginStretch(this);
                FinishStretch(this);
                Angle = angle1;

                // The group is moved so its centre ends up rotated by the original angle about
                // that pivot. With angle1 at 0, the new point equals the centre and the move is
                // (0, 0).
                var newpoint = objFrame.Bounds.CenterPoint.RotateAround(angle1, offset);
                MoveBy(newpoint.X - objFrame.Bounds.CenterPoint.X, newpoint.Y - objFrame.Bounds.CenterPoint.Y, UnitConverter.Unit.sc);

                SendUpdateFigure(this);
            }
        }

        private void FinishStretch(IMultipleObjects objs)
        {
            // The centre of this group's stretchBounds is read once and used for every descendant.
            // Nested groups have their Angle set to 0 as the walk reaches them.
            var reduceCenter = stretchBounds.CenterPoint;
            ExecuteItems(objs, delegate (BaseFreeForm freeForm)
            {
                freeForm.EndStretch(0, reduceCenter);
            },
            delegate (IMultipleObjects group)
            {
                group.Angle = 0;
                FinishStretch(group);
            });
        }

        /// <summary>
        /// Resolves the handle position to a point on the rectangle and scales about it.
        /// </summary>
        private static Rect GetFrameSizeByRate(Rect stretchBounds, double angle, double scaleX, double scaleY, PointPosition pos)
        {
            var fixPoint = stretchBounds.GetPoint(pos);
            return GetFrameSizeByRate(stretchBounds, angle, scaleX, scaleY, fixPoint);
        }

        private static Rect GetFrameSizeByRate(Rect stretchBounds, double angle, double scaleX, double scaleY, DoublePoint fixPoint)
        {
            // Both corners are scaled about the fixed point, which gives the unrotated size and
            // position of the new frame.
            var topLeft = stretchBounds.TopLeft.ToPoint2D().Multiply(scaleX, scaleY, fixPoint.ToPoint2D());
            var bottomRight = stretchBounds.BottomRight.ToPoint2D().Multiply(scaleX, scaleY, fixPoint.ToPoint2D());

            var newBounds = new Rect(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
            // The fixed point is rotated about the old and the new centre. Their difference is the
            // drift the rotated drawing would show, and it is subtracted from the new top-left.
            // With angle 0 the correction is zero.
            var oldCenter = fixPoint.RotateAround(angle, stretchBounds.CenterPoint);
            var newCenter = fixPoint.RotateAround(angle, newBounds.CenterPoint);
            var vector = new DoublePoint(newCenter.X - oldCenter.X, newCenter.Y - oldCenter.Y);

            return new Rect(topLeft.X - vector.X, topLeft.Y - vector.Y, newBounds.Width, newBounds.Height);
        }

        public void FlipHorizontal()
        {
            Flip(false);
        }

        public void FlipVertical()
        {
            Flip(true);
        }

        /// <summary>
        /// A locked group is left unchanged. Otherwise the mirror runs inside an update bracket and
        /// the figures are rebuilt afterwards.
        /// </summary>
        private void Flip(bool vertical)
        {
            if (Locked)
                return;

            BeginUpdate();
            InnerFlip(this, vertical);
            EndUpdate();
            SendUpdateFigure(this);
        }

        /// <summary>
        /// Rotates to 0, mirrors every child horizontally across the group centre, then rotates to
        /// the target angle. Only the top call treats a vertical flip as a mirror plus a half turn:
        /// Angle 30 gives 330 for horizontal and (540-30)%360 = 150 for vertical.
        /// </summary>
        private static void InnerFlip(MultipleObjects multipleObjects, bool vertical, bool parent = true)
        {
            var centerPoint = multipleObjects.CenterPoint;

            //垂直反転の場合は（５４０度−現在の角度）へ回転する。
            double angle = parent && vertical ? (540 - multipleObjects.Angle) % 360 : 360 - multipleObjects.Angle;

            // The mirror is done at angle 0 so that it runs along the group's own horizontal axis.
            multipleObjects.Rotate(0);
            foreach (var item in multipleObjects.Items.Items)
            {
                // Only FreeForm children are mirrored here. Other free-form types matched by
                // ExecuteItems elsewhere are not handled by this cast.
                var freeForm = item as FreeForm;
                if (freeForm != null)
                {
                    InnerFlip(freeForm, vertical, centerPoint);
                }
                var group = item as MultipleObjects;
                if (group != null)
                {
                    InnerFlip(group, vertical, false);
                    // The child's centre is mirrored across the group centre. For example, a group
                    // centre X of 100 and a child centre X of 70 give an offset of 30 and a move
                    // of 60, putting the child at 130.
                    var offset = centerPoint.X - group.ObjFrame.Bounds.CenterPoint.X;
                    group.MoveBy(offset * 2, 0, UnitConverter.Unit.sc);
                }
            }

            multipleObjects.Rotate(angle);
        }

        /// <summary>
        /// Flips the shape in place at angle 0, mirrors its centre across centerPoint.X, and sets
        /// its angle to 360 minus the old angle.
        /// </summary>
        private static void InnerFlip(FreeForm freeForm, bool vertical, DoublePoint centerPoint)
        {
            var angle = freeForm.Angle;
            freeForm.Rotate(0);
            freeForm.FlipHorizontal();
            var offset = centerPoint.X - freeForm.ObjFrame.Bounds.CenterPoint.X;
            freeForm.MoveBy(offset * 2, 0, UnitConverter.Unit.sc);
            freeForm.Rotate(360 - angle);
        }
        #endregion 変形
        #region トリガーの押下
        /// <summary>
        /// Passes the frame bounds to the base helper, which moves the group by its centre.
        /// </summary>
        public virtual void MoveByCentralCoordinate(double x, double y, UnitConverter.Unit unit)
        {
            MoveByCentralCoordinate(this, ObjFrame.Bounds, x, y, unit);
        }
        /// <summary>
        /// This and the following style setters forward the value to each direct child. A child
        /// that is a group passes it on to its own children.
        /// </summary>
        public virtual void SetStrokeColor(long color)
        {
            foreach (var item in Items.Items)
            {
                item.SetStrokeColor(color);
            }
        }
        public virtual void SetStrokeThickness(double thickness, UnitConverter.Unit unit)
        {
            foreach (var item in Items.Items)
            {
                item.SetStrokeThickness(thickness, unit);
            }
        }
        public virtual void SetPierceSpacing(double spacing, UnitConverter.Unit unit)
        {
            foreach (var item in Items.Items)
            {
                item.SetPierceSpacing(spacing, unit);
            }
        }

        public virtual void SetLineCutDraw(CutDrawType cutDraw)
        {
            foreach (var item in Items.Items)
            {
                item.SetLineCutDraw(cutDraw);
            }
        }

        public virtual void SetLineType(LineType line)
        {
            foreach (var item in Items.Items)
            {
                item.SetLineType(line);
            }
        }

        public virtual void SetFillColor(long color)
        {
            foreach (var item in Items.Items)
            {
                item.SetFillColor(color);
            }
        }

        public void ChangeFontInfo(FontInfo fontInfo)
        {
            // A copy of the children is iterated, so the loop is unaffected if a font change
            // alters this group's collection.
            foreach (var item in Items.Items.ToList())
            {
                item.ChangeFontInfo(fontInfo);
            }
        }

        /// <summary>
        /// 文字間隔を変更
        /// </summary>
        /// <param name="letterSpacing"></param>
        public void ChangeLetterSpacing(double letterSpacing, UnitConverter.Unit unit)
        {
            foreach (var item in Items.Items)
            {
                item.ChangeLetterSpacing(letterSpacing, unit);
            }
        }

        /// <summary>
        /// キャッシュを消去
        /// </summary>
        public bool ClearCache()
        {
            // Stops when the frame reports that nothing was cleared. Otherwise clearing climbs to
            // the parent group, and the climb ends at the top or at the first frame that returns
            // false.
            if (!objFrame.ClearCache())
                return false;
            var parent = Manager.GroupManager.FindGroup(this);
            if (parent != null)
                parent.ClearCache();

            return true;
        }

        /// <summary>
        /// Calling it again while already moving does nothing. The snapshots are taken before
        /// IsMoving is set, because afterwards GetBoundsWithGroup and GetAngleWithGroup return the
        /// snapshots themselves.
        /// </summary>
        public void BeginMoving()
        {
            if (IsMoving)
                return;

            tempBounds = GetBounds();
            tempBoundsWithGroup = GetBoundsWithGroup();
            tempAngleWithGroup = GetAngleWithGroup();
            // From here, MoveBy shifts the snapshots and GetBounds returns them until EndMoving.
            IsMoving = true;

            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.BeginMoving();
            },
            delegate (IMultipleObjects group)
            {
                group.BeginMoving();
            }
            );
        }

        /// <summary>
        /// Has no guard, so it can run without a matching BeginMoving. The snapshots are dropped,
        /// the children end moving, and the cache is cleared so the next bounds are computed fresh.
        /// </summary>
        public void EndMoving()
        {
            IsMoving = false;
            tempBounds = null;
            tempBoundsWithGroup = null;

            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.EndMoving();
            },
            delegate (IMultipleObjects group)
            {
                group.EndMoving();
            }
            );

            ClearCache();
        }

        /// <summary>
        /// Pathの線幅（PathGeometryクラス）を含む選択枠座標（Rect）取得
        /// </summary>
        public Rect GetBorderRect(bool includeStroke)
        {


            // Unions the real path bounds of every free form, grown by half its stroke rounded up
            // (a stroke of 3 adds 2 on each side), with the border rectangles of nested groups. An
            // empty group yields Rect.Empty.
            Rect r = Rect.Empty();
            ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                var strokeThickness = includeStroke ? Math.Ceiling(freeForm.StrokeThickness / 2d) : 0;
                r = Rect.Union(r, Rect.Inflate(freeForm.GetActualPathGeometry().GetBounds(), strokeThickness));
            },
            delegate (IMultipleObjects group)
            {
                r = Rect.Union(r, group.GetBorderRect(includeStroke));
            });

            return r;
        }

        /// <summary>
        /// 変更先の図形作成する関数
        /// </summary>
        public void UpdateFigure()
        {
            // Public entry to SendUpdateFigure, which a parent group calls to rebuild this group's
            // figures.
            SendUpdateFigure(this);
        }

        /// <summary>
        /// 単純に削除する高速削除
        /// </summary>
        public virtual void FastRemove()
        {
        }


        #region 回転処理

        /// <summary>
        /// 回転開始時の角度
        /// </summary>
        private double beginRotateAngle;

        /// <summary>
        /// 回転前の角度から回転後の角度までの差分を求める
        /// </summary>
        public double RotatedAngle
        {
            // The rotation made since BeginRotate. For example, starting at 20 and now at 65 gives
            // 45. After EndRotate the start is reset to 0, so it then equals Angle.
            get
            {
                return this.Angle - this.beginRotateAngle;
            }
        }

        /// <summary>
        /// 回転中かどうか
        /// </summary>
        protected bool IsRotating = false;

        /// <summary>
        /// 回転開始（BeginRotate)
        /// </summary>
        public void BeginRotate()
        {
            // Records the starting angle before propagating, so RotatedAngle measures from it.
            // Every child starts its own rotation too.
            this.beginRotateAngle = this.Angle;
            this.IsRotating = true;
            MultipleObjects.ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.BeginRotate();
            }, delegate (IMultipleObjects group)
            {
                group.BeginRotate();
            });
        }

        /// <summary>
        /// 回転を終了（EndRotate）
        /// </summary>
        public void EndRotate()
        {
            // Children end their rotation first, then the flag and the starting angle are reset.
            MultipleObjects.ExecuteItems(this, delegate (BaseFreeForm freeForm)
            {
                freeForm.EndRotate();
            }, delegate (IMultipleObjects group)
            {
                group.EndRotate();
            });

            this.IsRotating = false;
            this.beginRotateAngle = 0;
        }
        #endregion


        #endregion トリガーの押下
        #endregion メソッド
    }
}
