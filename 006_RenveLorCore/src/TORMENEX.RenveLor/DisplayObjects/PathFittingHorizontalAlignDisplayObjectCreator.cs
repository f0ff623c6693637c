/*
 * Describes horizontal alignment options for text fitted to a path, giving each AlignPosition a
 * tooltip string and an icon looked up by resource type through the image path service. The
 * collection builder is not overridden, so the inherited one decides which values are offered.
 */
using ScanCanvas.Text;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public class PathFittingHorizontalAlignDisplayObjectCreator : PropertyDisplayObjectCreator<AlignPosition>
    {
        protected override string GetDisplayName(AlignPosition modelValue)
        {
            switch (modelValue)
            {
                case AlignPosition.Left:
                    return Resources.Strings.Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_LEFT;
                case AlignPosition.Center:
                    return Resources.Strings.Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_CENTER;
                case AlignPosition.Right:
                    return Resources.Strings.Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_RIGHT;
                // Both is presented as distribute, matching the distribute icon chosen for it in
                // GetImagePath.
                case AlignPosition.Both:
                    return Resources.Strings.Resources.TOOLTIP_HORIZONTAL_ALIGNMENT_DISTRIBUTE;
                // Unlisted values get the generic horizontal alignment tooltip.
                default:
                    return Resources.Strings.Resources.TOOLTIP_HORIZONTAL_ALIGNMENT;
            }
        }

        protected override string GetImagePath(AlignPosition modelValue)
        {
            var imagePathService = Models.CDI.Resolve<Services.IImagePathService>();
            switch (modelValue)
            {
                case AlignPosition.Left:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Horizontal_Left);
                case AlignPosition.Center:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Horizontal_Center);
                case AlignPosition.Right:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Horizontal_Right);
                case AlignPosition.Both:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Horizontal_Distribute);
                // Unlisted values get a null image path, unlike the name lookup, which falls back
                // to a generic tooltip.
                default:
                    return null;
            }
        }
    }
}
