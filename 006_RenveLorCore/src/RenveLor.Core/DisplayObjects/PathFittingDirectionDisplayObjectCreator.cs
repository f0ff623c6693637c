/*
 * Provides tooltip text and icons for the two path fitting directions, start to end and end to
 * start. Both methods cast the model value to FittingDirection and switch on it, and icon paths
 * come from the image path service resolved on each call.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ScanCanvas.Text;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class PathFittingDirectionDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            switch (Cast<FittingDirection>(modelValue))
            {
                case FittingDirection.StartToEnd:
                    return Resources.TOOLTIP_START_TO_END;

                case FittingDirection.EndToStart:
                    return Resources.TOOLTIP_END_TO_START;

                // Values other than the two directions get the general path direction tooltip, so
                // they still show text.
                default:
                    return Resources.TOOLTIP_PATH_DIRECTION;
            }
        }

        protected override string GetImagePath(T modelValue)
        {
            // Looked up on every call, before the cast and switch, so the default case resolves it
            // too.
            var imagePathService = CDI.Resolve<IImagePathService>();
            switch (Cast<FittingDirection>(modelValue))
            {
                case FittingDirection.StartToEnd:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Direction_StartToEnd);

                case FittingDirection.EndToStart:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Direction_EndToStart);

                default:
                    // Unlisted values get no icon path, unlike the text, which has a general
                    // fallback.
                    return null;
            }
        }
    }
}
