/*
 * Edit mode used when no group is being edited. A click selects the whole root group containing
 * the object, or the object itself when it is in no group, and select all takes every item of
 * every layer. Group is always null in this mode.
 */
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Group;

namespace ScanCanvas.EditMode
{
    public class DefaultEditMode : IEditMode
    {
        internal static readonly IEditMode Default = new DefaultEditMode();

        public IGroup Group
        {
            get
            {
                return null;
            }
        }

        public IScanCanvasObject GetSelectionObject(IManager manager, IScanCanvasObject obj)
        {
            var obj_ = manager.GroupManager.FindRootGroup(obj) ?? obj;
            // A locked object, or a locked root group, cannot be selected and gives null.
            return obj_ == null || obj_.Locked ? null : obj_;
        }

        public void SelectAll(IManager manager)
        {
            foreach (var layer in manager.LayerManager.Layers.Items)
            {
                manager.SelectionManager.Select(layer.Items.Items.ToArray());
            }
            manager.SelectionManager.Update(manager.SelectionManager.Items);
            manager.SelectionManager.UpdateSelectionState();
        }
    }
}
