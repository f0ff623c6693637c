/*
 * Turns an SVG polygon element into one closed figure. It reuses SvgPolyline.CreateCollection to
 * build the chain of lines from the points list and then closes that chain. The transform matrix
 * is applied in pixel space before the figure is scaled to SC units. ParseElement returns null
 * when the points attribute is absent.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.DocumentStructure;
using System;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public sealed class SvgPolygon : SvgVisualElement
    {
        public string Points { get; }

        public SvgPolygon(string points,
           Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            Points = points;
        }

        public override ISvgPathData Parse()
        {
            return new SvgPathData(Parse(Points, Transforms?.Matrix), ElementProperty);
        }

        /// <summary>
        /// Public and static, so a polygon path can be built from a points string and a matrix
        /// without an element.
        /// </summary>
        public static PathSegmentCollections Parse(string points, Matrix<double> m)
        {
            var col = SvgPolyline.CreateCollection(points);
            // Calling Close on the collection is the only step that differs from
            // SvgPolyline.Parse.
            col.Close();
            var figures = new PathSegmentCollections();
            figures.Figures.Add(col);
            // A null matrix, from null Transforms, leaves the points untransformed.
            if (m != null)
            {
                figures.TransformBy(m);
            }
            return PixelToDPI96SC(figures);
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            return new SvgPolygon(Points, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion
        #region Static methods
        public static SvgPolygon ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            var p = element.Attribute("points")?.Value;
            if (p == null)
            {
                return null;
            }
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);
            return new SvgPolygon(p, transformCollection, elementProperty.Apply(element, defs));
        }
        #endregion
    }
}
