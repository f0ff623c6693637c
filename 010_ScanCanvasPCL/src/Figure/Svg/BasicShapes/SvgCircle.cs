/*
 * Models an SVG circle element. ParseElement reads cx, cy and r from an XElement, merges the
 * caller's transforms with the element's own transform attribute, and builds the shape. Parse
 * later turns the shape into path data made of one circular figure. That figure is transformed by
 * the combined matrix and then passed through PixelToDPI96SC. Lengths keep only their numeric
 * part, so "2cm" becomes 2.
 */
using System;
using System.Xml.Linq;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;

namespace ScanCanvas.Figure.Svg.BasicShapes {
    public sealed class SvgCircle : SvgVisualElement {
        public double CircleX { get; private set; }
        public double CircleY { get; private set; }
        public double CircleR { get; private set; }

        /// <summary>
        /// A missing cx or cy arrives as null and becomes 0 through SvgUnitConverter, while
        /// unreadable text throws FormatException. A zero or negative radius is replaced by 1, so
        /// r="-3" gives a CircleR of 1.
        /// </summary>
        public SvgCircle(string cx, string cy, string r, SvgTransformCollection transforms, SvgElementProperty el) : base(el, transforms) {
            CircleX = SvgUnitConverter.ConvertFrom(cx).Value;
            CircleY = SvgUnitConverter.ConvertFrom(cy).Value;
            CircleR = SvgUnitConverter.ConvertFrom(r).Value;
            if (CircleR <= 0) CircleR = 1;
        }

        /// <summary>
        /// Used by Clone to copy numbers that are already converted, without reparsing them; it
        /// applies the same radius floor.
        /// </summary>
        private SvgCircle(double cx, double cy, double r, SvgTransformCollection transforms, SvgElementProperty el) : base(el, transforms) {
            CircleX = cx;
            CircleY = cy;
            CircleR = r;
            if (CircleR <= 0) CircleR = 1;
        }

        /// <summary>
        /// Transforms may be null, and then no matrix is applied.
        /// </summary>
        public override ISvgPathData Parse() {
            return new ScanCanvas.Figure.Svg.PathData.SvgPathData(Parse(CircleX, CircleY, CircleR, Transforms?.Matrix), ElementProperty);
        }

        /// <summary>
        /// The static form lets callers build a circle path from raw numbers. A null matrix leaves
        /// the coordinates untransformed.
        /// </summary>
        public static PathSegmentCollections Parse(double cx, double cy, double r, Matrix<double> m) {
            var ret = new PathSegmentCollections();
            ret.Figures.Add(new PathSegmentCollection());
            ret.Figures[0].Add(FreeFormShapes.FreeFormCircle.Create(cx, cy, r), true);
            if (m != null) {
                ret.TransformBy(m);
            }
            return SvgVisualElement.PixelToDPI96SC(ret);
        }

        public override SvgVisualElement Clone() {
            return new SvgCircle(CircleX, CircleY, CircleR, Transforms.Clone(), ElementProperty.Clone());
        }

        public static SvgCircle ParseElement(XElement element, SvgElementProperty elementProperty, 
            SvgTransformCollection transforms, SvgDefinitionList defs) {
            var cx = element.Attribute("cx")?.Value;
            var cy = element.Attribute("cy")?.Value;
            var r = element.Attribute("r")?.Value;
            // Without an r attribute no circle is created and the caller gets null.
            if (r == null) return null;
            // The element's own transform attribute is parsed first, then the transforms passed in
            // from enclosing elements are added to it with AddToFirst.
            var tList = SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            tList.AddToFirst(transforms);
            return new SvgCircle(cx, cy, r, tList, elementProperty.Apply(element, defs));
        }
    }
}
