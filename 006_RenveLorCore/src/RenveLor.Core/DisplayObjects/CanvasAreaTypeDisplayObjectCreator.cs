/*
 * Turns a canvas area type into its display text by casting the model value and handing it to the
 * shared CanvasAreaSizeManager instance.
 */
using RenveLor.Core.Models;
using TORMENEX.Core.DisplayObject;
using ScanCanvas;

namespace RenveLor.Core.DisplayObjects
{
    public class CanvasAreaTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetAreaTypeDisplayString(Cast<RenveLor.Core.Models.CanvasAreaType>(modelValue));
        }
    }
}
