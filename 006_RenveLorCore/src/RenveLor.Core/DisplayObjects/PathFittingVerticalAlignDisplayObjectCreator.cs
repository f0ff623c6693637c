/*
 * Provides tooltip text, icons and the selectable list for vertical path fitting alignment.
 * Bottom, middle and top each map to their own tooltip and image resource; any other value gets
 * the general vertical tooltip and a null icon path. The list built here holds only those three
 * positions, so no other GeometryPosition value is offered through it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ScanCanvas.Text;

namespace RenveLor.Core.DisplayObjects
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class PathFittingVerticalAlignDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        protected override string GetDisplayName(T modelValue)
        {
            switch (Cast<GeometryPosition>(modelValue))
            {
                case GeometryPosition.Bottom:
                    return Resources.TOOLTIP_VERTICAL_ALIGNMENT_BOTTOM;

                case GeometryPosition.Middle:
                    return Resources.TOOLTIP_VERTICAL_ALIGNMENT_MIDDLE;

                case GeometryPosition.Top:
                    return Resources.TOOLTIP_VERTICAL_ALIGNMENT_TOP;

                default:
                    // Unlisted positions still get text through the general vertical alignment
                    // tooltip.
                    return Resources.TOOLTIP_VERTICAL_ALIGNMENT;
            }
        }

        protected override string GetImagePath(T modelValue)
        {
            // Looked up on every call, before the switch.
            var imagePathService = CDI.Resolve<IImagePathService>();
            switch (Cast<GeometryPosition>(modelValue))
            {
                case GeometryPosition.Bottom:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Vertical_Bottom);

                case GeometryPosition.Middle:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Vertical_Middle);

                case GeometryPosition.Top:
                    return imagePathService.GetImagePath(ImageResourceTypes.PathFitting_Vertical_Top);

                default:
                    // Null here means unlisted positions carry no icon.
                    return null;
            }
        }

        public override ObservableCollection<PropertyDisplayObject<T>> CreatePropertyObservableCollection()
        {
            // The array order, bottom then middle then top, is the order handed to the base
            // method.
            var value = new GeometryPosition[] { GeometryPosition.Bottom, GeometryPosition.Middle, GeometryPosition.Top };
            // OfType keeps only entries whose boxed value is a T, so with T neither
            // GeometryPosition nor a type it converts to by reference, such as object, the
            // collection is empty.
            return CreatePropertyObservableCollection(value.OfType<T>());
        }
    }
}
