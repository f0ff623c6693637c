/*
 * Begin and end notifications for path input, ids 1400 and 1401, each Normal with parameter 0.
 */
namespace ScanCanvas.Messages
{
    public class InputPathMessage_Base : SCMessageNotify
    {
        protected InputPathMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    public class InputPathMessage_BeginInput : InputPathMessage_Base
    {
        public InputPathMessage_BeginInput() :
            base(1400) { }
    }
    public class InputPathMessage_EndInput : InputPathMessage_Base
    {
        public InputPathMessage_EndInput() :
            base(1401) { }
    }
}
