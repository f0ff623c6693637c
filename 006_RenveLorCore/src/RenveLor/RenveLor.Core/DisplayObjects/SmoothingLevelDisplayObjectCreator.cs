/*
 * Supplies the localized label a property picker shows for each image-trace smoothing level,
 * casting the model value to SmoothingLevel and mapping LOW, MEDIUM and HIGH to their smoothness
 * strings.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using ScanCanvas.Rhinestone;
using System.Linq;
using static RenveLor.Core.Models.ImageTraceManager;

namespace RenveLor.Core.DisplayObjects
{
    public class SmoothingLevelDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            var value = this.Cast<SmoothingLevel>(modelValue);
            switch (value)
            {
                case SmoothingLevel.LOW:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_LOW;

                case SmoothingLevel.MEDIUM:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_MID;

                case SmoothingLevel.HIGH:
                    return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_HIGH;

                // Unlike the other creators here, an unlisted level gets an empty name rather than
                // a fallback label.
                default:
                    return "";

            }
        }
    }
}
