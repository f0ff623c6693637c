/*
 * Resolves an SVG use element by copying the referenced definition and merging the use element's
 * style and transforms into the copy. ParseElement returns null when the href is missing or not
 * present in defs. Otherwise it clones the definition and applies the inherited and local
 * properties through ApplyUse. It then builds the transform list as inherited first, then the use
 * element's own, then the definition's.
 */
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using System;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public sealed class SvgUse
    {
        private SvgUse() { }

        #region Static methods
        public static SvgVisualElement ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            var href = SvgXlinkHrefAttribute.GetValue(element);
            if (href == null)
            {
                return null;
            }
            if (defs.Contains(href) == false)
            {
                return null;
            }

            // The definition is cloned, and the clone is the object whose properties and
            // transforms are rewritten below.
            var refElement = defs.GetElement(href).Clone();

            // A fresh SvgElementProperty holds only the use element's own attributes, passed
            // together with the inherited properties.
            refElement.ElementProperty.ApplyUse(elementProperty, new SvgElementProperty().Apply(element, defs));

            var transformCollection = Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            // The final order is inherited transforms, then the use element's transform, then the
            // referenced element's own transforms.
            if (transforms != null)
            {
                transformCollection.InsertRange(0, transforms);
            }
            if (refElement.Transforms != null)
            {
                transformCollection.AddRange(refElement.Transforms);
            }
            refElement.Transforms.Assign(transformCollection);
            return refElement;
        }

        #endregion
    }
}
