/*
 * Wraps one canvas object for the layer tree. It creates the object's thumbnail data once, at
 * construction, and derives a default display label from the kind of object it holds.
 */
using RenveLor.Resources.Strings;
using System;
using ScanCanvas;
using ScanCanvas.Rhinestone;
using RenveLor.Core.Services;

namespace RenveLor.Core.Models
{
    public class LayerModel
    {
        public IScanCanvasObject ScanCanvasObject { get; private set; }
        public Services.ThumbnailData ThumbnailData { get; private set; }

        public LayerModel(IScanCanvasObject scanCanvasObject)
        {
            ScanCanvasObject = scanCanvasObject;
            ThumbnailData = new ThumbnailData(ScanCanvasObject);
        }

        /// <summary>
        /// The checks run in order and the first match wins. Free forms are labelled as text, by
        /// stone size, as image or as shape. Other objects are matched against three group kinds,
        /// and anything else gets the rhinestone group label.
        /// </summary>
        public string GetDefaultName()
        {
            if (ScanCanvasObject.IsFreeForm())
            {
                var freeForm = ScanCanvasObject.AsFreeForm();
                if (freeForm.IsTextObject) return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_TEXT;
                // A non-pierce rhinestone is named by its stone size, so StoneSize 10 yields
                // "SS10".
                if (freeForm is RhinestoneFreeForm && !freeForm.IsPierce) return String.Format("SS{0}", ((RhinestoneFreeForm)freeForm).StoneSize);
                if (freeForm.Figure.IsImage) return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_IMAGE;
                return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_SHAPE;
            }

            if (ScanCanvasObject is ScanCanvas.Group.Group) return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_GROUP;
            if (ScanCanvasObject is ScanCanvas.Group.Asset) return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_ATTACH;
            if (ScanCanvasObject is ScanCanvas.Group.PathFittingGroup) return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_LABEL_FIT_TO_PATH;

            return RenveLor.Resources.Strings.Resources.LAYER_TREE_DEFAULT_RHINESTONE_GROUP;
        }
    }
}
