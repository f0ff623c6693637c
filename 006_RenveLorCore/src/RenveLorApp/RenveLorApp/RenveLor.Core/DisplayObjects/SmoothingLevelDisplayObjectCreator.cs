/*
 * Builds the selectable list of image trace smoothing levels with their localized labels. The list
 * is fixed to three levels in rising order, and each level's label comes from the string resources
 * through a switch.
 */
using System.Collections.ObjectModel;

using RenveLor.Core.Models;
using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
	public class SmoothingLevelDisplayObjectCreator : TORMENEX.Core.DisplayObject.PropertyDisplayObjectCreator<ImageTraceManager.SmoothingLevel>
	{
		protected override string GetDisplayName(ImageTraceManager.SmoothingLevel modelValue)
		{
			switch (modelValue) {
			case ImageTraceManager.SmoothingLevel.LOW:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_LOW;
			case ImageTraceManager.SmoothingLevel.MEDIUM:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_MID;
			case ImageTraceManager.SmoothingLevel.HIGH:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_EIT_SMOOTHNESS_HIGH;
			// Unlike the other creators, there is no fallback label, so a level outside the three
			// cases shows as an empty name.
			default:
				return "";
			}
		}

		/// <summary>
		/// The array fixes both membership and order (Low, Medium, High), so any other
		/// SmoothingLevel member never reaches the list.
		/// </summary>
		public override ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<ImageTraceManager.SmoothingLevel>> CreatePropertyObservableCollection()
		{
			ImageTraceManager.SmoothingLevel[] selectValues = new ImageTraceManager.SmoothingLevel[] {
				ImageTraceManager.SmoothingLevel.LOW,
				ImageTraceManager.SmoothingLevel.MEDIUM,
				ImageTraceManager.SmoothingLevel.HIGH
			};
			return base.CreatePropertyObservableCollection (selectValues);
		}
	}
}
