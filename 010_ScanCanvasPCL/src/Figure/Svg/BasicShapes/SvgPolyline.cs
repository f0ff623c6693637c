/*
 * Turns an SVG polyline element into one open figure of connected lines. CreateCollection parses
 * the points string into a flat list of numbers, pairs them as x,y and joins each point to the
 * previous one with a Line. SvgPolygon calls the same method and then closes the result. Parse
 * applies the transform matrix before scaling to SC units, and ParseElement returns null when
 * points is missing.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Geometry;
using System;
using ScanCanvas.Figure.Svg.DataTypes;
using System.Xml.Linq;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public class SvgPolyline : SvgVisualElement
    {
        public string Points { get; }

        public SvgPolyline(string points,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            Points = points;
        }

        public override ISvgPathData Parse()
        {
            return new SvgPathData(Parse(Points, Transforms?.Matrix), ElementProperty);
        }

        public static PathSegmentCollections Parse(string points, Matrix<double> m)
        {
            var figures = new PathSegmentCollections();
            figures.Figures.Add(CreateCollection(points));
            if (m != null)
            {
                figures.TransformBy(m);
            }
            return PixelToDPI96SC(figures);
        }
        /// <summary>
        /// Internal so SvgPolygon can share it; it returns the open chain with no transform or unit
        /// scaling applied.
        /// </summary>
        internal static PathSegmentCollection CreateCollection(string points)
        {
            var pathSeg = new PathSegmentCollection();
            var result = SvgUnitCollectionConverter.ConvertFrom(points);
            var pb = new ScanCanvas.Structures.DoublePoint();
            // Steps two numbers at a time. Example: "0,0 10,0 10,10" gives points (0,0), (10,0),
            // (10,10) and the lines (0,0)-(10,0) and (10,0)-(10,10). A list with no numbers gives
            // an empty collection.
            for (var i = 0; i < result.Count; i += 2)
            {
                var pc = new ScanCanvas.Structures.DoublePoint(result[i].Value, result[i + 1].Value);
                // The first point only seeds pb, so the default pb is never used as a line start,
                // and n points give n - 1 lines.
                if (i > 0)
                {
                    pathSeg.Add(new Line(pb.X, pb.Y, pc.X, pc.Y));
                }
                pb = pc;
            }
            return pathSeg;
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            return new SvgPolyline(Points, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion

        #region Static methods
        public static SvgPolyline ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            var p = element.Attribute("points")?.Value;
            if (p == null)
            {
                return null;
            }
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);
            return new SvgPolyline(p, transformCollection, elementProperty.Apply(element, defs));
        }
        #endregion
    }
}
