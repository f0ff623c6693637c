/*
 * Gives each offset corner type a localized label and an image path for property display. Round
 * has its own entries, while Bevel and any other value fall back to the bevel label and image, so
 * no value is left without one.
 */
using TORMENEX.Core.DisplayObject;
using ScanCanvas.Figure;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;



namespace RenveLor.Core.DisplayObjects
{
	public class OffsetCornerTypeDisplayObjectCreator : PropertyDisplayObjectCreator<OffsetCornerType>
	{
		protected override string GetDisplayName(OffsetCornerType modelValue)
		{
			switch (modelValue)
			{
				case OffsetCornerType.Round:
					return Resources.Strings.Resources.SELECTION_CORNER_TYPE_ROUND;
				case OffsetCornerType.Bevel:
				default:
					return Resources.Strings.Resources.SELECTION_CORNER_TYPE_BEVEL;
			}
		}

		protected override string GetImagePath(OffsetCornerType modelValue)
		{
			// The image path service is resolved from the container on every call rather than held
			// in a field.
			var imagePathService = CDI.Resolve<IImagePathService>();
			switch (modelValue)
			{
				case OffsetCornerType.Round:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Corner_Round);
				case OffsetCornerType.Bevel:
				default:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Corner_Bevel);
			}
		}
	}
}
