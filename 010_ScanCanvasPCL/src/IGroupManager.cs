/*
 * Declares the manager that owns the groups of one IManager. It finds a group by object, root or
 * id, and creates and removes groups. It groups and ungroups object lists, with FastGrouping as a
 * second grouping entry. It runs an edit session opened by StartEdit and closed by EndEdit,
 * announced through OnStartEdit and OnEndEdit. TempGroup exposes a selection group kept apart from
 * the Items collection.
 */
namespace ScanCanvas
{
    using ScanCanvas.Group;
    using ScanCanvas.Rhinestone;
    using ScanCanvas.Structures;
    using System.Collections.Generic;

    public interface IGroupManager : IManagerBase
    {
        ICollection<IGroup> Items { get; }
        ISelectionGroup TempGroup { get; }

        IGroup FindGroup(IScanCanvasObject obj);
        IGroup FindRootGroup(IScanCanvasObject obj);
        IGroup Find(int id);
        IMultipleObjects FindMultipleObjects(IScanCanvasObject obj);

        /// <summary>
        /// The first Create overload defaults groupType to GroupType.Asset and arrangeParam to
        /// null. The second takes an IScanCanvasObject instead of those options.
        /// </summary>
        IGroup Create(string name, bool isAsset, bool needMessage, GroupType groupType = GroupType.Asset, RhinestoneArrrangementParam arrangeParam = null);
        IGroup Create(string name, bool isAsset, bool needMessage, IScanCanvasObject obj);

        void RemoveFromGroupTree(IScanCanvasObject obj);


        void StartEdit(IGroup group);
        void EndEdit();

        IGroup Grouping(string name, bool isAsset, List<IScanCanvasObject> items, GroupType groupType = GroupType.Asset);

        /// <summary>
        /// Ungrouping returns the freed objects as a list, while Grouping returns the resulting
        /// IGroup.
        /// </summary>
        List<IScanCanvasObject> Ungrouping(IGroup group);

        /// <summary>
        /// 高速版 Grouping 動いているのが見えない
        /// </summary>
        IGroup FastGrouping(string name, bool isAsset, List<IScanCanvasObject> items, GroupType groupType = GroupType.Asset);

        void Remove(IList<IGroup> group);
        void Remove(IGroup group);
        void Clear();

        void InitSelectionGroup();

        event GroupStartEditEventHandler OnStartEdit;
        event GroupEndEditEventHandler OnEndEdit;
    }
}
