/*
 * Arrange notifications carrying a single canvas object, with ids 400 and 401, always posted as
 * Normal.
 */
namespace ScanCanvas.Messages
{
    public class ArrangeMessage_Base : SCMessageSCObjNoResult
    {
        /// <summary>
        /// Subclasses supply only the id; the message type is fixed to Normal here.
        /// </summary>
        protected ArrangeMessage_Base(int id, IScanCanvasObject scobj) :
            base(id, scobj, SCMessageBase.MessageType.Normal) { }
    }

    public class ArrangeMessage_DeployFigure : ArrangeMessage_Base
    {
        public ArrangeMessage_DeployFigure(IScanCanvasObject scobj) :
            base(400, scobj) { }
    }

    public class ArrangeMessage_DeployAsset : ArrangeMessage_Base
    {
        public ArrangeMessage_DeployAsset(IScanCanvasObject scobj) :
            base(401, scobj) { }
    }
}
