/*
 * Holds the four numbers of an SVG viewBox attribute. It also computes the uniform scale that fits
 * that box into a given width and height.
 */
using System;
using System.Globalization;

namespace ScanCanvas.Figure.Svg.DataTypes {
    public class SvgViewBox {
        public double MinX { get; }
        public double MinY { get; }
        public double Width { get; }
        public double Height { get; }

        public SvgViewBox(double minX, double minY, double width, double height) {
            MinX = minX;
            MinY = minY;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Null text, or a number of parts other than four, gives null. A part that is not a number
        /// makes double.Parse throw FormatException. Only commas and spaces separate parts, so tabs
        /// and newlines stay inside a part.
        /// </summary>
        public static SvgViewBox Parse(string value) {
            if (value == null) {
                return null;
            }

            var parts = value.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4) {
                return null;
            }

            // Parse the value of viewport
            double x = double.Parse(parts[0], NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
            double y = double.Parse(parts[1], NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
            double w = double.Parse(parts[2], NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
            double h = double.Parse(parts[3], NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);

            return new SvgViewBox(x, y, w, h);
        }

        /// <summary>
        /// ビューボックスに関数するスケールを計算
        /// </summary>
        public double CalcScale(string svgWidth, string svgHeight) {
            // Returns 0 when the box lacks a positive size. It also returns 0 when either size is
            // null, is not a plain number, or is not positive. A size with a unit suffix, such as
            // "400px", fails to parse and gives 0.
            if (Width <= 0 || Height <= 0)
            {
                return 0;
            }

            if (svgWidth == null || svgHeight == null) {
                return 0;
            }

            double x;
            if(!double.TryParse(svgWidth, NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out x)) {
                return 0;
            }

            double y;
            if (!double.TryParse(svgHeight, NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out y)) {
                return 0;
            }

            if(x<=0 || y <= 0) {
                return 0;
            }
            // The smaller ratio fits the whole box while keeping its aspect. A box of 200 by 100
            // with width 400 and height 400 gives min(2, 4) = 2.
            return Math.Min(x / Width, y / Height);
        }
    }
}
