/*
 * Imports SVG text elements as editable text objects rather than as outlines. ParseElement first
 * asks Global.SvgImportConfig whether the font-family can be used, then requires x, y and
 * non-empty content. It reads the font attributes as strings, with absent ones becoming empty.
 * Parse repeats the font check and normalizes whitespace according to xml:space. It then converts
 * position and font size to SC units and, when a transform exists, derives angle, translation and
 * per-axis scale from the matrix into an SvgTextPath. CopyTo carries these placement values along
 * when a text path is copied.
 */
using MathNet.Numerics.LinearAlgebra;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using System;
using System.Xml.Linq;
using System.Text.RegularExpressions;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    /// <summary>
    /// Holds the placement derived in SvgText.Parse next to the font data held by TextPath; ScaleX
    /// and ScaleY are inherited from the base type.
    /// </summary>
    public class SvgTextPath : TextPath
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Angle { get; set; }
        public double TranslateX { get; set; }
        public double TranslateY { get; set; }
        public Matrix<double> Matrix { get; set; }
        public SvgTextPath(string text, string fontName, WinFontStyles? fontStyle, WinFontWeight? fontWeight, double fontSize, double letterSpacing, UnitConverter.Unit letterSpacingUnit)
            : base(text, fontName, fontStyle, fontWeight, fontSize, letterSpacing, letterSpacingUnit, "", 0, -1, 1, 1, "")
        {
        }
        public override void CopyTo(TextPath other)
        {
            // The base state is copied first. The extra fields are copied only when the target is
            // also an SvgTextPath, so copying into a plain TextPath drops them. Matrix is copied
            // by reference, so both objects share one matrix instance.
            base.CopyTo(other);
            if (other is SvgTextPath)
            {
                (other as SvgTextPath).X = this.X;
                (other as SvgTextPath).Y = this.Y;
                (other as SvgTextPath).Angle = this.Angle;
                (other as SvgTextPath).ScaleX = this.ScaleX;
                (other as SvgTextPath).ScaleY = this.ScaleY;
                (other as SvgTextPath).TranslateX = this.TranslateX;
                (other as SvgTextPath).TranslateY = this.TranslateY;
                (other as SvgTextPath).Matrix = this.Matrix;
            }
        }
    }
    public class SvgText : SvgVisualElement
    {
        public double X { get; }
        public double Y { get; }
        public string Text { get; }
        public string FontFamily { get; }
        public double FontSize { get; }
        public WinFontWeight FontWeight { get; }
        public XmlSpace Space { get; }

        /// <summary>
        /// Converts x, y and font-size with SvgUnitConverter and font-weight with SvgFontWeight,
        /// then delegates to the numeric constructor.
        /// </summary>
        public SvgText(string x, string y, string text, string fontFamily, string fontSize, string fontWeight,
            XmlSpace space, Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : this(SvgUnitConverter.ConvertFrom(x).Value, SvgUnitConverter.ConvertFrom(y).Value, text,
                  fontFamily, SvgUnitConverter.ConvertFrom(fontSize).Value, SvgFontWeight.Convert(fontWeight), space, transforms, el)
        {
        }

        public SvgText(double x, double y, string text, string fontFamily, double fontSize, WinFontWeight fontWeight,
            XmlSpace space, Transforms.SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
            X = x;
            Y = y;
            Text = text;
            FontFamily = fontFamily;
            FontSize = fontSize;
            FontWeight = fontWeight;
            Space = space;
        }

        #region Clone
        public override SvgVisualElement Clone()
        {
            return new SvgText(X, Y, Text, FontFamily, FontSize, FontWeight, Space, Transforms.Clone(), ElementProperty.Clone());
        }
        #endregion
        public enum XmlSpace
        {
            None,
            Preserve
        }
        /// <summary>
        /// Line breaks always become single spaces. With None, every run of whitespace collapses to
        /// one space. Example: "a\r\n  b" gives "a   b" with Preserve and "a b" with None. Leading
        /// and trailing spaces are kept in both modes.
        /// </summary>
        public static string ConvertSpace(string text, XmlSpace space)
        {
            text = text.Replace("\r\n", " ")
                .Replace("\r", " ")
                .Replace("\n", " ");
            if (space == XmlSpace.None)
            {
                text = Regex.Replace(text, @"\s+", " ");
            }
            return text;
        }
        #region Parse
        public override ISvgPathData Parse()
        {
            // Returns no data for an unusable font; ParseElement makes the same check, and this
            // one also covers instances built directly through the constructors.
            if (!Global.SvgImportConfig.CanCreateTextObject(FontFamily))
            {
                return null;
            }
            // SVG仕様にフォント装飾の指定があるが、Inkscapeは直接path要素に差し込まれるため、不要かもしれない。
            var tp = new SvgTextPath(ConvertSpace(this.Text, Space), FontFamily, WinFontStyles.Normal, FontWeight, UnitConverter.PixelToDPI96SC(this.FontSize),
                0, UnitConverter.Unit.sc);
            tp.X = UnitConverter.PixelToDPI96SC(this.X);
            tp.Y = UnitConverter.PixelToDPI96SC(this.Y);
            var matrix = Transforms?.Matrix;
            if (matrix != null)
            {
                var m = new Geometry.Matrix(matrix);
                m.OffsetX = UnitConverter.PixelToDPI96SC(m.OffsetX);
                m.OffsetY = UnitConverter.PixelToDPI96SC(m.OffsetY);
                // The matrix is stored as given, still in pixel units.
                tp.Matrix = matrix;
                {
                    // Mapping the x unit vector (1, 0, 0) through the matrix leaves out the
                    // translation, and the direction of the result is the rotation. Example: a 90°
                    // rotation gives (0, 1), Atan2(1, 0) = π/2, Angle 90.
                    var m1 = matrix.Multiply(Matrix<double>.Build.Dense(3, 1, new double[] { 1, 0, 0 }));
                    var rad = Math.Atan2(m1[1, 0], m1[0, 0]);
                    tp.Angle = Geometry.Angle.FromRadians(rad).Degrees;
                }
                {
                    var m1 = new Geometry.Matrix(matrix);
                    // The translation offsets are read in pixel units.
                    tp.TranslateX = m1.OffsetX;
                    tp.TranslateY = m1.OffsetY;
                }
                {
                    var m1 = matrix.Multiply(Matrix<double>.Build.Dense(3, 1, new double[] { 1, 0, 0 }));
                    // The length of the mapped x vector is the horizontal scale whatever the
                    // rotation; e.g. scale(2) gives (2, 0) and ScaleX 2.
                    tp.ScaleX = Math.Sqrt(Math.Pow(m1[1, 0], 2) + Math.Pow(m1[0, 0], 2));
                }
                {
                    var m1 = matrix.Multiply(Matrix<double>.Build.Dense(3, 1, new double[] { 0, 1, 0 }));
                    // The y unit vector is mapped the same way, and its length is the vertical
                    // scale.
                    tp.ScaleY = Math.Sqrt(Math.Pow(m1[1, 0], 2) + Math.Pow(m1[0, 0], 2));
                }
            }
            return new SvgTextData(tp, ElementProperty);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// An absent attribute becomes an empty string, so the font settings are never null when
        /// they reach the string constructor.
        /// </summary>
        private static string GetAttributeString(XElement element, string attributeName)
        {
            var value = element.Attribute(attributeName)?.Value;
            if (value == null) return "";
            return value;
        }

        public static SvgText ParseElement(XElement element, SvgElementProperty elementProperty, Transforms.SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            // The font is checked before any other attribute is read, so an unusable font ends
            // parsing at once.
            if (!CanCreateTextObject(element))
            {
                return null;
            }
            var x = element.Attribute("x")?.Value;
            var y = element.Attribute("y")?.Value;
            // XElement.Value joins the text of all descendant nodes, so the contents of nested
            // elements are included without their own positions.
            var text = element.Value;
            if (x == null || y == null || string.IsNullOrEmpty(text))
            {
                return null;
            }
            var fontFamily = GetAttributeString(element, "font-family");
            var fontSize = GetAttributeString(element, "font-size");
            var fontWeight = GetAttributeString(element, "font-weight");
            // xml:space is in the fixed XML namespace, so it has to be looked up through that
            // namespace and not by the plain name "space".
            XNamespace xml = "http://www.w3.org/XML/1998/namespace";
            var spaceString = element.Attribute(xml + "space")?.Value;
            // The match ignores case; any other value, or no attribute, gives None.
            var space = spaceString?.ToLower() == "preserve" ? XmlSpace.Preserve : XmlSpace.None;
            var transformCollection = Svg.Transforms.SvgTransformConverter.ConvertFrom(element.Attribute("transform")?.Value);
            transformCollection.AddToFirst(transforms);

            return new SvgText(x, y, text, fontFamily, fontSize, fontWeight, space, transformCollection, elementProperty.Apply(element, defs));
        }

        private static bool CanCreateTextObject(XElement element)
        {
            var fontFamily = GetAttributeString(element, "font-family");
            return Global.SvgImportConfig.CanCreateTextObject(fontFamily);
        }

        #endregion
    }
}
