/*
 * Load and save bracketing notifications with ids 10100 to 10103, each a Normal message with
 * parameter 0.
 */
namespace ScanCanvas.Messages
{
    public class FcmxImplementerMessage_Base : SCMessageNotify
    {
        protected FcmxImplementerMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    /// <summary>
    /// These ids differ from the 10200 range of the Fcm messages, and since matching and equality
    /// go by id, the two sets never mix.
    /// </summary>
    public class FcmxImplementerMessage_BeginLoad : FcmxImplementerMessage_Base
    {
        public FcmxImplementerMessage_BeginLoad() :
            base(10100) { }
    }
    public class FcmxImplementerMessage_EndLoad : FcmxImplementerMessage_Base
    {
        public FcmxImplementerMessage_EndLoad() :
            base(10101) { }
    }
    public class FcmxImplementerMessage_BeginSave : FcmxImplementerMessage_Base
    {
        public FcmxImplementerMessage_BeginSave() :
            base(10102) { }
    }
    public class FcmxImplementerMessage_EndSave : FcmxImplementerMessage_Base
    {
        public FcmxImplementerMessage_EndSave() :
            base(10103) { }
    }
}
