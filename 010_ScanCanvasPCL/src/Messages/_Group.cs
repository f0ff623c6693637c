/*
 * Group-creation notification, id 300, carrying the new IMultipleObjects as Param and posted as
 * Normal.
 */
namespace ScanCanvas.Messages
{
    public class GroupMessage_Base : SCMessageNoResult<IMultipleObjects>
    {
        protected GroupMessage_Base(int id, IMultipleObjects obj) :
            base(id, obj, SCMessageBase.MessageType.Normal) { }
    }

    public class GroupMessage_Create : GroupMessage_Base
    {
        public GroupMessage_Create(IMultipleObjects obj) :
            base(300, obj) { }
    }
}
