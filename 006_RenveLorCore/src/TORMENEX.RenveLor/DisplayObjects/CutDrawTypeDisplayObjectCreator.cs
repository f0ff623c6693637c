/*
 * Turns line attribute values into display objects for a picker: each value gets a localized name
 * from the string resources and an icon path resolved through the image path service. The offered
 * list starts with Cut and Draw, and Pierce is appended only when perforating is both supported
 * and activated. Names exist for Emboss and Foil, but the list built by this creator never
 * includes them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using TORMENEX.Core.DisplayObject;

using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;

using ScanCanvas.Figure.LineProperty;

using RenveLor.Resources.Strings;

namespace RenveLor.Core.DisplayObjects
{
    public class CutDrawTypeDisplayObjectCreator : PropertyDisplayObjectCreator<CutDrawType>
    {
		protected override string GetDisplayName(CutDrawType modelValue)
        {
            switch (modelValue)
            {
                case CutDrawType.Cut:
                    return Resources.Strings.Resources.LINE_ATTRIBUTE_CUT;
                case CutDrawType.Draw:
                    return Resources.Strings.Resources.LINE_ATTRIBUTE_DRAW;
                case CutDrawType.Emboss:
                    return Resources.Strings.Resources.LINE_ATTRIBUTE_EMBOSS;
                case CutDrawType.Foil:
                    return Resources.Strings.Resources.LINE_ATTRIBUTE_FOIL;
                case CutDrawType.Pierce:
                    return Resources.Strings.Resources.LINE_ATTRIBUTE_PIERCE;
                // Any value outside the five named cases gets an empty name.
                default:
                    return "";
            }
        }

		protected override string GetImagePath(CutDrawType modelValue)
		{
            var imagePathService = CDI.Resolve<IImagePathService>();
			switch (modelValue)
			{
                case CutDrawType.Cut:
                    return imagePathService.GetImagePath("Common/ic_cut");
                case CutDrawType.Draw:
                    return imagePathService.GetImagePath("Common/ic_draw");
                case CutDrawType.Pierce:
                    return imagePathService.GetImagePath("Common/ic_pierce");
				// Emboss, Foil and any other unlisted value reuse the draw icon.
				default:
                    return imagePathService.GetImagePath("Common/ic_draw");
			}
		}

        public override ObservableCollection<PropertyDisplayObject<CutDrawType>> CreatePropertyObservableCollection()
        {
            var list = new List<CutDrawType>()
            {
                CutDrawType.Cut,
                CutDrawType.Draw
            };

            // Both checks must pass; because of && the activation flag is read only when the
            // service reports perforating as supported.
            if (CDI.Resolve<ISupportFunctionService>().IsPerforatingSupported()
                && CanvasAccessUtil.ActivatedPerforating)
            {
                list.Add(CutDrawType.Pierce);
            }

            return base.CreatePropertyObservableCollection(list);
        }

	}
}
