/*
 * Describes the two text-on-path fitting directions for display: each gets a tooltip string and an
 * icon looked up by resource type through the image path service. The collection builder is not
 * overridden, so the inherited one decides which values are offered.
 */
using ScanCanvas.Text;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public class PathFittingDirectionDisplayObjectCreator : PropertyDisplayObjectCreator<FittingDirection>
    {
        protected override string GetDisplayName(FittingDirection modelValue)
        {
            switch (modelValue)
            {
                case FittingDirection.StartToEnd:
                    return Resources.Strings.Resources.TOOLTIP_START_TO_END;
                case FittingDirection.EndToStart:
                    return Resources.Strings.Resources.TOOLTIP_END_TO_START;
                // Any other direction gets the generic path direction tooltip as its name.
                default:
                    return Resources.Strings.Resources.TOOLTIP_PATH_DIRECTION;
            }
        }

        protected override string GetImagePath(FittingDirection modelValue)
        {
            var imagePathService = Models.CDI.Resolve<Services.IImagePathService>();
            switch (modelValue)
            {
                case FittingDirection.StartToEnd:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Direction_StartToEnd);
                case FittingDirection.EndToStart:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Direction_EndToStart);
                // Other directions get a null image path rather than a fallback icon.
                default:
                    return null;
            }
        }
    }
}
