/*
 * Keeps the registry of groups created through it, and builds and dismantles groups. Create picks
 * the concrete class from GroupType and, for the remaining types, from the asset flag; it then
 * registers the group and sends a group-create message. Grouping and FastGrouping push an undo
 * point, create the group and move the targets into it between ZIndexSolver.BeginUpdate and
 * EndUpdate, then sort once. Ungrouping wraps BaseGroup.Ungrouping the same way. Lookups scan the
 * registry linearly. The static CheckNestedObject overloads are the tree walkers that BaseGroup
 * and this class use. FindMultipleObjects dereferences TempGroup, so InitSelectionGroup must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;

using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Collections;
using ScanCanvas.Structures;

namespace ScanCanvas.Group
{
    public class GroupManager : ManagerBase, IGroupManager
    {
        #region implement IGroupManager

        /// <summary>
        /// Null until InitSelectionGroup creates it, and created only once.
        /// </summary>
        ISelectionGroup tempGroup;
        /// <summary>
        /// Registry of groups made by Create; FindGroup and Find scan it in order.
        /// </summary>
        ScanCanvas.Collections.Collections<IGroup> mItems;

        public ICollection<IGroup> Items
        {
            get { return mItems; }
        }

        public ISelectionGroup TempGroup
        {
            get { return tempGroup; }
        }

        public event GroupStartEditEventHandler OnStartEdit;

        public event GroupEndEditEventHandler OnEndEdit;

        #endregion

        #region basic functions

        public GroupManager()
        {
            mItems = new Collections.Collections<IGroup>(ItemOrder);
        }

        /// <summary>
        /// GroupType is tested first, and isAsset only chooses between Asset and Group for the
        /// other types. arrangeParam is applied only to order-made rhinestone groups. The group's
        /// own constructor has already sent its object-create message before the group-create
        /// message below.
        /// </summary>
        public IGroup Create(string name, bool isAsset, bool needMessage, GroupType groupType = GroupType.Asset, RhinestoneArrrangementParam arrangeParam = null)
        {
            IGroup ret;
            if (groupType == GroupType.RhinestoneGroup_ReadyMade)
            {
                ret = new ReadyMadeRhinestoneGroup(this, name, needMessage);
            }
            else if (groupType == GroupType.RhinestoneGroup_OrderMade)
            {
                ret = new OrderMadeRhinestoneGroup(this, name, needMessage);
                if (arrangeParam != null)
                {
                    (ret as RhinestoneGroup).ArrrangementParam = arrangeParam;
                }
            }
            else if (groupType == GroupType.PathFitting)
            {
                ret = new PathFittingGroup(this, name, needMessage);
            }
            else
            {
                if (isAsset)
                {
                    ret = new Asset(this, name, needMessage);
                }
                else
                {
                    ret = new Group(this, name, needMessage);
                }
            }
            mItems.Add(ret);
            Owner.MessageCenter.Send(new GroupMessage_Create(ret));
            return ret;
        }

        /// <summary>
        /// Uses the default GroupType.Asset, so it builds an Asset or a plain Group depending on
        /// the flag. It then adds obj when it is not null.
        /// </summary>
        public IGroup Create(string name, bool isAsset, bool needMessage, IScanCanvasObject obj)
        {
            IGroup g = Create(name, isAsset, needMessage);
            if (obj != null)
            {
                g.Add(obj);
            }
            return g;
        }

        /// <summary>
        /// Detaches obj from its direct group only; null is ignored.
        /// </summary>
        public void RemoveFromGroupTree(IScanCanvasObject obj)
        {
            if (obj != null)
            {
                FindGroup(obj)?.Remove(obj);
            }
        }

        /// <summary>
        /// Returns the first registered group that directly holds obj, or null. Deeper nesting is
        /// not searched.
        /// </summary>
        public IGroup FindGroup(IScanCanvasObject obj)
        {
            foreach (IGroup g in mItems)
            {
                if (g.Items.IndexOf(obj) > -1)
                {
                    return g;
                }
            }
            return null;
        }

        /// <summary>
        /// The selection group is checked before the registered groups.
        /// </summary>
        public IMultipleObjects FindMultipleObjects(IScanCanvasObject obj)
        {
            if (TempGroup.Items.IndexOf(obj) > -1)
            {
                return TempGroup;
            }
            return FindGroup(obj);
        }

        /// <summary>
        /// Climbs direct containers until one has no group. For example, a form in G1 inside G2
        /// gives p=G1, then c=G2, then FindGroup(G2) is null, so G2 is returned.
        /// </summary>
        public IGroup FindRootGroup(IScanCanvasObject obj)
        {
            IGroup p = FindGroup(obj);
            for (IGroup c; (c = FindGroup(p)) != null; p = c)
            {
            }
            return p;
        }

        public IGroup Find(int id)
        {
            foreach (IGroup g in mItems)
            {
                if (g.Id == id)
                {
                    return g;
                }
            }
            return null;
        }

        public void StartEdit(IGroup group)
        {
            GroupStartEditEventArgs args = new GroupStartEditEventArgs();
            args.Group = group;
            OnStartEdit?.Invoke(this, args);
        }

        public void EndEdit()
        {
            OnEndEdit?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Sort key: a group's ZIndex when it has one. A figure's ZIndex is used when there is no
        /// group value or it is negative. Otherwise the key is -1.
        /// </summary>
        int GroupingSortSub(IScanCanvasObject obj)
        {
            IGroup g = obj.AsGroup();
            IFigure f = obj.GetFigure();
            int ret = -1;
            if (g != null)
            {
                ret = g.ZIndex;
            }
            if (f != null && ret < 0)
            {
                ret = f.ZIndex;
            }
            return ret;
        }

        /// <summary>
        /// Returns null for an empty target list, or when the targets are exactly all the children
        /// of one shared group.
        /// </summary>
        public IGroup Grouping(string name, bool isAsset, List<IScanCanvasObject> target, GroupType groupType = GroupType.Asset)
        {
            // 対象が無ければ何もしない
            if (target.Count < 1)
            {
                return null;
            }

            // 親が同じグループであるか判定する
            bool parentIsGroup = false;
            // parentIsGroup starts true only if the first target sits in a group. It is cleared
            // only when another target sits in a different group; targets sitting in a layer do
            // not clear it.
            IBaseSCObjectContainer findParent = Owner.FindContainer(target[0]);
            if (findParent is IGroup)
            {
                parentIsGroup = true;
                foreach (IScanCanvasObject obj in target)
                {
                    IBaseSCObjectContainer flp = Owner.FindContainer(obj);
                    if (flp != findParent && flp is IGroup)
                    {
                        parentIsGroup = false;
                        break;
                    }
                }
            }

            // 親と対象のカウントが同じだったら、すでにグループになっているので、何もしない
            if (parentIsGroup && findParent.Items.Count == target.Count)
            {
                return null;
            }

            // The undo point is pushed only after the early exits, so a call that does nothing
            // leaves history untouched.
            Owner.HistoryManager.PushDo();

            // 新規グループを作成
            IGroup ret = Create(name, isAsset, true, groupType);

            // 編集モード中であれば、作成したグループを編集中のグループに置く
            IGroup editModeGroup = Owner.EditModeManager.EditMode.Group;
            if (editModeGroup != null)
            {
                editModeGroup.Add(ret);
            }

            // zIndexでソートしておくと、そこそこ高速
            target.Sort(delegate(IScanCanvasObject l, IScanCanvasObject r)
            {
                return GroupingSortSub(l) - GroupingSortSub(r);
            });

            // z becomes the highest figure z-index among the targets, looking inside groups that
            // have no figure. For example, figures at 4 and 9 give z=9, so tagetZ is 10.
            int z = Int32.MinValue;
            foreach (IScanCanvasObject obj in target)
            {
                IFigure f = obj.GetFigure();
                if (f == null)
                {
                    CheckNestedObject(obj.AsGroup(), delegate(IGroup gt, IFreeForm ft)
                    {
                        IFigure ff = ft?.GetFigure();
                        if (ff != null && z < ff.ZIndex)
                        {
                            z = ff.ZIndex;
                        }
                        return true;
                    });
                }
                else if (z < f.ZIndex)
                {
                    z = f.ZIndex;
                }
            }

            // The free form directly above the targets, if any; with several matches the last one
            // visited wins.
            IFreeForm upperForm = null;
            int tagetZ = z + 1;
            Owner.GetAllObjects(delegate(IScanCanvasObject obj)
            {
                IFigure f = obj?.GetFigure();
                if (f != null && f.ZIndex == tagetZ)
                {
                    upperForm = obj.AsFreeForm();
                }
            });

            // グループ化したオブジェクトを作成したグループに放り込む
            // グループの親を決定する場合があるので、それまで自動的なzIndexの変更を止める
            ZIndexSolver.BeginUpdate();
            try
            {
                foreach (IScanCanvasObject obj in target)
                {
                    ret.Add(obj);
                }
                // Finds where the new group should sit relative to upperForm. That is upperForm's
                // layer, or else the first ancestor container (climbing upperForm's groups) that
                // already holds the new group. obj ends as the item inside that container whose
                // index is used.
                if (upperForm != null)
                {
                    IBaseSCObjectContainer parent = null;
                    IScanCanvasObject obj = upperForm;
                    IBaseSCObjectContainer container = Owner.FindContainer(obj);
                    if (container is ILayer)
                    {
                        parent = container;
                    }
                    else
                    {
                        while (obj != null)
                        {
                            container = Owner.FindContainer(obj);
                            if (container.Items.IndexOf(ret) > -1)
                            {
                                parent = container;
                                break;
                            }
                            obj = container as IGroup;
                        }
                    }
                    if (parent != null)
                    {
                        int index = parent.Items.IndexOf(obj);
                        // Outside edit mode, a layer parent gets the new group at obj's index, and
                        // a group parent uses z as the position.
                        if (editModeGroup == null)
                        {
                            ILayer layer = parent as ILayer;
                            if (layer == null)
                            {
                                parent.Items.Move(z, ret);
                            }
                            else
                            {
                                layer.Items.Move(index, ret);
                            }
                        }
                        else
                        {
                            // In edit mode, the group is moved inside the edited group: to obj's
                            // index when the parent is the edited group, to 0 when TopIsFirst,
                            // otherwise to z.
                            if (parent == editModeGroup)
                            {
                                z = index;
                            }
                            else if (Owner.TopIsFirst)
                            {
                                z = 0;
                            }
                            editModeGroup.Move(z, ret);
                        }
                    }
                }
            }
            finally
            {
                ZIndexSolver.EndUpdate();
            }
            // Sorting runs once here, after EndUpdate. CheckGroupStatus then derives visible and
            // locked from the moved targets.
            ZIndexSolver.Sort(Owner);

            ret.CheckGroupStatus();
            return ret;
        }

        /// <summary>
        /// Returns the children captured before the group is dissolved. Z-order updates are held
        /// during Ungrouping and sorted once afterwards.
        /// </summary>
        public List<IScanCanvasObject> Ungrouping(IGroup group)
        {
            Owner.HistoryManager.PushDo();
            List<IScanCanvasObject> children = group.Items.Items.ToList();
            ZIndexSolver.BeginUpdate();
            try
            {
                group.Ungrouping();
            }
            finally
            {
                ZIndexSolver.EndUpdate();
            }
            ZIndexSolver.Sort(Owner);
            return children;
        }

        /// <summary>
        /// Skips the shared-parent check and upperForm placement. The new group goes into the
        /// selected layer or the edited group. Each target is moved to position 0 through
        /// Items.Move instead of Add, and its ParentLayer is cleared.
        /// </summary>
        public IGroup FastGrouping(string name, bool isAsset, List<IScanCanvasObject> target, GroupType groupType = GroupType.Asset)
        {
            // 対象が無ければ何もしない
            if (target.Count < 1)
            {
                return null;
            }

            Owner.HistoryManager.PushDo();

            // 新規グループを作成
            IGroup ret = Create(name, isAsset, true, groupType);

            ZIndexSolver.BeginUpdate();
            try
            {
                IGroup editModeGroup = Owner.EditModeManager.EditMode.Group;
                if (editModeGroup == null)
                {
                    Owner.LayerManager.Selected.Add(ret);
                }
                else
                {
                    editModeGroup.Add(ret);
                }
                SCObjectContainerUtils.SendAddMessage(Owner, Owner.LayerManager.Selected, ret);

                // グループ化したオブジェクトを作成したグループに放り込む
                foreach (IScanCanvasObject obj in target)
                {
                    ret.Items.Move(0, obj);
                    obj.ParentLayer = null;
                }
            }
            finally
            {
                ZIndexSolver.EndUpdate();
            }
            ZIndexSolver.Sort(Owner);

            return ret;
        }

        #endregion

        #region static functions

        /// <summary>
        /// Removes only entries that are the container itself. The i-- re-reads the slot that the
        /// removal shifted down; deeper cycles are not looked for.
        /// </summary>
        public static void DeleteCircularReference(ISCObjectContainer obj)
        {
            if (obj == null)
            {
                return;
            }
            for (int i = 0; i < obj.Items.Count; i++)
            {
                IScanCanvasObject c = obj.Items[i];
                if (c == obj)
                {
                    obj.Items.Items.Remove(c);
                    i--;
                }
            }
        }

        /// <summary>
        /// Pre-order walk that stops everything as soon as a callback returns false, and returns
        /// false. A null container also gives false, and an empty one gives true. Each level is
        /// snapshotted with ToList, so callbacks may change membership.
        /// </summary>
        public static bool CheckNestedObject(ISCObjectContainer obj, CheckGroupOrFormCallback func)
        {
            bool ret = obj != null;
            if (ret)
            {
                foreach (IScanCanvasObject c in obj.Items.Items.ToList())
                {
                    IGroup g = c.AsGroup();
                    IFreeForm f = c.AsFreeForm();
                    ret = func(g, f);
                    if (!ret)
                    {
                        break;
                    }
                    if (g != null)
                    {
                        ret = CheckNestedObject(g, func);
                        if (!ret)
                        {
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Post-order walk: a nested group's contents are visited before the group itself. The
        /// callback's result is ignored, so every object is visited.
        /// </summary>
        public static void CheckNestedObject(ISCObjectContainer obj, CheckObjectCallback func)
        {
            if (obj == null)
            {
                return;
            }
            foreach (IScanCanvasObject c in obj.Items.Items)
            {
                CheckNestedObject(c.AsGroup(), func);
                func(c);
            }
        }

        /// <summary>
        /// Pre-order walk over a plain collection. Callback results are ignored.
        /// </summary>
        public static void CheckNestedObject(System.Collections.Generic.ICollection<IScanCanvasObject> obj, CheckGroupOrFormCallback func)
        {
            if (obj == null)
            {
                return;
            }
            foreach (IScanCanvasObject c in obj)
            {
                IGroup g = c.AsGroup();
                func(g, c.AsFreeForm());
                CheckNestedObject(g, func);
            }
        }

        /// <summary>
        /// Post-order walk over a plain collection, as in the container overload above.
        /// </summary>
        public static void CheckNestedObject(System.Collections.Generic.ICollection<IScanCanvasObject> obj, CheckObjectCallback func)
        {
            if (obj == null)
            {
                return;
            }
            foreach (IScanCanvasObject c in obj)
            {
                CheckNestedObject(c.AsGroup(), func);
                func(c);
            }
        }

        /// <summary>
        /// A non-container src is returned alone. Otherwise plain groups are flattened while asset
        /// groups and non-group items are kept whole. For example, G{f1, Asset{f2}, H{f3}} gives
        /// f1, Asset, f3.
        /// </summary>
        static void ListUpFigureAndAssetSub(IList<IScanCanvasObject> result, IScanCanvasObject src)
        {
            IMultipleObjects m = src as IMultipleObjects;
            if (m == null)
            {
                result.Add(src);
                return;
            }
            foreach (IScanCanvasObject obj in m.Items.Items)
            {
                IGroup g = obj.AsGroup();
                if (g == null)
                {
                    result.Add(obj);
                }
                else if (g.IsAsset)
                {
                    result.Add(obj);
                }
                else
                {
                    ListUpFigureAndAssetSub(result, obj);
                }
            }
        }

        public static IList<IScanCanvasObject> ListUpFigureAndAsset(IScanCanvasObject src)
        {
            List<IScanCanvasObject> ret = new List<IScanCanvasObject>();
            ListUpFigureAndAssetSub(ret, src);
            return ret;
        }

        #endregion

        public void Remove(IGroup group)
        {
            Remove(new List<IGroup>() { group });
        }

        /// <summary>
        /// Only unregisters groups; entries not in the registry are skipped. No messages are sent
        /// and no children are touched.
        /// </summary>
        public void Remove(IList<IGroup> group)
        {
            foreach (IGroup item in group)
            {
                if (Items.Items.IndexOf(item) > -1)
                {
                    Items.Items.Remove(item);
                }
            }
        }

        /// <summary>
        /// Empties the registry only; the selection group is kept.
        /// </summary>
        public void Clear()
        {
            Items.Clear();
        }

        public void InitSelectionGroup()
        {
            if (tempGroup == null)
            {
                tempGroup = new SelectionGroup(this, "__T_E_M_P_G_R_O_U_P__");
            }
        }
    }
}
