/*
 * Begin and end notifications for free-hand input, ids 1500 and 1501, each Normal with parameter
 * 0.
 */
namespace ScanCanvas.Messages
{
    public class InputFreeHandMessage_Base : SCMessageNotify
    {
        protected InputFreeHandMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    public class InputFreeHandMessage_BeginInput : InputFreeHandMessage_Base
    {
        public InputFreeHandMessage_BeginInput() :
            base(1500) { }
    }
    public class InputFreeHandMessage_EndInput : InputFreeHandMessage_Base
    {
        public InputFreeHandMessage_EndInput() :
            base(1501) { }
    }
}
