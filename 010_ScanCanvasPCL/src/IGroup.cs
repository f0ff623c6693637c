/*
 * Declares a group that is at once a container, a multi-object and a selectable canvas object. It
 * is owned by an IGroupManager and exposes an index, z-order, asset and child-lock flags, and
 * checks over its children and nested groups.
 */
namespace ScanCanvas
{
    using ScanCanvas.Group;
    using System;
    using System.Collections.Generic;

    public interface IGroup : IMultipleObjects, ISCObjectContainer, IScanCanvasObject, ISelectable, ICollectable
    {
        IGroupManager Owner { get; }

        bool IsAsset { get; set; }
        int Index { get; }
        bool ChildLock { get; set; }
        int ZIndex { get; }

        void RemoveIfEmpty();

        /// <summary>
        /// Besides ordinary removal, RemoveForce and RemoveWithout1Check each remove one child
        /// object, while RemoveIfEmpty acts on the group itself.
        /// </summary>
        void RemoveForce(IScanCanvasObject obj);
        void RemoveWithout1Check(IScanCanvasObject obj);

        void ResetChildrenAngle();

        bool HasLockedObject();

        void LockIfAllChildrenAreLocked();

        void HideIfAllChildrenHide();

        bool Contains(IFreeForm freeForm);

        IList<IGroup> GetChildGroup();

        void CheckGroupStatus();

        bool ClearCache();
        bool HasRhinestoneContents();
        bool HasRhinestoneGroup();
        bool HasRhinestoneFreeForm();
        bool HasReadyMadeRhinestoneGroup();
    }
}
