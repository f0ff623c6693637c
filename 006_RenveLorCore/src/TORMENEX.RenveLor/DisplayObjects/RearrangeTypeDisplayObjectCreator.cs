/*
 * Gives each rearrange mode a localized tooltip name and an image path; the names tell the three
 * rotation modes apart, but every case of the image lookup resolves the same icon key.
 */
using ScanCanvas;

using TORMENEX.Core.DisplayObject;

using RenveLor.Core.Services;
using RenveLor.Core.Models;


namespace RenveLor.Core.DisplayObjects
{
    public class RearrangeTypeDisplayObjectCreator : PropertyDisplayObjectCreator<RearrangeType>
    {
        protected override string GetDisplayName(RearrangeType modelValue)
        {
            switch (modelValue)
            {
                case RearrangeType.RotateAnyAngle:
                    return Resources.Strings.Resources.TOOLTIP_REARRANGE_ROTATE_ANY_ANGLE;
                case RearrangeType.Rotate0Or180:
                    return Resources.Strings.Resources.TOOLTIP_REARRANGE_ROTATE_0_OR_180;
                case RearrangeType.WithoutRotate:
                    return Resources.Strings.Resources.TOOLTIP_REARRANGE_WITHOUT_ROTATE;
                // Unlisted values are named like RotateAnyAngle, so no value gets an empty name.
                default:
                    return Resources.Strings.Resources.TOOLTIP_REARRANGE_ROTATE_ANY_ANGLE;
            }
        }

        protected override string GetImagePath(RearrangeType modelValue)
        {
            // The image key here is a relative path string that includes a file extension, and it
            // is passed straight to the image path service rather than as an ImageResourceTypes
            // value.
            var imagePathService = CDI.Resolve<IImagePathService>();
            switch (modelValue)
            {
                case RearrangeType.RotateAnyAngle:
                    return imagePathService.GetImagePath("Edit/ic_align_center.xaml");
                case RearrangeType.Rotate0Or180:
                    return imagePathService.GetImagePath("Edit/ic_align_center.xaml");
                case RearrangeType.WithoutRotate:
                    return imagePathService.GetImagePath("Edit/ic_align_center.xaml");
                default:
                    return imagePathService.GetImagePath("Edit/ic_align_center.xaml");
            }
        }
    }
}
