/*
 * Sorts groups into the three lists of a GroupSection by their runtime type, and on reading merges
 * them back into one dictionary keyed by group id. After loading, UpdateCollectableId pushes the
 * shared id counter past each loaded id.
 */
using System.Collections.Generic;
using ScanCanvas.Collections;
using ScanCanvas.Group;
using ScanCanvas.Rhinestone;

namespace ScanCanvas.Fcmx
{
    public static class FcmxGroupSection
    {
        public static Fcmxcore.GroupSection ToXml(IManager manager, List<IGroup> groupList)
        {
            var groupSection = new Fcmxcore.GroupSection();
            foreach (var group in groupList)
            {
                // A RhinestoneGroup is tested first and a SpecialGroup second; anything else goes
                // to the plain Groups list.
                if (group is RhinestoneGroup rhinestoneGroup)
                {
                    groupSection.RhinestoneGroups.Add(FcmxRhinestoneGroup.ToXml(manager, rhinestoneGroup));
                }
                else if (group is SpecialGroup specialGroup)
                {
                    groupSection.SpecialGroups.Add(FcmxGroup.ToXml(manager, specialGroup));
                }
                else
                {
                    groupSection.Groups.Add(FcmxGroup.ToXml(manager, group));
                }
            }
            return groupSection;
        }

        public static Dictionary<int, FcmxGroup> FromXml(Fcmxcore.GroupSection groupSection)
        {
            var groupDic = new Dictionary<int, FcmxGroup>();
            // Entries are assigned through the indexer, so a duplicate id is overwritten: a
            // special group replaces a rhinestone group, which replaces a plain group with the
            // same id.
            foreach (var group in groupSection.Groups)
            {
                groupDic[group.GroupId] = FcmxGroup.FromXml(group);
            }
            foreach (var group in groupSection.RhinestoneGroups)
            {
                groupDic[group.GroupId] = FcmxRhinestoneGroup.FromXml(group);
            }
            foreach (var group in groupSection.SpecialGroups)
            {
                groupDic[group.GroupId] = FcmxGroup.FromXml(group);
            }
            return groupDic;
        }

        /// <summary>
        /// 読み込んだグループIDより後のIDが振られるようにする
        /// </summary>
        public static void UpdateCollectableId(Dictionary<int, FcmxGroup> groupDic)
        {
            // Called once per key in enumeration order; ids 3 and 7 produce calls with 4 and 8,
            // and an empty dictionary makes no call.
            foreach (var groupId in groupDic.Keys)
            {
                CollectableBase.ForceSetMaxCollectableId(groupId + 1);
            }
        }
    }
}
