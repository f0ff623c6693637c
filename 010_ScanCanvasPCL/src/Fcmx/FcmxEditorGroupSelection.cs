/*
 * Records the id of a group for saving and loading, using NoGroupId (-1) when there is no group.
 */
using Fcmxcore;

namespace ScanCanvas.Fcmx
{
    public class FcmxEditorGroupSelection
    {
        public const int NoGroupId = -1;

        public int GroupId { get; }

        public FcmxEditorGroupSelection(IGroup group)
        {
            GroupId = (group == null) ? NoGroupId : group.Id;
        }

        private FcmxEditorGroupSelection(int groupId)
        {
            GroupId = groupId;
        }

        public static EditorGroupSelection ToXml(IGroup group)
        {
            // A null group is written as -1, so a loaded GroupId of NoGroupId means no group was
            // set.
            var groupId = (group == null) ? NoGroupId : group.Id;
            return new EditorGroupSelection()
            {
                GroupId = groupId,
            };
        }

        internal static FcmxEditorGroupSelection FromXml(EditorGroupSelection group)
        {
            return new FcmxEditorGroupSelection(group.GroupId);
        }
    }
}
