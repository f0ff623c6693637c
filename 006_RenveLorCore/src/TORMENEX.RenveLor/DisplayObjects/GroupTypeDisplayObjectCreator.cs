/*
 * Supplies localized names for group types: Group and Attach each map to their own resource
 * string, and any other value falls back to the Group label, so no value gets an empty name.
 */
using RenveLor.Core.Models;

using TORMENEX.Core.DisplayObject;

using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
    public class GroupTypeDisplayObjectCreator : PropertyDisplayObjectCreator<GroupType>
    {

        protected override string GetDisplayName(GroupType modelValue)
        {
            switch (modelValue)
            {
                case GroupType.Group:
                    return Resources.Strings.Resources.GROUP_TYPE_GROUP;
                case GroupType.Attach:
                    return Resources.Strings.Resources.GROUP_TYPE_ATTACH;
                default:
                    return Resources.Strings.Resources.GROUP_TYPE_GROUP;
            }
        }

    }
}
