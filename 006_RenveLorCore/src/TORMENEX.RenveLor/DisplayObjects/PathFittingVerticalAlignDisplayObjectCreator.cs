/*
 * Describes vertical alignment options for text fitted to a path: each GeometryPosition gets a
 * tooltip string and an icon looked up by resource type, and the offered collection is limited to
 * Bottom, Middle and Top. Values outside those three can still be named, and they get a generic
 * fallback tooltip and a null image.
 */
using ScanCanvas.Text;
using System.Collections.ObjectModel;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public class PathFittingVerticalAlignDisplayObjectCreator : PropertyDisplayObjectCreator<GeometryPosition>
    {
        protected override string GetDisplayName(GeometryPosition modelValue)
        {
            switch (modelValue)
            {
                case GeometryPosition.Bottom:
                    return Resources.Strings.Resources.TOOLTIP_VERTICAL_ALIGNMENT_BOTTOM;
                case GeometryPosition.Middle:
                    return Resources.Strings.Resources.TOOLTIP_VERTICAL_ALIGNMENT_MIDDLE;
                case GeometryPosition.Top:
                    return Resources.Strings.Resources.TOOLTIP_VERTICAL_ALIGNMENT_TOP;
                // Any other position, including one the collection does not offer, gets the
                // generic vertical alignment tooltip.
                default:
                    return Resources.Strings.Resources.TOOLTIP_VERTICAL_ALIGNMENT;
            }
        }

        protected override string GetImagePath(GeometryPosition modelValue)
        {
            var imagePathService = Models.CDI.Resolve<Services.IImagePathService>();
            switch (modelValue)
            {
                case GeometryPosition.Bottom:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Vertical_Bottom);
                case GeometryPosition.Middle:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Vertical_Middle);
                case GeometryPosition.Top:
                    return imagePathService.GetImagePath(Services.ImageResourceTypes.PathFitting_Vertical_Top);
                // Other positions get a null image path.
                default:
                    return null;
            }
        }

        public override ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<GeometryPosition>> CreatePropertyObservableCollection()
        {
            // This array, not the full enum, decides which positions are offered; a position added
            // here also needs name and image cases above, or it gets the fallbacks.
            GeometryPosition[] enableValues = new[]
            {
                GeometryPosition.Bottom,
                GeometryPosition.Middle,
                GeometryPosition.Top,
            };
            return base.CreatePropertyObservableCollection(enableValues);
        }
    }
}
