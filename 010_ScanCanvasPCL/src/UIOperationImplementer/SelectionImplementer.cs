/*
 * Wraps SelectionManager so that each public select or deselect is followed by SetSelectionStatus.
 * That call refreshes the selection state and, while anything is selected, updates the object
 * view. ClearAndSelect, Selects and SelectAll start from a cleared selection. ClearSelection first
 * ends group editing and text editing.
 */
using System.Collections.Generic;
using System.Linq;
namespace ScanCanvas.UIOperationImplementer
{
    public class SelectionImplementer : UIOperationImplementerBase
    {
        /// <summary>
        /// The selection manager is updated between selecting and refreshing the status.
        /// </summary>
        public void ClearAndSelect(params IScanCanvasObject[] objects)
        {
            Manager.ClearSelection();
            SelectOnly(objects);
            Manager.SelectionManager.Update();
            SetSelectionStatus();
        }

        void SelectOnly(IScanCanvasObject obj)
        {
            Manager.SelectionManager.Select(obj);
        }
        void SelectOnly(params IScanCanvasObject[] objects)
        {
            Manager.SelectionManager.Select(objects);
        }

        void DeselectOnly(params IScanCanvasObject[] objects)
        {
            Manager.SelectionManager.Deselect(objects);
        }

        public void Select(IScanCanvasObject obj)
        {
            SelectOnly(obj);
            SetSelectionStatus();
        }

        public void Select(params IScanCanvasObject[] obj)
        {
            SelectOnly(obj);
            SetSelectionStatus();
        }

        public void SelectAndEdit(IScanCanvasObject obj)
        {
            Manager.SelectionManager.SelectAndEdit(obj);
            SetSelectionStatus();
        }

        /// <summary>
        /// An empty list leaves the current selection untouched.
        /// </summary>
        public void Selects(IList<IScanCanvasObject> objects)
        {
            if (objects.Count == 0)
            {
                return;
            }
            Manager.ClearSelection();
            SelectOnly(objects.ToArray());
            SetSelectionStatus();
        }

        /// <summary>
        /// Unlike the other selectors, this does not call SetSelectionStatus.
        /// </summary>
        public void SelectAll()
        {
            Manager.ClearSelection();
            Manager.SelectionManager.SelectAll();
        }

        public void SetSelectionStatus()
        {
            Manager.SelectionManager.UpdateSelectionState();

            if (Manager.SelectionManager.Items.Count > 0)
            {
                Manager.SCObjectImpl.UpdateSCObject(null);
            }
        }

        public void Deselect(params IScanCanvasObject[] objects)
        {
            DeselectOnly(objects);
            SetSelectionStatus();
        }

        public void ClearSelection()
        {
            Manager.EditModeManager.EndGroupEditor();
            Manager.TextObjectCanvasManager.EndTextEdit();
            Manager.ClearSelection();
        }

        /// <summary>
        /// The selected items are copied before clearing, which also ends the editors, and are then
        /// selected again.
        /// </summary>
        public void ForceUpdateSelection()
        {
            var objs = Manager.SelectionManager.Items.ToArray();
            ClearSelection();
            ClearAndSelect(objs);
        }

        /// <summary>
        /// Selects and edits the edit mode's group only when it is a SpecialGroup.
        /// </summary>
        public void CheckSpecialGroup()
        {
            var groupManager = Manager.EditModeManager.EditMode.Group;
            if(groupManager is Group.SpecialGroup)
            {
                Manager.SelectionImpl.SelectAndEdit(groupManager);
            }
        }
    }
}
