/*
 * Maps each choice for the selected original line in offset settings (Delete, SetToDraw, Leave) to
 * a localized label and an image path. Leave and any unlisted value share the final fallback
 * branch, so both methods return an entry for every input.
 */
using TORMENEX.Core.DisplayObject;
using ScanCanvas.Figure;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;



namespace RenveLor.Core.DisplayObjects
{
	public class OffsetOriginalLineDisplayObjectCreator : PropertyDisplayObjectCreator<OffsetSelectedOriginalLine>
	{
		protected override string GetDisplayName(OffsetSelectedOriginalLine modelValue)
		{
			switch (modelValue)
			{
				case OffsetSelectedOriginalLine.Delete:
					return Resources.Strings.Resources.SELECTION_SELECTED_ORIGINAL_LINE_DELETE;
				case OffsetSelectedOriginalLine.SetToDraw:
					return Resources.Strings.Resources.SELECTION_SELECTED_ORIGINAL_LINE_SET_TO_DRAW;
				case OffsetSelectedOriginalLine.Leave:
				default:
					return Resources.Strings.Resources.SELECTION_SELECTED_ORIGINAL_LINE_LEAVE;
			}
		}

		protected override string GetImagePath(OffsetSelectedOriginalLine modelValue)
		{
			// The image path service is looked up from the container on every call rather than
			// cached.
			var imagePathService = CDI.Resolve<IImagePathService>();
			switch (modelValue)
			{
				case OffsetSelectedOriginalLine.Delete:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Line_Delete);
				case OffsetSelectedOriginalLine.SetToDraw:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Line_Draw);
				case OffsetSelectedOriginalLine.Leave:
				default:
					return imagePathService.GetImagePath(ImageResourceTypes.Offset_Line_Leave);
			}
		}
	}
}
