/*
 * Load and save bracketing notifications with ids 10200 to 10203, each a Normal message with
 * parameter 0.
 */
namespace ScanCanvas.Messages
{
    public class FcmImplementerMessage_Base : SCMessageNotify
    {
        protected FcmImplementerMessage_Base(int id) :
            base(id, 0, SCMessageBase.MessageType.Normal) { }
    }

    /// <summary>
    /// These ids stay separate from the 10100 range used by the Fcmx messages, so receivers
    /// registered for one set never get the other.
    /// </summary>
    public class FcmImplementerMessage_BeginLoad : FcmImplementerMessage_Base
    {
        public FcmImplementerMessage_BeginLoad() :
            base(10200) { }
    }
    public class FcmImplementerMessage_EndLoad : FcmImplementerMessage_Base
    {
        public FcmImplementerMessage_EndLoad() :
            base(10201) { }
    }
    public class FcmImplementerMessage_BeginSave : FcmImplementerMessage_Base
    {
        public FcmImplementerMessage_BeginSave() :
            base(10202) { }
    }
    public class FcmImplementerMessage_EndSave : FcmImplementerMessage_Base
    {
        public FcmImplementerMessage_EndSave() :
            base(10203) { }
    }
}
