/*
 * Builds a straight-line element from an SVG line element and turns it into a path with one
 * figure. ParseElement defaults each missing x1, y1, x2 or y2 to "0" and combines the inherited
 * and local transforms. It then passes the strings to the string constructor, which converts them
 * with SvgUnitConverter. Parse produces one figure holding one Line, applies the transform matrix
 * in pixel space and only then scales to SC units.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Structures;
using System;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public sealed class SvgLine : SvgVisualElement
    {
        public double LineX1 { get; private set; }
        public double LineY1 { get; private set; }
        public double LineX2 { get; private set; }
        public double LineY2 { get; private set; }

        public SvgLine(
            string x1, string y1, string x2, string y2,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            LineX1 = SvgUnitConverter.ConvertFrom(x1).Value;
            LineY1 = SvgUnitConverter.ConvertFrom(y1).Value;
            LineX2 = SvgUnitConverter.ConvertFrom(x2).Value;
            LineY2 = SvgUnitConverter.ConvertFrom(y2).Value;
        }

        public SvgLine(
            double x1, double y1, double x2, double y2,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            LineX1 = x1;
            LineY1 = y1;
            LineX2 = x2;
            LineY2 = y2;
        }

        public override ISvgPathData Parse()
        {
            // Transforms may be null; a null matrix leaves the line untransformed.
            return new SvgPathData(Parse(LineX1, LineY1, LineX2, LineY2, Transforms?.Matrix), ElementProperty);
        }
        /// <summary>
        /// Static and internal, so a transformed line path can be built from raw numbers without an
        /// SvgLine instance.
        /// </summary>
        internal static PathSegmentCollections Parse(double x1, double y1, double x2, double y2, Matrix<double> m)
        {
            var figures = new PathSegmentCollections();
            figures.Figures.Add(new PathSegmentCollection());
            figures.Figures[0].Add(new Line(x1, y1, x2, y2));
            if (m != null)
            {
                // The matrix, including its translation, is applied while coordinates are still
                // pixels; PixelToDPI96SC then scales the transformed result, so both the points
                // and the offsets end up in SC units.
                figures.TransformBy(m);
            }
            return PixelToDPI96SC(figures);
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            // Passes the converted numbers to the numeric constructor, with cloned transforms and
            // properties.
            return new SvgLine(LineX1, LineY1, LineX2, LineY2, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion

        #region Static methods
        public static SvgLine ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            // A missing endpoint attribute defaults to "0", matching the SVG default for line
            // coordinates.
            var x1 = element.Attribute("x1")?.Value ?? "0";
            var y1 = element.Attribute("y1")?.Value ?? "0";
            var x2 = element.Attribute("x2")?.Value ?? "0";
            var y2 = element.Attribute("y2")?.Value ?? "0";
            if (x1 == null || y1 == null || x2 == null || y2 == null)
            {
                return null;
            }
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);

            return new SvgLine(x1, y1, x2, y2, transformCollection, elementProperty.Apply(element, defs));
        }
        #endregion
    }
}
