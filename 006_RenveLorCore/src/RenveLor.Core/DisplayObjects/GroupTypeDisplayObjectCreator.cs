/*
 * Gives the localized label for a group type, choosing between the group and attach resource
 * strings.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class GroupTypeDisplayObjectCreator<T>: PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var groupType = this.Cast<GroupType>(modelValue);
            switch (groupType)
            {
                case GroupType.Group:
                    return Resources.GROUP_TYPE_GROUP;
                case GroupType.Attach:
                    return Resources.GROUP_TYPE_ATTACH;
                // Any other value falls back to the group label instead of throwing, so an
                // unlisted group type still gets text.
                default:
                    return Resources.GROUP_TYPE_GROUP;
            }
        }
    }
}
