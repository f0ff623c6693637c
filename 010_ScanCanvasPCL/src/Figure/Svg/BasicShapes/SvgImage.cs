/*
 * Turns an SVG image element whose href holds an embedded base64 data URI into an SvgImage, and
 * later into SvgImageData for drawing. ParseElement reads the href and the x, y, width, height and
 * preserveAspectRatio attributes. It places the inherited transforms ahead of the element's own
 * and resolves style properties against defs before calling the string constructor. CheckBase64
 * keeps only the payload after one of five accepted data-URI prefixes, and any other href makes
 * ParseElement return null. Parse converts the stored pixel geometry to SC units and passes on the
 * composed transform matrix.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Geometry;
using System;
using System.Linq;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    public class SvgImage : SvgVisualElement
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public string Base64Image { get; private set; }
        public SvgPreserveAspectRatio PreserveAspectRatio { get; private set; }

        /// <summary>
        /// String constructor used by ParseElement; each coordinate goes through SvgUnitConverter
        /// and its Value is taken, and the aspect-ratio string reaches SvgPreserveAspectRatio
        /// through an explicit conversion.
        /// </summary>
        public SvgImage(
            string x, string y, string width, string height, string base64image, string preserveAspectRatio,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            X = SvgUnitConverter.ConvertFrom(x).Value;
            Y = SvgUnitConverter.ConvertFrom(y).Value;
            Width = SvgUnitConverter.ConvertFrom(width).Value;
            Height = SvgUnitConverter.ConvertFrom(height).Value;
            Base64Image = base64image;
            PreserveAspectRatio = (SvgPreserveAspectRatio)preserveAspectRatio;
        }

        /// <summary>
        /// Numeric constructor used by Clone, so a copy takes already converted numbers and skips
        /// unit parsing.
        /// </summary>
        public SvgImage(
            double x, double y, double width, double height, string base64image, SvgPreserveAspectRatio preserveAspectRatio,
            Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Base64Image = base64image;
            PreserveAspectRatio = preserveAspectRatio;
        }

        public override ISvgPathData Parse()
        {
            // Geometry stays in pixels on the element; only the data object handed on gets SC
            // units, together with the matrix composed from Transforms.
            return new SvgImageData(Base64Image, UnitConverter.PixelToDPI96SC(X), UnitConverter.PixelToDPI96SC(Y),
                UnitConverter.PixelToDPI96SC(Width), UnitConverter.PixelToDPI96SC(Height), PreserveAspectRatio, Transforms.Matrix, ElementProperty);
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            // The copy is given cloned Transforms and ElementProperty instead of sharing this
            // element's instances.
            return new SvgImage(X, Y, Width, Height, Base64Image, PreserveAspectRatio, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion

        #region Static methods
        //supported "data:image/png;base64,", "image/bmp", "data:image/jpeg", "data:image/gif", "data:image/tiff"
        public static SvgImage ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            // A null result means either no href or an unsupported format, and nothing else is
            // read in that case.
            var base64image = CheckBase64(SvgXlinkHrefAttribute.GetValue(element));
            if (base64image == null)
            {
                return null;
            }
            var x = element.Attribute("x")?.Value;
            var y = element.Attribute("y")?.Value;
            var width = element.Attribute("width")?.Value;
            var height = element.Attribute("height")?.Value;
            var preserveAspectRatio = element.Attribute("preserveAspectRatio")?.Value;
            // The element's own transform attribute is parsed first, then AddToFirst places the
            // parent's transforms ahead of it in the collection.
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);

            return new SvgImage(x, y, width, height, base64image, preserveAspectRatio, transformCollection, elementProperty.Apply(element, defs));
        }

        private static string CheckBase64(string image)
        {
            if (string.IsNullOrEmpty(image)) return null;
            // Maps the URL-safe base64 characters '-' and '_' to '+' and '/'; the accepted
            // prefixes contain neither character, so matching is unaffected.
            image = image.Replace('-', '+').Replace('_', '/');

            var formats = new string[]
            {
                "image/png",
                "image/bmp",
                "image/jpeg",
                "image/gif",
                "image/tiff"
            }.Select(type => "data:" + type + ";base64,");
            foreach (var f in formats)
            {
                if (image.StartsWith(f))
                {
                    // Example: "data:image/png;base64,AAAA" returns "AAAA". Replace removes every
                    // occurrence of the prefix, not only the leading one.
                    return image.Replace(f, string.Empty);
                }
            }
            // Any other href, such as a file path or a type outside the list, gives null.
            return null;
        }
        #endregion
    }
}
