/*
 * Turns an SVG rect element into one closed figure with either square or elliptical corners. The
 * string constructor converts position and size, then SetRxRy resolves the corner radii. A missing
 * radius takes the other's value, and each radius is capped at half the matching side. Parse uses
 * the plain outline when both radii are zero; otherwise it alternates four corner arcs with four
 * straight edges. It then applies the transform matrix in pixel space and scales to SC units,
 * while the numeric constructor used by Clone stores radii as given.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.DocumentStructure;
using System;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public class SvgRectangle : SvgVisualElement
    {
        public double RectX { get; }
        public double RectY { get; }
        public double RectWidth { get; }
        public double RectHeight { get; }
        public double CornerRadiusX { get; private set; }
        public double CornerRadiusY { get; private set; }

        public SvgRectangle(string x, string y, string width, string height, string rx, string ry,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            RectX = SvgUnitConverter.ConvertFrom(x).Value;
            RectY = SvgUnitConverter.ConvertFrom(y).Value;
            RectWidth = SvgUnitConverter.ConvertFrom(width).Value;
            RectHeight = SvgUnitConverter.ConvertFrom(height).Value;
            // Must run after RectWidth and RectHeight are set, because the clamping reads them.
            SetRxRy(rx, ry);
        }
        public SvgRectangle(double x, double y, double width, double height, double rx, double ry,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            RectX = x;
            RectY = y;
            RectWidth = width;
            RectHeight = height;
            CornerRadiusX = rx;
            CornerRadiusY = ry;
        }
        private void SetRxRy(string rx, string ry)
        {
            // Null and empty are treated alike, so an absent attribute and rx="" both count as
            // unspecified.
            if (rx == null) rx = "";
            if (ry == null) ry = "";
            if (string.IsNullOrEmpty(rx) && string.IsNullOrEmpty(ry))
            {
                CornerRadiusX = 0;
                CornerRadiusY = 0;
                return;
            }
            // Example: rx="5" with ry missing gives rx = ry = "5".
            if (string.IsNullOrEmpty(rx)) rx = ry;
            if (string.IsNullOrEmpty(ry)) ry = rx;
            var rxConverted = SvgUnitConverter.ConvertFrom(rx).Value;
            var ryConverted = SvgUnitConverter.ConvertFrom(ry).Value;
            // Example: width 8 with rx 5 gives rx 4. ry is clamped separately against the height,
            // so the ratio between the two radii can change.
            if (rxConverted > RectWidth / 2)
            {
                rxConverted = RectWidth / 2;
            }
            if (ryConverted > RectHeight / 2)
            {
                ryConverted = RectHeight / 2;
            }
            CornerRadiusX = rxConverted;
            CornerRadiusY = ryConverted;

        }

        public override ISvgPathData Parse()
        {
            return new SvgPathData(Parse(RectX, RectY, RectWidth, RectHeight, CornerRadiusX, CornerRadiusY, Transforms?.Matrix), ElementProperty);
        }
        private static PathSegmentCollections Parse(double rectX, double rectY, double rectWidth, double rectHeight, double cornerRadiusX, double cornerRadiusY, Matrix<double> matrix)
        {
            var figures = new PathSegmentCollections();
            // The plain outline is used only when both radii are exactly zero; a single nonzero
            // radius selects the rounded one.
            if (cornerRadiusX == 0 && cornerRadiusY == 0)
            {
                figures.Figures.Add(ParseRect(rectX, rectY, rectWidth, rectHeight));
            }
            else
            {
                figures.Figures.Add(ParseRect(rectX, rectY, rectWidth, rectHeight, cornerRadiusX, cornerRadiusY));
            }
            if (matrix != null)
            {
                // The matrix is applied in pixel units, before PixelToDPI96SC scales the whole
                // figure.
                figures.TransformBy(matrix);
            }
            return PixelToDPI96SC(figures);

        }
        /// <summary>
        /// Edges run along the top, right and bottom from (x, y); no Line is added for the left
        /// edge back to the start, and the figure ends with Close.
        /// </summary>
        private static PathSegmentCollection ParseRect(
            double x, double y, double width, double height)
        {
            var pathSeg = new PathSegmentCollection();
            pathSeg.Add(new Line(x, y, x + width, y));
            pathSeg.Add(new Line(x + width, y, x + width, y + height));
            pathSeg.Add(new Line(x + width, y + height, x, y + height));
            pathSeg.Close();
            return pathSeg;
        }
        private static PathSegmentCollection ParseRect(
            double x, double y, double width, double height, double rx, double ry)
        {
            var pathSeg = new PathSegmentCollection();
            // Each point is a corner-arc centre inset by rx horizontally and ry vertically.
            // Example: x=0, y=0, width=20, height=10, rx=ry=2 gives (2,2), (18,2), (18,8), (2,8).
            var lb = new ScanCanvas.Structures.DoublePoint(x + rx, y + ry);
            var rb = new ScanCanvas.Structures.DoublePoint(x + width - rx, y + ry);
            var rt = new ScanCanvas.Structures.DoublePoint(x + width - rx, y + height - ry);
            var lt = new ScanCanvas.Structures.DoublePoint(x + rx, y + height - ry);
            // Arcs and straight edges alternate around the outline, with the last CreateArc
            // argument going 0, 1, 2, 3 with the corners. Each edge joins the sides between two
            // arc centres; the first runs along y from x + rx to x + width - rx.
            pathSeg.Add(Figure.FreeFormShapes.FreeFormCircle.CreateArc(lb.X, lb.Y, rx, ry, 0));
            pathSeg.Add(new Line(lb.X, y, rb.X, y));
            pathSeg.Add(Figure.FreeFormShapes.FreeFormCircle.CreateArc(rb.X, rb.Y, rx, ry, 1));
            pathSeg.Add(new Line(x + width, rb.Y, x + width, rt.Y));
            pathSeg.Add(Figure.FreeFormShapes.FreeFormCircle.CreateArc(rt.X, rt.Y, rx, ry, 2));
            pathSeg.Add(new Line(rt.X, y + height, lt.X, y + height));
            pathSeg.Add(Figure.FreeFormShapes.FreeFormCircle.CreateArc(lt.X, lt.Y, rx, ry, 3));
            pathSeg.Add(new Line(x, lt.Y, x, lb.Y));
            pathSeg.Close();
            return pathSeg;
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            // Passes the already clamped radii to the numeric constructor, so clamping is not
            // repeated for the copy.
            return new SvgRectangle(RectX, RectY, RectWidth, RectHeight, CornerRadiusX, CornerRadiusY, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion

        #region Static methods
        public static SvgRectangle ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            var x = element.Attribute("x")?.Value;
            var y = element.Attribute("y")?.Value;
            var width = element.Attribute("width")?.Value;
            var height = element.Attribute("height")?.Value;
            var rx = element.Attribute("rx")?.Value;
            var ry = element.Attribute("ry")?.Value;
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);
            return new SvgRectangle(x, y, width, height, rx, ry, transformCollection, elementProperty.Apply(element, defs));
        }
        #endregion
    }
}
