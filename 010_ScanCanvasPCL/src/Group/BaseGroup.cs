/*
 * Models a group of canvas objects whose visible and locked state is derived from its children,
 * and reports its changes through the manager's message center. Adding an item first detaches it
 * from whatever layer or group held it (BeforeAdd), then announces the add, recomputes status and
 * re-sorts z-order (AfterAdd). Removing an item can hand it back to the parent container or end
 * group editing. Ungrouping moves the children into the parent container at this group's position
 * and then removes the group; RemoveIfEmpty repeats that collapse on a parent group left with one
 * item or none. Recursive queries walk nested groups for locked objects, rhinestone contents,
 * child groups and the extreme figure z-index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

using ScanCanvas.Structures;

using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Rhinestone;
using ScanCanvas.Collections;


namespace ScanCanvas.Group
{
    public abstract class BaseGroup : MultipleObjects, IGroup
    {
        #region implement IGroup

        /// <summary>
        /// Backing field for IsAsset. The setter always posts a change message, even when the value
        /// does not change.
        /// </summary>
        bool mIsAsset;

        public bool IsAsset
        {
            get { return mIsAsset; }
            set
            {
                mIsAsset = value;
                PostChangeMessage(ChangePropOperation.Other);
            }
        }

        #endregion

        #region overridable methods
            
        /// <summary>
        /// IsAsset is set through the property, so a property-change message is posted before the
        /// create message is sent.
        /// </summary>
        public BaseGroup(IGroupManager owner, string name, bool isAsset, bool needMessage) : base(owner, name, needMessage)
        {
            IsAsset = isAsset;
            Manager.MessageCenter.Send(new SCObjectMessage_Create(this));
        }

        /// <summary>
        /// Hides the base Visible rather than overriding it. Setting false deselects the group
        /// first. Calls made through a base-class reference use the base setter and skip the
        /// deselect.
        /// </summary>
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (!value)
                {
                    Manager.SelectionManager.Deselect(this);
                }
                base.Visible = value;
            }
        }

        /// <summary>
        /// Position in the direct container. When ParentLayer is set, it is the index in that
        /// layer's list. Otherwise the owner's FindGroup gives the holding group. The result is -1
        /// when no group holds it.
        /// </summary>
        public int Index
        {
            get
            {
                if (ParentLayer == null)
                {
                    IGroup container = Owner.FindGroup(this);
                    return container == null ? -1 : container.Items.IndexOf(this);
                }
                else
                {
                    return ParentLayer.Items.IndexOf(this);
                }
            }
        }

        /// <summary>
        /// Smallest z-index of any nested free-form figure when TopIsLast, otherwise the largest.
        /// For example, figures at 3 and 7 give 3 or 7. With no free forms inside, the value stays
        /// Int32.MaxValue or Int32.MinValue. Each callback returns true, so the whole tree is
        /// visited.
        /// </summary>
        public int ZIndex
        {
            get
            {
                int ret = 0;
                if (Manager.TopIsLast)
                {
                    ret = Int32.MaxValue;
                    GroupManager.CheckNestedObject((ISCObjectContainer)this, delegate(IGroup g, IFreeForm f)
                    {
                        if (f != null)
                        {
                            int z = f.GetFigure().ZIndex;
                            if (ret > z)
                            {
                                ret = z;
                            }
                        }
                        return true;
                    });
                }
                else
                {
                    ret = Int32.MinValue;
                    GroupManager.CheckNestedObject((ISCObjectContainer)this, delegate(IGroup g, IFreeForm f)
                    {
                        if (f != null)
                        {
                            int z = f.GetFigure().ZIndex;
                            if (ret < z)
                            {
                                ret = z;
                            }
                        }
                        return true;
                    });
                }
                return ret;
            }
        }

        /// <summary>
        /// Raised by BeforeAdd while a group item is taken from its previous group, so that
        /// AfterRemove skips BeforeRemoveByContainer for it.
        /// </summary>
        public bool ChildLock { get; set; }

        #endregion

        /// <summary>
        /// Posts a property-change message for this group before the base class runs its own
        /// handling.
        /// </summary>
        protected override void PostChangeMessage(ChangePropOperation op)
        {
            Manager.MessageCenter.Post(new SCObjectMessage_ChangeProperty(this, op));
            base.PostChangeMessage(op);
        }

        #region implement ISCObjectContainer

        /// <summary>
        /// An item still inside a layer is taken out of it. This group is then put into that layer
        /// if it is not in any layer yet, so the group takes over the item's place. An item held by
        /// another group is removed from it, with ChildLock raised on group items for the duration
        /// of that removal.
        /// </summary>
        protected override void BeforeAdd(IScanCanvasObject item)
        {
            // PathFittingの編集中に追加したものは、最初はレイヤーに含まれている
            ILayer layer = Manager.LayerManager.FindLayer(item.Id);
            if (layer != null)
            {
                layer.RemoveForGroup(item);
                if (Manager.LayerManager.FindLayer(Id) == null)
                {
                    layer.Add(this);
                }
            }
            IGroup group = Manager.GroupManager.FindGroup(item);
            IGroup itemGroup = item.AsGroup();
            if (group != null)
            {
                if (itemGroup != null)
                {
                    itemGroup.ChildLock = true;
                }
                group.Remove(item);
                if (itemGroup != null)
                {
                    itemGroup.ChildLock = false;
                }
            }
        }

        /// <summary>
        /// Announces the add, rederives visible and locked from the new child set, then re-sorts
        /// z-order for the whole manager.
        /// </summary>
        protected override void AfterAdd(IScanCanvasObject item)
        {
            SCObjectContainerUtils.SendAddMessage(Manager, this, item);
            CheckGroupStatus();
            ZIndexSolver.Sort(Manager);
        }

        protected override void BeforeRemove(IScanCanvasObject item)
        {
        }

        /// <summary>
        /// The removed item goes back into this group's own container only when no group is being
        /// edited and neither Removing nor IsRemoveForce is set, so removing it promotes it a level
        /// instead of dropping it. In edit mode, leaving fewer than two items with Need1Check set
        /// ends group editing, but only if the root group (or this group) is found in a layer.
        /// </summary>
        protected override void AfterRemove(IScanCanvasObject item)
        {
            IGroup group = item.AsGroup();
            if (group != null && !group.ChildLock && group != null)
            {
                group.BeforeRemoveByContainer();
            }
            SCObjectContainerUtils.SendRemoveMessage(Manager, this, item);
            bool editModeGroupIsNull = Manager.EditModeManager.EditMode.Group == null;
            IBaseSCObjectContainer parent = Manager.FindContainer(this);
            if (parent != null)
            {
                if (editModeGroupIsNull && !Removing && !IsRemoveForce)
                {
                    parent.Add(item);
                }
                if (!editModeGroupIsNull && Items.Count < 2 && Need1Check)
                {
                    IGroup rootGroup = Manager.GroupManager.FindRootGroup(this);
                    if (Manager.LayerManager.Find(rootGroup ?? this) != null)
                    {
                        Manager.EditModeManager.EndGroupEditor();
                    }
                }
            }
            if (ClearSelectionState)
            {
                Manager.SelectionManager.Deselect(item);
            }
            CheckGroupStatus();
        }

        #endregion

        /// <summary>
        /// A locked group with more than one child is left intact. The target index is read before
        /// any move and shifted by the child count when TopIsFirst. Children are listed in reverse
        /// order, or in their own order when TopIsFirst, and each one is then moved to that same
        /// index in turn.
        /// </summary>
        public override void Ungrouping()
        {
            if (Locked && Items.Count > 1)
            {
                return;
            }

            bool topIsFirst = Manager.TopIsFirst;
            int index = Index;
            if (topIsFirst)
            {
                index += Items.Items.Count;
            }
            List<IScanCanvasObject> children = new List<IScanCanvasObject>();
            foreach (IScanCanvasObject item in Items.Items)
            {
                children.Insert(0, item);
            }
            if (topIsFirst)
            {
                children.Clear();
                children.AddRange(Items.Items);
            }
            // Parentに戻すと元の方向でまわってしまうのでいったんかく
            ResetChildrenAngle();
            // Messaging is switched off while MoveItemsToParent runs. The finally block re-enables
            // it even if the move throws, and explicit remove/add messages are sent per child
            // afterwards.
            Manager.MessageCenter.Enabled = false;
            try
            {
                MoveItemsToParent();
            }
            finally
            {
                Manager.MessageCenter.Enabled = true;
            }
            IBaseSCObjectContainer parent = Manager.FindContainer(this);
            foreach (IScanCanvasObject obj in children)
            {
                SCObjectContainerUtils.SendRemoveMessage(Manager, parent, obj);
                if (parent != null)
                {
                    parent.Move(index, obj);
                }
                SCObjectContainerUtils.SendAddMessage(Manager, parent, obj);
            }
            RemoveFromParent();
        }

        /// <summary>
        /// Does nothing without a container. Otherwise it detaches from the container, deselects,
        /// unregisters from the manager and collapses itself. It then collapses the parent too if
        /// that parent is a group now holding one item or none.
        /// </summary>
        void RemoveFromParent()
        {
            IBaseSCObjectContainer parent = Manager.FindContainer(this);
            if (parent == null)
            {
                return;
            }
            parent.Remove(this);
            Manager.SelectionManager.Deselect(this);

            Owner.Remove(this);
            RemoveIfEmpty();
            SCObjectContainerUtils.SendRemoveMessage(Manager, parent, this);
            (parent as IGroup)?.RemoveIfEmpty();
        }

        /// <summary>
        /// Does nothing when locked. Ancestor groups are reset first, then the children, then this
        /// group is rotated to 0 and its figure update is sent.
        /// </summary>
        public virtual void ResetAngle()
        {
            if (Locked)
            {
                return;
            }
            RecursiveResetAngle(Parent);
            ResetChildrenAngle();
            Rotate(0);
            SendUpdateFigure(this);
        }

        /// <summary>
        /// Recurses before resetting, so the outermost BaseGroup in the Parent chain is reset
        /// first. The recursion stops at the first container that is not a BaseGroup.
        /// </summary>
        void RecursiveResetAngle(IBaseSCObjectContainer container)
        {
            if (container is BaseGroup)
            {
                BaseGroup g = container as BaseGroup;
                RecursiveResetAngle(g.Parent);
                g.ResetAngle();
            }
        }

        /// <summary>
        /// Collapses a group holding zero or one item. Ungrouping's lock check needs more than one
        /// item, so a locked group still collapses here.
        /// </summary>
        public void RemoveIfEmpty()
        {
            if (Items.Count > 1)
            {
                return;
            }
            Ungrouping();
        }

        /// <summary>
        /// Removes all children recursively without the Add/Remove hooks, parent moves or selection
        /// updates. The snapshot keeps the list for the single batch removal message sent after
        /// Items is cleared.
        /// </summary>
        public override void FastRemove()
        {
            List<IScanCanvasObject> list = Items.Items.ToList();
            foreach (IScanCanvasObject item in list)
            {
                item.FastRemove();
            }
            Items.Clear();

            Owner.Remove(this);
            SCObjectContainerUtils.FastSendRemoveMessage(Manager, this, list);
        }

        /// <summary>
        /// Passes GroupType.Asset to GroupClone whatever IsAsset holds.
        /// </summary>
        public override IScanCanvasObject Clone(IManager manager, bool needMessage)
        {
            return GroupClone(manager, needMessage, GroupType.Asset);
        }

        /// <summary>
        /// Depth-first search that stops at the first locked item at any depth. An empty group
        /// gives false.
        /// </summary>
        public bool HasLockedObject()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj.Locked)
                {
                    return true;
                }
                if (obj.IsGroup() && obj.AsGroup().HasLockedObject())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only ever sets Locked to true, never back to false. An empty group becomes locked
        /// because the loop never returns early.
        /// </summary>
        public void LockIfAllChildrenAreLocked()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (!obj.Locked)
                {
                    return;
                }
            }
            Locked = true;
        }

        /// <summary>
        /// Goes through the hiding Visible setter, so the group is also deselected. An empty group
        /// is hidden.
        /// </summary>
        public void HideIfAllChildrenHide()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj.Visible)
                {
                    return;
                }
            }
            Visible = false;
        }

        /// <summary>
        /// Climbs from the free form's direct group through each ancestor, and gives true if this
        /// group is any of them. Each step scans the whole group registry.
        /// </summary>
        public bool Contains(IFreeForm freeForm)
        {
            for (IGroup g = Manager.GroupManager.FindGroup(freeForm); g != null; g = Manager.GroupManager.FindGroup(g))
            {
                if (g == this)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Pre-order list of every group nested at any depth, excluding this group itself.
        /// </summary>
        public IList<IGroup> GetChildGroup()
        {
            List<IGroup> ret = new List<IGroup>();
            GetChildGroup(this, ret);
            return ret;
        }

        static void GetChildGroup(IGroup group, IList<IGroup> groupList)
        {
            foreach (IScanCanvasObject c in group.Items.Items)
            {
                IGroup g = c.AsGroup();
                if (g != null)
                {
                    groupList.Add(g);
                    GetChildGroup(g, groupList);
                }
            }
        }

        /// <summary>
        /// The group is visible if any nested object is visible or if it has no items. It is locked
        /// only if it has items and every nested object is locked. For example, one hidden locked
        /// child plus one visible unlocked child gives visible and unlocked. Becoming visible also
        /// shows the parent groups. Messaging is off while both flags are set, and one change
        /// message is posted after.
        /// </summary>
        public void CheckGroupStatus()
        {
            bool hasItem = Items.Count > 0;
            bool itemVisible = !hasItem;
            bool itemLock = hasItem;
            GroupManager.CheckNestedObject((ISCObjectContainer)this, delegate(IScanCanvasObject obj)
            {
                if (obj != null)
                {
                    itemVisible |= obj.Visible;
                    itemLock &= obj.Locked;
                    if (itemVisible && !itemLock)
                    {
                        return false;
                    }
                }
                return true;
            });
            Manager.MessageCenter.Enabled = false;
            try
            {
                if (itemVisible)
                {
                    SetVisibleOnly(true);
                    BaseScanCanvasObject.ShowParentGroup(Manager, this);
                }
                else
                {
                    SetVisibleOnly(false);
                }
                SetLockedOnly(itemLock);
            }
            finally
            {
                Manager.MessageCenter.Enabled = true;
            }
            PostChangeMessage(ChangePropOperation.Other);
        }

        /// <summary>
        /// Depth-first search for a ready-made rhinestone group at any depth.
        /// </summary>
        public bool HasReadyMadeRhinestoneGroup()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj.IsReadyMadeRhinestoneGroup())
                {
                    return true;
                }
                if (obj.IsGroup() && obj.AsGroup().HasReadyMadeRhinestoneGroup())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True on the first rhinestone free form or rhinestone group found at any depth. It
        /// combines the two searches below.
        /// </summary>
        public bool HasRhinestoneContents()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj is RhinestoneFreeForm)
                {
                    return true;
                }
                if (obj.IsRhinestoneGroup())
                {
                    return true;
                }
                if (obj.IsGroup() && obj.AsGroup().HasRhinestoneContents())
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasRhinestoneGroup()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj.IsRhinestoneGroup())
                {
                    return true;
                }
                if (obj.IsGroup() && obj.AsGroup().HasRhinestoneGroup())
                {
                    return true;
                }
            }
            return false;
        }

        public bool HasRhinestoneFreeForm()
        {
            foreach (IScanCanvasObject obj in Items.Items)
            {
                if (obj is RhinestoneFreeForm)
                {
                    return true;
                }
                if (obj.IsGroup() && obj.AsGroup().HasRhinestoneFreeForm())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
