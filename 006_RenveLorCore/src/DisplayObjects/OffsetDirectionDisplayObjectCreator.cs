/*
 * Gives each offset direction a localized label and an image path for property display. OutWord
 * has its own entries, while InWard and any other value fall back to the inward label and image.
 */
using TORMENEX.Core.DisplayObject;
using ScanCanvas.Figure;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;



namespace RenveLor.Core.DisplayObjects
{
	public class OffsetDirectionDisplayObjectCreator : PropertyDisplayObjectCreator<OffsetDirection>
	{
		protected override string GetDisplayName(OffsetDirection modelValue)
		{
			switch (modelValue)
			{
				case OffsetDirection.OutWord:
					return Resources.Strings.Resources.SELECTION_OFFSET_DIRECTION_OUTWORD;
				case OffsetDirection.InWard:
				default:
					return Resources.Strings.Resources.SELECTION_OFFSET_DIRECTION_INWORD;
			}
		}

		protected override string GetImagePath(OffsetDirection modelValue)
		{
			// The image path service is resolved from the container each time this method runs.
			var imagePathService = CDI.Resolve<IImagePathService>();
			switch (modelValue)
			{
				case OffsetDirection.OutWord:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Direction_OutWard);
				case OffsetDirection.InWard:
				default:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Direction_InWard);
			}
		}
	}
}
