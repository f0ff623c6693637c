/*
 * Chooses a uniform scale factor for an imported SVG root. A fixed ratio is returned when the
 * document's first comment names one of two editors. Otherwise the width attribute is converted to
 * millimetres and divided by the viewBox width. A missing attribute, an unconvertible or empty
 * width, or a short viewBox yields 1.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using ScanCanvas.Figure.Svg.DataTypes;

namespace ScanCanvas.Figure.Svg
{
    public class SvgScaleRatio
    {
        public static double GetScaleRatio(XElement svg, string commentNode)
        {
            // The editor checks are case-sensitive substring tests and need a non-null comment
            // string.
            if (IsAdobeIllustrator(commentNode))
            {
                return 1.3333333333333333;
            }
            if (IsInkscape(commentNode))
            {
                return 1.0666666666666667;
            }

            var strWidth = svg.Attribute("width")?.Value?.Trim();
            var strHeight = svg.Attribute("height")?.Value?.Trim();
            var strViewbox = svg.Attribute("viewBox")?.Value?.Trim();
            if (string.IsNullOrEmpty(strWidth) || string.IsNullOrEmpty(strHeight) || string.IsNullOrEmpty(strViewbox))
            {
                return 1;
            }

            SvgUnit unit;
            try
            {
                unit = SvgUnitConverter.ConvertFrom(strWidth);
                if (unit.IsEmpty)
                {
                    return 1;
                }
            }
            catch
            {
                return 1;
            }

            // Each unit is converted to millimetres; px and any unlisted unit use the same factor.
            var mm = unit.Value;
            switch (unit.Type)
            {
                case SvgUnitType.Pixel:
                    mm *= 0.26458333f;
                    break;
                case SvgUnitType.Inch:
                    mm *= 25.4f;
                    break;
                case SvgUnitType.Centimeter:
                    mm *= 10;
                    break;
                case SvgUnitType.Point:
                    mm *= 0.35277778f;
                    break;
                case SvgUnitType.Millimeter:
                    break;
                default:
                    mm *= 0.26458333f;
                    break;
            }

            // The viewBox is split on commas and spaces, and its third value is the width; for
            // example, "0 0 200 100" gives 200.
            var widthHeight = strViewbox.Split(new[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);
            if (widthHeight.Length < 3) { return 1; }
            if (!float.TryParse(widthHeight[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float realWidth)) { return 1; }

            // Example: width="100mm" with viewBox "0 0 200 100" gives 100/200·100·0.96/25.4 ≈
            // 1.89.
            return (mm / realWidth) * 100 * 0.96f / 25.4f;
        }

        private static bool IsInkscape(string commentNode)
        {
            return commentNode.Contains("Inkscape");
        }

        private static bool IsAdobeIllustrator(string commentNode)
        {
            return commentNode.Contains("Adobe Illustrator");
        }

    }
}
