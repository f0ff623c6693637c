/*
 * Supplies the title, body text and icon for each image trace method, and builds the list of
 * methods the user can pick. Outline and Color are always offered. EIT is added only when the
 * platform support service reports it as supported and the canvas utility reports it as activated.
 * Labels come from localized resources, while icons use fixed resource paths passed to the image
 * path service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RenveLor.Core.Utils;
using RenveLor.Core.Models;
using RenveLor.Resources.Strings;
using RenveLor.Core.Services;

namespace RenveLor.Core.DisplayObjects
{
	public class TraceProcTypeDisplayObjectCreator : TORMENEX.Core.DisplayObject.PropertyDisplayObjectCreator<ImageTraceManager.TraceProcType>
	{
		protected override string GetDisplayName (ImageTraceManager.TraceProcType modelValue)
		{
			switch (modelValue) {
			case ImageTraceManager.TraceProcType.COLOR_OPTION:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_TITLE;
			case ImageTraceManager.TraceProcType.OUTLINE_OPTION:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_TITLE;
			// EIT shares its branch with default, so an unmatched value is shown with the EIT
			// title. The same fallback is used for the body text and the icon below.
			case ImageTraceManager.TraceProcType.EIT_OPTION:
			default:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_EIT_TITLE;
			}
		}

		protected override string GetDisplayDescription (ImageTraceManager.TraceProcType modelValue)
		{
			switch (modelValue) {
			case ImageTraceManager.TraceProcType.COLOR_OPTION:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_COLOR_BODY;
			case ImageTraceManager.TraceProcType.OUTLINE_OPTION:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_OUTLINE_BODY;
			case ImageTraceManager.TraceProcType.EIT_OPTION:
			default:
				return Resources.Strings.Resources.LABEL_IMAGE_TRACE_METHOD_EIT_BODY;
			}
		}

		protected override string GetImagePath (ImageTraceManager.TraceProcType modelValue)
		{
			var imagePathService = Models.CDI.Resolve<IImagePathService> ();
			switch (modelValue) {
			case ImageTraceManager.TraceProcType.COLOR_OPTION:
				return imagePathService.GetImagePath ("ImageTrace/btn_ic_imgtrace_color");
			case ImageTraceManager.TraceProcType.OUTLINE_OPTION:
				return imagePathService.GetImagePath ("ImageTrace/btn_ic_imgtrace_outline");
			case ImageTraceManager.TraceProcType.EIT_OPTION:
			default:
				return imagePathService.GetImagePath ("ImageTrace/btn_ic_imgtrace_eit");	
			}
		}

		public override ObservableCollection<TORMENEX.Core.DisplayObject.PropertyDisplayObject<ImageTraceManager.TraceProcType>> CreatePropertyObservableCollection()
		{
			// Outline is listed before Color, and EIT, when present, always comes last because it
			// is appended after these two.
			var selectValues = new List<ImageTraceManager.TraceProcType> {
				ImageTraceManager.TraceProcType.OUTLINE_OPTION,
				ImageTraceManager.TraceProcType.COLOR_OPTION
			};
			var supportService = CDI.Resolve<ISupportFunctionService> ();
			// Both checks must pass. For example, if EIT is supported but not activated, the list
			// holds only Outline and Color.
			if (supportService.IsEITSupported () && CanvasAccessUtil.ActivatedEIT) {
				selectValues.Add (ImageTraceManager.TraceProcType.EIT_OPTION);	
			}
			return base.CreatePropertyObservableCollection (selectValues);
		}
	}
}
