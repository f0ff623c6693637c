/*
 * Supplies display text, image paths and the selectable list for cut draw types. Text and images
 * come from a line attribute service resolved at construction. The list offers normal and female,
 * plus perforating when that feature is both supported and activated.
 */
using TORMENEX.Core.DisplayObject;
using TORMENEX.Core.Interface;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using MvvmCross.Platform;
using ScanCanvas;
using static ScanCanvas.Figure.LineProperty;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveLor.Core.DisplayObjects
{
    public class CutDrawTypeDisplayObjectCreator<T> : PropertyDisplayObjectCreator<T>
    {
        private ILineAttributeService lineAttributeService;

        public CutDrawTypeDisplayObjectCreator() : base()
        {
            // Resolved through the MvvmCross container when the creator is built, so the service
            // must be registered before any instance is created.
            this.lineAttributeService = Mvx.Resolve<ILineAttributeService>();
        }

        protected override string GetDisplayName(T modelValue)
        {
            return this.lineAttributeService.GetDisplayName(this.Cast<CutDrawType>(modelValue));
        }

        protected override string GetImagePath(T modelValue)
        {
            return this.lineAttributeService.GetImagePath(this.Cast<CutDrawType>(modelValue));
        }

        public override ObservableCollection<PropertyDisplayObject<T>> CreatePropertyObservableCollection()
        {
            var drawTypes = new List<CutDrawType>
            {
                CutDrawType.Normal,
                CutDrawType.Female
            };
            // The && short-circuits, so the activation flag is read only when perforating is
            // supported; with both true the list becomes Normal, Female, Perforating.
            if (CDI.Resolve<ISupportFunctionService>().IsPerforatingSupported() && CanvasAccessUtil.ActivatedPerforating)
            {
                drawTypes.Add(CutDrawType.Perforating);
            }

            // OfType keeps only entries whose boxed value is a T, so with an unrelated T the
            // collection comes out empty.
            return CreatePropertyObservableCollection(drawTypes.OfType<T>());
        }
    }
}
