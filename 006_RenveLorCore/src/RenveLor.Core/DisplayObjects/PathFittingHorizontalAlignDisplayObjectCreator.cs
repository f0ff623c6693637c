/*
 * Provides tooltip text and icons for horizontal path fitting alignment: left, center, right and
 * distributed. Both methods cast the model value to AlignPosition and switch on it, and icons come
 * from the image path service resolved on each call. No list override is made here, so the offered
 * values come from the base creator.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ScanCanvas.Text;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class PathFittingHorizontalAlignDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            switch (Cast<AlignPosition>(modelValue))
            {
                case AlignPosition.Left:
                    return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_LEFT;
                case AlignPosition.Center:
                    return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_CENTER;
                case AlignPosition.Right:
                    return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_RIGHT;
                case AlignPosition.Distributed:
                    return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_DISTRIBUTE;
                default:
                    // Any other position shows the general horizontal alignment tooltip, so an
                    // unlisted value still gets text.
                    return Resources.TOOLTIP_HORIZONTAL_ALIGNMENT;
            }
        }

        protected override string GetImagePath(T modelValue)
        {
            // Resolved before the cast and switch, so even the default case looks the service up.
            var imagePathService = CDI.Resolve<IImagePathService>();
            switch (Cast<AlignPosition>(modelValue))
            {
                case AlignPosition.Left:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Horizontal_Left);
                case AlignPosition.Center:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Horizontal_Center);
                case AlignPosition.Right:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Horizontal_Right);
                case AlignPosition.Distributed:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Horizontal_Distribute);
                default:
                    // Unlisted positions get a null path and so no icon, while the text above has
                    // a general fallback.
                    return null;
            }
        }
    }
}
