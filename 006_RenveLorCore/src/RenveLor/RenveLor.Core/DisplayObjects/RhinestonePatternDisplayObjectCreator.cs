/*
 * Maps each rhinestone arrangement pattern to the title, description and icon that a property
 * picker shows for it. Each of the three overrides casts the generic model value to
 * RhinestoneManager.ArrangementPatterns and switches over the same five named patterns. Any other
 * value goes to the None label or image. A newly added pattern therefore needs a case in each
 * switch, or it silently shows as None.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using ScanCanvas.Rhinestone;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    public class RhinestonePatternDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            // The untyped model value is cast first so the switch can compare pattern members;
            // because the switch ends in a default branch, any unlisted value yields the None
            // title instead of an exception.
            var value = this.Cast<RhinestoneManager.ArrangementPatterns>(modelValue);
            switch (value)
            {
                case RhinestoneManager.ArrangementPatterns.AlongLine:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_ALONG_LINE_TITLE;

                case RhinestoneManager.ArrangementPatterns.LatticeFill:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_LATTICE_FILL_TITLE;

                case RhinestoneManager.ArrangementPatterns.ContourFill:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_CONTOUR_FILL_TITLE;

                case RhinestoneManager.ArrangementPatterns.CircularFill:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_CIRCULAR_FILL_TITLE;

                case RhinestoneManager.ArrangementPatterns.FitFill:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_FIT_FILL_TITLE;

                default:
                    return Resources.Strings.Resources.LABEL_RHINESTONE_NONE_TITLE;

            }
        }
        /// <summary>
        /// Every branch, the default included, returns an empty string, so at present no pattern
        /// shows descriptive text beneath its title.
        /// </summary>
        protected override string GetDisplayDescription(T modelValue)
        {
            var value = this.Cast<RhinestoneManager.ArrangementPatterns>(modelValue);
            switch (value)
            {
                case RhinestoneManager.ArrangementPatterns.AlongLine:
                    return "";

                case RhinestoneManager.ArrangementPatterns.LatticeFill:
                    return "";

                case RhinestoneManager.ArrangementPatterns.ContourFill:
                    return "";

                case RhinestoneManager.ArrangementPatterns.CircularFill:
                    return "";

                case RhinestoneManager.ArrangementPatterns.FitFill:
                    return "";

                default:
                    return "";
            }
        }
        protected override string GetImagePath(T modelValue)
        {
            // The service is resolved on each call rather than stored in a field, so whatever
            // IImagePathService is registered at that moment supplies the path.
            var pathService = CDI.Resolve<IImagePathService>();

            var value = this.Cast<RhinestoneManager.ArrangementPatterns>(modelValue);
            switch (value)
            {
                case RhinestoneManager.ArrangementPatterns.AlongLine:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_AlongLine);
                case RhinestoneManager.ArrangementPatterns.LatticeFill:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_LatticeFill);
                case RhinestoneManager.ArrangementPatterns.ContourFill:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_ContourFill);
                case RhinestoneManager.ArrangementPatterns.CircularFill:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_CircularFill);
                case RhinestoneManager.ArrangementPatterns.FitFill:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_FitFill);
                // Images are looked up by an ImageResourceTypes key rather than a path string, and
                // unmatched patterns fall back to Rhinestone_None, matching the None title given
                // by the default in GetDisplayName.
                default:
                    return pathService.GetImagePath(ImageResourceTypes.Rhinestone_None);
            }
        }
    }
}
