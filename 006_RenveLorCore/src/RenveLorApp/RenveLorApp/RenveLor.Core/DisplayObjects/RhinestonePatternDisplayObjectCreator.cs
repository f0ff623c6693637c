/*
 * Supplies the display data for each rhinestone arrangement pattern by overriding the name,
 * description and image hooks of the generic PropertyDisplayObjectCreator. Names come from the
 * localized string resources, and icons come from an image path service resolved through the
 * container. The list of selectable values is not overridden here, so which patterns are offered
 * is left to the base class.
 */
using RenveLor.Resources.Strings;
using RenveLor.Core.Models;
using ScanCanvas.Rhinestone;
using RenveLor.Core.Services;

namespace RenveLor.Core.DisplayObjects
{
	public class RhinestonePatternDisplayObjectCreator : TORMENEX.Core.DisplayObject.PropertyDisplayObjectCreator<RhinestoneManager.ArrangementPatterns>
	{
		protected override string GetDisplayName(RhinestoneManager.ArrangementPatterns modelValue)
		{
			switch (modelValue)
			{
				case RhinestoneManager.ArrangementPatterns.ALONG_LINE:
					return Resources.Strings.Resources.LABEL_RHINESTONE_ALONG_LINE_TITLE;
				case RhinestoneManager.ArrangementPatterns.LATTICE_FILL:
					return Resources.Strings.Resources.LABEL_RHINESTONE_LATTICE_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL:
					return Resources.Strings.Resources.LABEL_RHINESTONE_CONTOUR_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL:
					return Resources.Strings.Resources.LABEL_RHINESTONE_CIRCULAR_FILL_TITLE;
				case RhinestoneManager.ArrangementPatterns.FIT_FILL:
					return Resources.Strings.Resources.LABEL_RHINESTONE_FIT_FILL_TITLE;
				// NONE shares its branch with default, so any pattern not matched above gets the
				// "none" title rather than an error.
				case RhinestoneManager.ArrangementPatterns.NONE:
				default:
					return Resources.Strings.Resources.LABEL_RHINESTONE_NONE_TITLE;
			}
		}

		/// <summary>
		/// Every pattern, including NONE and unmatched values, returns an empty description, so
		/// only the title and icon tell the entries apart.
		/// </summary>
		protected override string GetDisplayDescription(RhinestoneManager.ArrangementPatterns modelValue)
		{
			switch (modelValue)
			{
				case RhinestoneManager.ArrangementPatterns.ALONG_LINE:
					return "";
				case RhinestoneManager.ArrangementPatterns.LATTICE_FILL:
					return "";
				case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL:
					return "";
				case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL:
					return "";
				case RhinestoneManager.ArrangementPatterns.FIT_FILL:
					return "";
				case RhinestoneManager.ArrangementPatterns.NONE:
				default:
					return "";
			}
		}

		protected override string GetImagePath (RhinestoneManager.ArrangementPatterns modelValue)
		{
			// The service is resolved on each call rather than kept in a field, so it must already
			// be registered in the container before any icon is requested.
			var imagePathService = Models.CDI.Resolve<IImagePathService>();
			switch (modelValue) {
			case RhinestoneManager.ArrangementPatterns.ALONG_LINE:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_AlongLine);
			case RhinestoneManager.ArrangementPatterns.LATTICE_FILL:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_LatticeFill);
			case RhinestoneManager.ArrangementPatterns.CONTOUR_FILL:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_ContourFill);
			case RhinestoneManager.ArrangementPatterns.CIRCULAR_FILL:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_CircularFill);
			case RhinestoneManager.ArrangementPatterns.FIT_FILL:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_FitFill);
			case RhinestoneManager.ArrangementPatterns.NONE:
			// Unmatched patterns share the NONE icon, matching the name fallback above.
			default:
				return imagePathService.GetImagePath (ImageResourceTypes.Rhinestone_None);
			}
		}
	}
}
