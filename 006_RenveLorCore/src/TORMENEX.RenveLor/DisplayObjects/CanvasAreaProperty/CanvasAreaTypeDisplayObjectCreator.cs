/*
 * Takes each canvas area type's display name from the shared CanvasAreaSizeManager instance; no
 * image path is overridden here.
 */
using RenveLor.Core.Models;

using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public class CanvasAreaTypeDisplayObjectCreator : PropertyDisplayObjectCreator<CanvasAreaType>
    {

        protected override string GetDisplayName(CanvasAreaType modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetAreaTypeDisplayString(modelValue);
        }

    }
}
