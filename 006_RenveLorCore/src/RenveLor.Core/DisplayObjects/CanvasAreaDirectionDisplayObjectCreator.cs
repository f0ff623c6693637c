/*
 * Maps a canvas area direction to its display text and image path by casting the model value and
 * asking the shared CanvasAreaSizeManager instance for both.
 */
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;

namespace RenveLor.Core.DisplayObjects
{
    public class CanvasAreaDirectionDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionDisplayString(Cast<CanvasAreaDirection>(modelValue));
        }

        protected override string GetImagePath(T modelValue)
        {
            return CanvasAreaSizeManager.Instance.GetDirectionImagePath(Cast<CanvasAreaDirection>(modelValue));
        }
    }
}
