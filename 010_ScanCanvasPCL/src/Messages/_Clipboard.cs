/*
 * Single clipboard-changed notification, id 9000, with parameter 0 and Normal type.
 */
namespace ScanCanvas.Messages
{
    public class ClipboardMessage_Base : SCMessageNotify
    {
        protected ClipboardMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    public class ClipboardMessage_Changed : ClipboardMessage_Base
    {
        public ClipboardMessage_Changed() :
            base(9000) { }
    }
}
