/*
 * Undo and redo bracketing notifications (1100 to 1103) plus a history-changed notice (1104). All
 * are Normal messages with parameter 0.
 */
namespace ScanCanvas.Messages
{
    public class HistoryMessage_Base : SCMessageNotify
    {
        protected HistoryMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    public class HistoryMessage_BeginUndo : HistoryMessage_Base
    {
        public HistoryMessage_BeginUndo() :
            base(1100) { }
    }
    public class HistoryMessage_EndUndo : HistoryMessage_Base
    {
        public HistoryMessage_EndUndo() :
            base(1101) { }
    }
    public class HistoryMessage_BeginRedo : HistoryMessage_Base
    {
        public HistoryMessage_BeginRedo() :
            base(1102) { }
    }
    public class HistoryMessage_EndRedo : HistoryMessage_Base
    {
        public HistoryMessage_EndRedo() :
            base(1103) { }
    }
    /// <summary>
    /// Being Normal, several Changed messages posted in a row are all queued; they are not merged.
    /// </summary>
    public class HistoryMessage_Changed : HistoryMessage_Base
    {
        public HistoryMessage_Changed() :
            base(1104) { }
    }
}
