/*
 * Gives the localized tooltip and an icon path for each rearrange type, casting the model value to
 * RearrangeType in both methods. The text differs per type, while the image path does not.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;
using ScanCanvas;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class RearrangeTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var rearrangeType = this.Cast<RearrangeType>(modelValue);
            switch (rearrangeType)
            {
                case RearrangeType.COMPLETE:
                    return Resources.TOOLTIP_REARRANGE_ROTATE_ANY_ANGLE;
                case RearrangeType.DOUBLE_OR_RIGHT_ANGLE:
                    return Resources.TOOLTIP_REARRANGE_ROTATE_0_OR_180;
                case RearrangeType.WITHOUT_ROTATION:
                    return Resources.TOOLTIP_REARRANGE_WITHOUT_ROTATE;
                default:
                    // Unknown values fall back to the same tooltip as COMPLETE, so they read as
                    // rotation by any angle.
                    return Resources.TOOLTIP_REARRANGE_ROTATE_ANY_ANGLE;
            }
        }

        protected override string GetImagePath(T modelValue)
        {
            var rearrangeType = this.Cast<RearrangeType>(modelValue);
            // Every branch, including the default, returns the same WPF pack URI, so all rearrange
            // types show one icon and the switch does not change the result.
            switch (rearrangeType)
            {
                case RearrangeType.COMPLETE:
                    return "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml";
                case RearrangeType.DOUBLE_OR_RIGHT_ANGLE:
                    return "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml";
                case RearrangeType.WITHOUT_ROTATION:
                    return "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml";
                default:
                    return "pack://application:,,,/Resources/Image/Edit/ic_align_center.xaml";
            }
        }
    }
}
