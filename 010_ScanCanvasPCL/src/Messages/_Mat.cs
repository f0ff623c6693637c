/*
 * Mat notifications, ids 1000 to 1003, carrying a list of canvas objects or null. All use
 * OnlyUpdate, so a newer message replaces a queued one with the same id.
 */
using System.Collections.Generic;

namespace ScanCanvas.Messages
{
    public class MatMessage_Base : SCMessageSCObjectsNoResult
    {
        protected MatMessage_Base(int id, IList<IScanCanvasObject> obj) :
            base(id, obj, SCMessageBase.MessageType.OnlyUpdate) { }

        /// <summary>
        /// Reports the list size instead of an object id. A null list, as in MouseEnter and
        /// MouseLeave, returns null, so ToString shows (unknown).
        /// </summary>
        protected override string ParamToString()
        {
            if (Param == null)
                return null;
            return string.Format("Item Count = {0}", Param.Count.ToString());
        }
    }

    // =======================================================

    public class MatMessage_OnBorder : MatMessage_Base
    {
        /// <summary>
        /// Wraps the single object in a one-element list so that every Mat message has the same
        /// Param type.
        /// </summary>
        public MatMessage_OnBorder(IScanCanvasObject obj) :
            base(1000, new List<IScanCanvasObject> { obj }) { }
    }

    public class MatMessage_MouseEnter : MatMessage_Base
    {
        public MatMessage_MouseEnter() :
            base(1001, null) { }
    }
    public class MatMessage_MouseLeave : MatMessage_Base
    {
        public MatMessage_MouseLeave() :
            base(1002, null) { }
    }
    public class MatMessage_DragLeave : MatMessage_Base
    {
        public MatMessage_DragLeave(IList<IScanCanvasObject> objs) :
            base(1003, objs) { }
    }
}
