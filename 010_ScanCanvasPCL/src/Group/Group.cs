/*
 * Concrete ordinary group that always passes isAsset as false.
 */
namespace ScanCanvas.Group
{
    public sealed class Group : BaseGroup
    {
        public Group(IGroupManager owner, string name, bool needMessage) : base(owner, name, false, needMessage)
        {
        }
    }
}
