/*
 * Holds the raw d attribute of an SVG path element and leaves all parsing to SvgPathSegmentParser
 * until Parse is called. ParseElement returns null when d is absent; otherwise it places the
 * inherited transforms before the element's own. Parse hands the path string and the whole
 * transform collection to the parser, then scales the result to SC units.
 */
using ScanCanvas.Figure.Svg.PathData;
using System.Xml.Linq;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public class SvgPath : SvgVisualElement
    {
        public string PathData { get; }

        public SvgPath(string pathData, Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            PathData = pathData;
        }

        public override ISvgPathData Parse()
        {
            var collections = Parse(PathData, Transforms);
            // An empty result becomes an empty SvgPathDataGroup rather than an SvgPathData with no
            // figures.
            if (collections.Count == 0)
            {
                return new SvgPathDataGroup(new SvgPathDataGroup[] { });
            }
            return new SvgPathData(collections, ElementProperty);
        }

        private static PathSegmentCollections Parse(string pathData, Transforms.SvgTransformCollection transforms)
        {
            // Here the transform collection goes to the parser itself instead of being applied
            // with TransformBy, as the other shapes do; scaling to SC still comes last.
            return PixelToDPI96SC(SvgPathSegmentParser.Parse(pathData, transforms));
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            return new SvgPath(PathData, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion

        #region Static methods
        public static SvgPath ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            var d = element.Attribute("d")?.Value;
            if (d == null)
            {
                return null;
            }
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);
            return new SvgPath(d, transformCollection, elementProperty.Apply(element, defs));
        }
        #endregion
    }
}
