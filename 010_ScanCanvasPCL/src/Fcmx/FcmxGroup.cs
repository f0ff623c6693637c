/*
 * Converts groups between the live model (IGroup, reached through an IManager) and the Fcmxcore
 * Group and SpecialGroup records used in the file. Writing goes through the static ToXml
 * overloads. Reading goes through FromXml to an FcmxGroup, and then CreateGroup builds the group
 * through the group manager and restores its saved id, lock, visibility and angle. Parent links
 * are stored as ids, with NoGroupId marking a group that has no parent.
 */
using ScanCanvas.Rhinestone;
using ScanCanvas.Group;

namespace ScanCanvas.Fcmx
{
    public class FcmxGroup
    {
        /// <summary>
        /// Stored as ParentGroupId when FindGroup returns null, so a top-level group is written and
        /// read back with -1.
        /// </summary>
        public const int NoGroupId = -1;
        
        public int GroupId { get; private set; }
        
        public int ParentGroupId { get; private set; }

        public string Name { get; private set; }

        public double RotationAngle { get; private set; }

        public bool Lock { get; private set; }
        
        public bool Visible { get; private set; }

        public bool Asset { get; private set; }
        /// <summary>
        /// Defaults to Asset. The IGroup constructor and the plain Group records keep this value,
        /// and only the SpecialGroup read path sets Special or Prim.
        /// </summary>
        public GroupType GroupType { get; private set; } = ScanCanvas.Group.GroupType.Asset;

        /// <summary>
        /// Snapshots a live group. The parent id comes from the group manager's FindGroup lookup,
        /// not from the group itself.
        /// </summary>
        public FcmxGroup(IManager manager, IGroup @group)
        {
            GroupId = @group.Id;
            IGroup parentGroup = manager.GroupManager.FindGroup(@group);
            ParentGroupId = parentGroup == null ? NoGroupId : parentGroup.Id;

            Name = @group.Name;
            RotationAngle = @group.Angle;
            Lock = @group.Locked;
            Visible = @group.Visible;
            Asset = @group.IsAsset;
        }

        public FcmxGroup(int groupId, int parentGroupId, string name, double rotationAngle, bool locked, bool visible, bool asset, GroupType type = GroupType.Asset)
        {
            GroupId = groupId;
            ParentGroupId = parentGroupId;
            Name = name;
            RotationAngle = rotationAngle;
            Lock = locked;
            Visible = visible;
            Asset = asset;
            GroupType = type;
        }

        /// <summary>
        /// Writes a plain group record with the same fields the constructor reads. No group type is
        /// stored, so a plain group read back through FromXml gets Asset.
        /// </summary>
        public static Fcmxcore.Group ToXml(IManager manager, IGroup group)
        {
            int groupId = group.Id;
            IGroup parentGroup = manager.GroupManager.FindGroup(group);
            int parentGroupId = parentGroup == null ? NoGroupId : parentGroup.Id;
            string name = group.Name;
            double rotationAngle = group.Angle;
            bool _lock = group.Locked;
            bool visible = group.Visible;
            bool asset = group.IsAsset;

            return new Fcmxcore.Group()
            {
                GroupId = groupId,
                ParentGroupId = parentGroupId,
                Name = name,
                RotationAngle = rotationAngle,
                Lock = _lock,
                Visible = visible,
                Asset = asset
            };
        }

        public static Fcmxcore.SpecialGroup ToXml(IManager manager, SpecialGroup group)
        {
            int groupId = group.Id;
            IGroup parentGroup = manager.GroupManager.FindGroup(group);
            int parentGroupId = parentGroup == null ? NoGroupId : parentGroup.Id;
            string name = group.Name;
            double rotationAngle = group.Angle;
            bool _lock = group.Locked;
            bool visible = group.Visible;
            bool asset = group.IsAsset;
            var specialGroup = new Fcmxcore.SpecialGroup()
            {
                GroupId = groupId,
                ParentGroupId = parentGroupId,
                Name = name,
                RotationAngle = rotationAngle,
                Lock = _lock,
                Visible = visible,
                Asset = asset,
            };
            // Only a PathFittingGroup is written as PathFitting, and every other special group is
            // written as Prim.
            if (group is PathFittingGroup)
            {
                specialGroup.group_type = Fcmxcore.SpecialGroup.GroupType.PathFitting;
            }
            else
            {
                specialGroup.group_type = Fcmxcore.SpecialGroup.GroupType.Prim;
            }
            return specialGroup;
        }

        internal static FcmxGroup FromXml(Fcmxcore.Group group)
        {
            return new FcmxGroup(
                group.GroupId,
                group.ParentGroupId,
                group.Name,
                group.RotationAngle,
                group.Lock,
                group.Visible,
                group.Asset);
        }
        internal static FcmxGroup FromXml(Fcmxcore.SpecialGroup group)
        {
            // Reverses the write mapping: PathFitting becomes Special, and any other stored value
            // becomes Prim.
            GroupType type = group.group_type == Fcmxcore.SpecialGroup.GroupType.PathFitting ?
                GroupType.Special : GroupType.Prim;

            return new FcmxGroup(
                group.GroupId,
                group.ParentGroupId,
                group.Name,
                group.RotationAngle,
                group.Lock,
                group.Visible,
                group.Asset,
                type);
        }

        /// <summary>
        /// Rebuilds the live group from the read-back values. The method is virtual, so a subclass
        /// can replace how the group is made.
        /// </summary>
        public virtual IGroup CreateGroup(FcmxFile fcmxFile , IGroupManager groupManager)
        {
            // create group id.
            IGroup group = null;
            // The group variable is assigned inside the delegate, so the following lines rely on
            // Invoke having run it before it returns; otherwise group is still null.
            fcmxFile.Invoke(() => group = groupManager.Create(Name, Asset, true, GroupType, null));
            // ForceSetId replaces whatever id Create gave with the saved GroupId, so the
            // ParentGroupId values read from other records still refer to this group.
            group.ForceSetId(GroupId);
            group.Locked = Lock;
            group.Visible = Visible;
            group.Angle = RotationAngle;
            return group;
        }
    }
}
