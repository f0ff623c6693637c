/*
 * Edit mode for working inside one group. Starting it can clear the selection; it then makes every
 * free form outside the target group unselectable and resets the group's angle. Close makes those
 * free forms selectable again and removes the group if it has become empty. While the mode is
 * active, a click on a nested object resolves to the direct member of the edited group that
 * contains it, and select all takes only the group's direct members. The static Start overloads
 * choose the group to edit from a clicked object by walking parent links through GroupManager.
 */
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Group;

namespace ScanCanvas.EditMode
{
    public class GroupEditMode : IEditMode
    {
        IManager owner;

        public IGroup Group { get; private set; }

        public IScanCanvasObject GetSelectionObject(IManager manager, IScanCanvasObject obj)
        {
            // Walks from the clicked object up through its parent groups until it reaches a direct
            // member of the edited group, and returns that member unless it is locked. An object
            // outside the group gives null.
            for (; obj != null; obj = manager.GroupManager.FindGroup(obj))
            {
                if (this.Group.Items.Items.Contains(obj))
                {
                    return obj.Locked ? null : obj;
                }
            }
            return null;
        }

        public static GroupEditMode Start(IManager manager, IScanCanvasObject obj, IGroup editingGroup)
        {
            // With no group being edited, the object's group is lifted to its root group, so the
            // first edit opens the outermost group.
            if (editingGroup == null)
            {
                var group = GetGroup(manager, obj);
                if (group == null)
                {
                    return null;
                }
                var rootGroup = manager.GroupManager.FindRootGroup(group);
                if (rootGroup != null)
                {
                    group = rootGroup;
                }
                if (group == null)
                {
                    return null;
                }
                return GroupEditMode.Start(manager, group, true);
            }
            else
            {
                // With a group already being edited, the target is the ancestor of the object's
                // group that is a direct child of the editing group, so each step opens one level
                // deeper.
                var editingGroup_ = GetGroup(manager, obj);
                if (editingGroup_ == null)
                {
                    return null;
                }
                var target = GetTopGroup(manager, editingGroup_, editingGroup);
                if (target == null)
                {
                    return null;
                }
                return Start(manager, target, true);
            }
        }

        /// <summary>
        /// A free form maps to the group that contains it; any other object gives its own group
        /// view, or null if it is not a group.
        /// </summary>
        static IGroup GetGroup(IManager manager, IScanCanvasObject obj)
        {
            var freeForm = obj.AsFreeForm();
            if (freeForm != null)
            {
                return manager.GroupManager.FindGroup(freeForm);
            }
            else
            {
                return obj.AsGroup();
            }
        }

        /// <summary>
        /// Climbs parent links and returns the group whose parent is editingGroup, or null if the
        /// top is reached first. Example: for C inside B inside A, with A being edited, C's parent
        /// B is not A, so the walk moves to B, whose parent is A, and B is returned.
        /// </summary>
        static IGroup GetTopGroup(IManager manager, IGroup group, IGroup editingGroup)
        {
            for (var parentGroup = manager.GroupManager.FindGroup(group); parentGroup != null; parentGroup = manager.GroupManager.FindGroup(group))
            {
                if (parentGroup == editingGroup)
                {
                    return group;
                }
                group = parentGroup;
            }
            return null;
        }

        /// <summary>
        /// targetGroup must be a BaseGroup, because it is cast in order to call ResetAngle.
        /// </summary>
        public static GroupEditMode Start(IManager manager, IGroup targetGroup, bool needClear)
        {
            if (needClear)
            {
                ClearSelection(manager);
            }
            var editMode = new GroupEditMode(manager, targetGroup);
            DisableOtherFreeForm(manager, targetGroup);
            ((BaseGroup)targetGroup).ResetAngle();
            return editMode;
        }

        public GroupEditMode(IManager manager, IGroup targetGroup)
        {
            this.owner = manager;
            this.Group = targetGroup;
        }

        public void Close()
        {
            EnableFreeForm(this.owner, this.Group);
            // Selectability is restored before the group may remove itself for being empty.
            this.Group.RemoveIfEmpty();
        }

        static void ClearSelection(IManager manager)
        {
            manager.SelectionManager.Clear();
        }

        static void DisableOtherFreeForm(IManager manager, IGroup group)
        {
            foreach (var layer in manager.LayerManager.Layers.Items)
            {
                foreach (var scObj in layer.Items.Items)
                {
                    GroupEditMode.SetSelectable(scObj, group, false);
                }
            }
        }

        static void EnableFreeForm(IManager manager, IGroup group)
        {
            foreach (var layer in manager.LayerManager.Layers.Items)
            {
                foreach (var scObj in layer.Items.Items)
                {
                    GroupEditMode.SetSelectable(scObj, group, true);
                }
            }
        }

        /// <summary>
        /// Recurses through groups to reach free forms but stops at the target group, so the edited
        /// group's members keep their state. Free forms must be BaseFreeForm for the cast.
        /// </summary>
        static void SetSelectable(IScanCanvasObject obj, IGroup targetGroup, bool selectable)
        {
            if (obj == targetGroup)
            {
                return;
            }
            var freeForm = obj.AsFreeForm();
            if (freeForm != null)
            {
                ((BaseFreeForm)freeForm).SetSelectable(selectable);
            }
            else
            {
                var group = obj.AsGroup();
                if (group != null)
                {
                    foreach (var skObj in group.Items.Items)
                    {
                        SetSelectable(skObj, targetGroup, selectable);
                    }
                }
            }
        }

        public void SelectAll(IManager manager)
        {
            manager.SelectionManager.Select(this.Group.Items.Items.ToArray());
            // After the members are selected, the whole selection is passed to
            // SelectionImpl.Selects.
            manager.SelectionImpl.Selects(manager.SelectionManager.Items);
        }
    }
}
