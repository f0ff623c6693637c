/*
 * Models an SVG ellipse element with separate horizontal and vertical radii. ParseElement reads
 * the attributes and merges transforms the same way the circle does. Parse builds one closed
 * figure from four arcs, applies the combined matrix and passes the result through PixelToDPI96SC.
 * Only the numeric part of each length is kept.
 */
using System.Xml.Linq;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.FreeFormShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;

namespace ScanCanvas.Figure.Svg.BasicShapes {
    public class SvgEllipse : SvgVisualElement {
        public double CircleX { get; private set; }
        public double CircleY { get; private set; }
        public double CircleRX { get; private set; }
        public double CircleRY { get; private set; }

        /// <summary>
        /// Each radius is floored to 1 on its own, so rx="0" with ry="5" gives radii of 1 and 5. A
        /// null cx or cy becomes 0, and text that is not a length throws FormatException.
        /// </summary>
        public SvgEllipse(string cx, string cy, string rx, string ry, SvgTransformCollection transforms, SvgElementProperty el) : base(el, transforms) {
            CircleX = SvgUnitConverter.ConvertFrom(cx).Value;
            CircleY = SvgUnitConverter.ConvertFrom(cy).Value;
            CircleRX = SvgUnitConverter.ConvertFrom(rx).Value;
            CircleRY = SvgUnitConverter.ConvertFrom(ry).Value;
            if (CircleRX <= 0) CircleRX = 1;
            if (CircleRY <= 0) CircleRY = 1;
        }

        /// <summary>
        /// A public counterpart that takes numbers already converted. Clone uses it, and it applies
        /// the same per-radius floor.
        /// </summary>
        public SvgEllipse(double cx, double cy, double rx, double ry, SvgTransformCollection transforms, SvgElementProperty el) : base(el, transforms) {
            CircleX = cx;
            CircleY = cy;
            CircleRX = rx;
            CircleRY = ry;
            if (CircleRX <= 0) CircleRX = 1;
            if (CircleRY <= 0) CircleRY = 1;
        }

        /// <summary>
        /// Transforms may be null, and then no matrix is applied.
        /// </summary>
        public override ISvgPathData Parse() {
            return new ScanCanvas.Figure.Svg.PathData.SvgPathData(Parse(CircleX, CircleY, CircleRX, CircleRY, Transforms?.Matrix), ElementProperty);
        }

        /// <summary>
        /// The outline is one figure of four arcs built with indices 0 to 3 in that order. It is
        /// then transformed by m when m is not null.
        /// </summary>
        public static PathSegmentCollections Parse(double cx, double cy, double rx, double ry, Matrix<double> m) {
            var ret = new PathSegmentCollections();
            ret.Figures.Add(new PathSegmentCollection());
            ret.Figures[0].Add(new[] {
                    FreeFormCircle.CreateArc(cx, cy, rx, ry, 0),
                    FreeFormCircle.CreateArc(cx, cy, rx, ry, 1),
                    FreeFormCircle.CreateArc(cx, cy, rx, ry, 2),
                    FreeFormCircle.CreateArc(cx, cy, rx, ry, 3),
                }, true);
            if (m != null) {
                ret.TransformBy(m);
            }

            return SvgVisualElement.PixelToDPI96SC(ret);
        }

        public override SvgVisualElement Clone() {
            return new SvgEllipse(CircleX, CircleY, CircleRX, CircleRY, Transforms.Clone(), ElementProperty.Clone());
        }

        public static SvgEllipse ParseElement(XElement element, SvgElementProperty elementProperty, 
            SvgTransformCollection transforms, SvgDefinitionList defs) {
            // Missing centre coordinates default to "0". A missing rx or ry makes the method
            // return null below.
            var cx = element.Attribute("cx")?.Value ?? "0";
            var cy = element.Attribute("cy")?.Value ?? "0";
            var rx = element.Attribute("rx")?.Value;
            var ry = element.Attribute("ry")?.Value;

            if (cx == null || cy == null || rx == null || ry == null) return null;

            // The element's own transform attribute is parsed first, then the transforms passed in
            // from enclosing elements are added to it with AddToFirst.
            var tList = SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            tList.AddToFirst(transforms);
            return new SvgEllipse(cx, cy, rx, ry, tList, elementProperty.Apply(element, defs));
        }
    }
}
