/*
 * Keeps the current edit mode and switches between the default mode and group editing. EditMode is
 * never null, because assigning null stores DefaultEditMode.Default, as the constructor does.
 * Starting a group editor stores the new GroupEditMode before telling GroupManager to start
 * editing that group. Ending it restores the default mode, closes the group mode, updates the
 * selection and ends group editing, unless ProhibitEnd is set.
 */
using ScanCanvas.Figure;
using ScanCanvas.Group;

namespace ScanCanvas.EditMode
{
    public class EditModeManager : IEditModeManager
    {
        private Manager manager { get; }

        IEditMode editMode;
        public IEditMode EditMode
        {
            get
            {
                return this.editMode;
            }
            set
            {
                this.SetEditMode(value);
            }
        }

        public bool ProhibitEnd { get; set; }

        void SetEditMode(IEditMode value)
        {
            this.editMode = value == null ? DefaultEditMode.Default : value;
        }

        public EditModeManager(Manager man)
        {
            this.manager = man;
            this.EditMode = null;
        }

        /// <summary>
        /// Nested start from an object, where group is the group now being edited or null.
        /// Order-made rhinestone groups are skipped, and a null result from GroupEditMode.Start
        /// leaves the current mode unchanged. Unlike the other overload, this one does not end the
        /// current editor first.
        /// </summary>
        public void StartGroupEditor(IScanCanvasObject obj, IGroup group)
        {
            if (obj.IsOrderMadeRhinestoneGroup())
            {
                return;
            }

            var editMode = GroupEditMode.Start(this.manager, obj, group);
            if (editMode == null)
            {
                return;
            }
            this.EditMode = editMode;
            this.manager.GroupManager.StartEdit(editMode.Group);
        }

        public void StartGroupEditor(IGroup group, bool needClear = true)
        {
            // An active group editor is ended first unless ProhibitEnd blocks it, so its free
            // forms become selectable again before the new mode disables the others.
            this.EndGroupEditor();
            var editMode = GroupEditMode.Start(this.manager, group, needClear);
            if (editMode == null)
            {
                return;
            }
            this.EditMode = editMode;
            this.manager.SelectionManager.Update();
            this.manager.GroupManager.StartEdit(editMode.Group);
        }

        public void EndGroupEditor()
        {
            if (this.ProhibitEnd)
            {
                return;
            }
            var groupEditMode = this.EditMode as GroupEditMode;
            if (groupEditMode != null)
            {
                // The mode is reset before Close, so the default mode is already active while the
                // group restores selectability and may remove itself if it is empty.
                this.EditMode = null;
                groupEditMode.Close();
                this.manager.SelectionManager.Update();
                this.manager.GroupManager.EndEdit();
            }            
        }
    }
}
