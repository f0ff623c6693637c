/*
 * Canvas input and zoom notifications with ids 500 to 507. Each passes 0 as its parameter and uses
 * the Normal type, so nothing but the id tells them apart.
 */
namespace ScanCanvas.Messages
{
    /// <summary>
    /// Because equality uses only the Id, two posted MouseDown messages compare equal. Being
    /// Normal, they are still queued and delivered separately.
    /// </summary>
    public class CanvasMessage_Base : SCMessageNotify
    {
        protected CanvasMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    // =======================================================

    public class CanvasMessage_MouseDown : CanvasMessage_Base
    {
        /// <summary>
        /// Receivers register for id 500 to get this message; ReceiverInfo matching goes by id, not
        /// by class.
        /// </summary>
        public CanvasMessage_MouseDown() :
            base(500) { }
    }
    public class CanvasMessage_MouseUp : CanvasMessage_Base
    {
        public CanvasMessage_MouseUp() :
            base(501) { }
    }
    public class CanvasMessage_MouseDoubleClick : CanvasMessage_Base
    {
        public CanvasMessage_MouseDoubleClick() :
            base(502) { }
    }
    public class CanvasMessage_MouseRightButtonDown : CanvasMessage_Base
    {
        public CanvasMessage_MouseRightButtonDown() :
            base(503) { }
    }
    public class CanvasMessage_MouseRightButtonUp : CanvasMessage_Base
    {
        public CanvasMessage_MouseRightButtonUp() :
            base(504) { }
    }
    public class CanvasMessage_ScaleChanged : CanvasMessage_Base
    {
        public CanvasMessage_ScaleChanged() :
            base(505) { }
    }
    public class CanvasMessage_ZoomStart : CanvasMessage_Base
    {
        public CanvasMessage_ZoomStart() :
            base(506) { }
    }
    public class CanvasMessage_ZoomEnd : CanvasMessage_Base
    {
        public CanvasMessage_ZoomEnd() :
            base(507) { }
    }
}
