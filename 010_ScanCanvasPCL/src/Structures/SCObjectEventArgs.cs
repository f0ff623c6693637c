/*
 * Event payloads for canvas objects: the mats produced when an arrange run finishes, one canvas
 * object, a free form being added with a flag saying whether to update state, and a group entering
 * edit mode.
 */
using System;
using System.Collections.Generic;

namespace ScanCanvas.Structures
{
    public class ArrangeExecuteDoneEventArgs : EventArgs
    {
        public IList<IMat> Mats { get; private set; }
        public ArrangeExecuteDoneEventArgs(IList<IMat> mats) { Mats = mats; }
    }

    public class SCObjectArgs : EventArgs
    {
        public IScanCanvasObject SCObject { get; private set; }
        public SCObjectArgs(IScanCanvasObject scObject) { SCObject = scObject; }
    }

    public class AddingFreeFormArgs : EventArgs
    {
        public IFreeForm FreeForm { get; private set; }
        public bool UpdateState { get; private set; }
        public AddingFreeFormArgs(IFreeForm freeForm, bool updateState)
        {
            FreeForm = freeForm;
            UpdateState = updateState;
        }
    }

    public class GroupStartEditEventArgs : EventArgs
    {
        /// <summary>
        /// Unlike the other payloads, Group has a public setter and no constructor argument, so it
        /// is filled in after construction.
        /// </summary>
        public IGroup Group { get; set; }
    }
}
