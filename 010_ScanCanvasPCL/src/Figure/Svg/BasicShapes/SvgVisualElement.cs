/*
 * Base for parsed SVG shapes: each subclass turns itself into path data through Parse and copies
 * itself through Clone, while the element property and transforms are set only in the constructor.
 */
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Geometry;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public abstract class SvgVisualElement
    {
        public abstract ISvgPathData Parse();

        public SvgElementProperty ElementProperty { get; private set; }
        public SvgTransformCollection Transforms { get; private set; }

        protected SvgVisualElement(SvgElementProperty elementProperty,  SvgTransformCollection transforms)
        {
            ElementProperty = elementProperty;
            Transforms = transforms;
        }

        public abstract SvgVisualElement Clone();

        /// <summary>
        /// Scales all segments evenly by the factor UnitConverter gives for one pixel, and returns
        /// what TransformBy yields.
        /// </summary>
        protected static PathSegmentCollections PixelToDPI96SC(PathSegmentCollections colls)
        {
            var diff = UnitConverter.PixelToDPI96SC(1);
            var mat = Matrix.Scale(diff, diff);
            return colls.TransformBy(mat);
        }
    }
}
