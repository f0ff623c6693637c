/*
 * Element-mode notifications. Begin and end mode (1300, 1301) carry no object. Move start and end
 * (1302, 1303) carry the canvas object being moved, which ParamToString labels by its id.
 */
namespace ScanCanvas.Messages
{
    public class ElementModeMessage_Base : SCMessageNotify
    {
        protected ElementModeMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    public class ElementModeMessage_BeginMode : ElementModeMessage_Base
    {
        public ElementModeMessage_BeginMode() :
            base(1300) { }
    }
    public class ElementModeMessage_EndMode : ElementModeMessage_Base
    {
        public ElementModeMessage_EndMode() :
            base(1301) { }
    }

    /// <summary>
    /// Unlike the mode messages, this derives from SCMessageSCObjNoResult so that receivers get the
    /// moved object as Param.
    /// </summary>
    public class ElementModeMessage_MoveStart : SCMessageSCObjNoResult
    {
        public ElementModeMessage_MoveStart(IScanCanvasObject obj) :
            base(1302, obj, Messages.SCMessageBase.MessageType.Normal) { }
    }
    public class ElementModeMessage_MoveEnd : SCMessageSCObjNoResult
    {
        public ElementModeMessage_MoveEnd(IScanCanvasObject obj) :
            base(1303, obj, Messages.SCMessageBase.MessageType.Normal) { }
    }
}
