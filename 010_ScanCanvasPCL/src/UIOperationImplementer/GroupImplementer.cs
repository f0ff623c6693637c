/*
 * Turns the current selection into a group and splits selected groups back into their children.
 * History recording is suspended for each operation, and remove/add messages are posted so
 * listeners learn where objects left and where they landed. Grouping orders the selection by z
 * index and hands it to the group manager. It then asks the z-order implementer for the new
 * group's container and neighbour. FastGrouping works on an explicit target list with the batch
 * message helpers. Ungrouping reinserts each group's children at the group's old slot and finally
 * selects every released child.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
namespace ScanCanvas.UIOperationImplementer
{
    public class GroupImplementer : UIOperationImplementerBase
    {
        /// <summary>
        /// True only while the group manager is building or dissolving a group in Grouping and
        /// Ungrouping. Finally blocks set it back to false even when that call throws.
        /// </summary>
        public bool Processing { get; private set; }

        /// <summary>
        /// Pairs a selected object with the container it sat in before grouping. The remove
        /// messages need that old container, and it is no longer found once the group exists.
        /// </summary>
        struct GroupingInfo
        {
            public IScanCanvasObject Obj { get; private set; }
            public IBaseSCObjectContainer Container { get; private set; }

            public GroupingInfo(IScanCanvasObject obj, IBaseSCObjectContainer container)
            {
                Obj = obj;
                Container = container;
            }
        }

        /// <summary>
        /// A free form reports its figure's ZIndex. Anything else is read as a group and reports
        /// the group's ZIndex.
        /// </summary>
        int GetInfoZ(GroupingInfo info)
        {
            var f = info.Obj as IFreeForm;
            if(f != null)
            {
                return info.Obj.GetFigure().ZIndex;
            }

            return info.Obj.AsGroup().ZIndex;
        }

        /// <summary>
        /// Returns null when fewer than two items are selected or when the group manager returns no
        /// group. Otherwise the new group ends up as the only selected object.
        /// </summary>
        public IGroup Grouping(string name, bool isAsset, GroupType groupType = GroupType.Asset)
        {
            if (Manager.SelectionManager.Items.Count < 2)
            {
                return null;
            }

            //選択オブジェクトのnestedなども表示を戻す。
            Manager.SelectionManager.SelectionGroup.ResetChildrenAngle();

            // Containers are looked up here, before the group manager moves the items into the
            // group.
            var itemsInfo = Manager.SelectionManager.Items.Select(item => new GroupingInfo(item, Manager.FindContainer(item))).ToList();
            // Ascending z order with a subtraction comparator. For example, z values 7, 3, 5 reach
            // the group manager as 3, 5, 7.
            itemsInfo.Sort((l, r) =>
            {
                return GetInfoZ(l) - GetInfoZ(r);
            });

            var items = itemsInfo.Select(info => info.Obj).ToList();

            // The outer finally restores history recording on every exit, including the null
            // return after a failed grouping.
            Manager.HistoryManager.Prohibit(true);
            try
            {
                IGroup group = null;

                Processing = true;
                try
                {
                    group = Manager.GroupManager.Grouping(name, isAsset, items, groupType);
                }finally
                {
                    Processing = false;
                }

                if (group == null)
                {
                    return null;
                }

                IBaseSCObjectContainer container = null;
                IScanCanvasObject bro;
                bool isInsertAfter;
                // The container starts as null and receives the new group's container. The bro is
                // the neighbour the group is inserted next to, and isInsertAfter gives the side.
                Manager.ObjectZIndexImpl.FindContainerAndBro(group, ref container, out bro, out isInsertAfter);

                // Each original object is reported as removed from its pre-grouping container. A
                // single add message then announces the group at its new slot.
                foreach (var info in itemsInfo)
                {
                    SCObjectContainerUtils.SendRemoveMessage(Manager, info.Container, info.Obj);
                }

                SCObjectContainerUtils.SendAddMessage(Manager, container, bro, group, isInsertAfter);

                Manager.SelectionImpl.ClearAndSelect(group);

                return group;
            }
            finally
            {
                Manager.HistoryManager.Unprohibit(true);
            }
        }

        /// <summary>
        /// Unlike Grouping, the targets are not sorted and the selection is cleared first. Only the
        /// first target's container has items removed, so all targets are expected to share it. An
        /// empty list returns null.
        /// </summary>
        public IGroup FastGrouping(string name, bool isAsset, List<IScanCanvasObject> targets, GroupType groupType = GroupType.Asset)
        {
            IGroup group = null;
            Manager.HistoryManager.Prohibit(true);
            try
            {
                Manager.ClearSelection();

                if(targets.Count == 0)
                {
                    return null;
                }

                var container = Manager.FindContainer( targets.FirstOrDefault());
                foreach(IScanCanvasObject t in targets)
                {
                    if (container != null)
                    {
                        // Targets leave their old container before the group manager builds the
                        // group.
                        container.Items.Remove(t);
                    }
                }

                group = Manager.GroupManager.FastGrouping(name, isAsset, targets, groupType);

                // One batch message reports every group child as removed from the old container.
                SCObjectContainerUtils.FastSendRemoveMessage(Manager, container, group.Items.Items);

                // Message id 203 stays on the ignore list while each free form recomputes its
                // figure points, and is taken off afterwards.
                Manager.MessageCenter.AddIgnore(203);
                foreach (IScanCanvasObject item in group.Items.Items)
                {
                    IFreeForm f = item as IFreeForm;
                    f?.UpdateFigurePoint();
                }
                Manager.MessageCenter.RemoveIgnore(203);

                // A single Move property-change message covers all children of the new group.
                Manager.MessageCenter.Post(new SCObjectsInSameGroupMessage_ChangeProperty(group.Items.Items, ChangePropOperation.Move));

                // Children are announced as added to the group itself, with no neighbour and
                // insert-after true.
                SCObjectContainerUtils.FastSendAddMessage(Manager, group, group.Items.Items, (IScanCanvasObject)null, true);

                Manager.SelectionManager.Select(group);
                Manager.SelectionManager.Update();
            }
            finally
            {
                Manager.HistoryManager.Unprohibit(true);
            }

            return group;
        }

        /// <summary>
        /// Dissolves every selected group and skips selected items that are not groups. Children of
        /// all dissolved groups collect in olds, and they end up as the new selection.
        /// </summary>
        public void Ungrouping()
        {
            if (Manager.SelectionManager.Items.Count < 1)
            {
                return;
            }

            Manager.HistoryManager.Prohibit(true);
            try
            {
                var olds = new List<IScanCanvasObject>();
                var nested = Manager.SelectionManager.Items;
                // The selection is cleared before any group is dissolved.
                Manager.SelectionManager.Clear();
                foreach (IScanCanvasObject i in nested)
                {
                    var group = i.AsGroup();
                    if (group != null)
                    {
                        IBaseSCObjectContainer container = null;
                        Processing = true;
                        IScanCanvasObject bro;
                        bool isInsertAfter;
                        List<IScanCanvasObject> children;
                        try
                        {
                            // The slot is recorded before the group manager dissolves the group.
                            // That way bro and isInsertAfter still describe where the group sat.
                            Manager.ObjectZIndexImpl.FindContainerAndBro(group, ref container, out bro, out isInsertAfter);
                            children = Manager.GroupManager.Ungrouping(group);
                            olds.AddRange(children);

                            // Z indexes are recomputed after each group is dissolved.
                            ZIndexSolver.Sort(Manager);
                        }
                        finally
                        {
                            Processing = false;
                        }

                        // When the top item is last, the children are reversed before the
                        // insertions below.
                        if(Manager.TopIsLast)
                        {
                            children.Reverse();
                        }

                        // Rhinestone groups use the batch helpers: one remove from the group, then
                        // one add into the old container at the recorded slot.
                        if(group is RhinestoneGroup)
                        {
                            SCObjectContainerUtils.FastSendRemoveMessage(Manager, group, children);
                            SCObjectContainerUtils.FastSendAddMessage(Manager, container, children, bro, isInsertAfter);
                        }
                        else
                        {
                            foreach (IScanCanvasObject o in children)
                            {
                                SCObjectContainerUtils.SendRemoveMessage(Manager, group, o);
                            }

                            // Children are added one at a time, and each inserted child becomes
                            // the next bro with insert-after true. For example, children A, B, C
                            // and bro X give A beside X, then B after A, then C after B.
                            foreach (IScanCanvasObject o in children)
                            {
                                SCObjectContainerUtils.SendAddMessage(Manager, Manager.FindContainer(o), bro, o, isInsertAfter);
                                bro = o;
                                isInsertAfter = true;
                            }
                        }

                        // The emptied group is reported as removed from its current container
                        // before RemoveIfEmpty runs.
                        SCObjectContainerUtils.SendRemoveMessage(Manager, Manager.FindContainer(group), group);

                        group.RemoveIfEmpty();
                    }
                }

                // If the first released child still belongs to a group, as with a nested group,
                // the group editor opens on that group.
                var newGroup = Manager.GroupManager.FindGroup(olds.FirstOrDefault());
                if (newGroup != null)
                {
                    Manager.EditModeManager.StartGroupEditor(newGroup, true);
                }
                Manager.SelectionImpl.ClearAndSelect(olds.ToArray());
            }
            finally
            {
                Manager.HistoryManager.Unprohibit(true);
            }
        }
    }
}
