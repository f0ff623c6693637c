/*
 * Provides the localized name a property picker shows for each weeding box type, casting the model
 * value to WeedBoxType.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ScanCanvas.Figure;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    public class WeedingBoxTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var value = this.Cast<WeedBoxType>(modelValue);
            switch (value)
            {
                case WeedBoxType.Offset:
                    return Resources.Strings.Resources.SELECTION_WEEDING_BOX_TYPE_OFFSET;

                case WeedBoxType.FixedSize:
                    return Resources.Strings.Resources.SELECTION_WEEDING_BOX_TYPE_FIXED_SIZE;

                // Any value other than Offset or FixedSize takes the SELECTION_WEEDING_RECRUSIVE
                // label, not just one specific member.
                default:
                    return Resources.Strings.Resources.SELECTION_WEEDING_RECRUSIVE;
            }
        }
    }
}
