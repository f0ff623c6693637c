/*
 * Maps each canvas area direction to its display string and image path by delegating both lookups
 * to the shared CanvasAreaSizeManager instance, keeping no state of its own.
 */
using RenveLor.Core.Models;

using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public class CanvasAreaDirectionDisplayObjectCreator : PropertyDisplayObjectCreator<CanvasAreaDirection>
    {

        protected override string GetDisplayName(CanvasAreaDirection modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionDisplayString(modelValue);
        }

        protected override string GetImagePath(CanvasAreaDirection modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionImagePath(modelValue);
        }

    }
}
