/*
 * Parses SVG length text into SvgUnit values by matching a unit suffix from UnitDict. The same
 * dictionary supplies the suffixes that SvgUnit.ToString prints.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ScanCanvas.Figure.Svg.DataTypes {
    public sealed class SvgUnitConverter {
        internal static Dictionary<SvgUnitType, string> UnitDict =
                        new Dictionary<SvgUnitType, string> {
                            {SvgUnitType.None, "none"},
                            {SvgUnitType.User, ""},
                            {SvgUnitType.Pixel, "px"},
                            {SvgUnitType.Em, "em"},
                            {SvgUnitType.Percentage, "%"},
                            {SvgUnitType.Inch, "in"},
                            {SvgUnitType.Centimeter, "cm"},
                            {SvgUnitType.Millimeter, "mm"},
                            {SvgUnitType.Pica, "pc"},
                            {SvgUnitType.Point, "pt"}
                        };

        private SvgUnitConverter() { }

        public static SvgUnit ConvertFrom(string unit) {

            // Null gives a User unit with value 0.
            if (unit == null) return new SvgUnit(SvgUnitType.User, 0);

            unit = unit.Trim().ToLowerInvariant();

            if (unit == "none") {
                return SvgUnit.None;
            }

            // Skip(2) leaves out the first two dictionary entries. The remaining suffixes are
            // tried in enumeration order, and the first one the text ends with wins.
            string type = (from u in UnitDict.Values.Skip(2) where unit.Trim().ToLowerInvariant().EndsWith(u) select u).FirstOrDefault();
            if (type != null) //trim if unit found
            {
                // LastIndexOf strips the matched suffix, so "12.5px" leaves "12.5".
                unit = unit.Substring(0, unit.LastIndexOf(type));
            }

            double value;
            // Uses the invariant culture. The text left after removing any known suffix must be a
            // plain number, otherwise FormatException is thrown, as with "12q".
            if (!double.TryParse(unit, NumberStyles.AllowDecimalPoint | NumberStyles.Integer | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out value)) {
                throw new FormatException("Unit is in an invalid format '" + unit + "'.");
            }

            if (type == null)
                return new SvgUnit(value);

            // Looks up the unit type whose suffix matched, so "px" maps back to Pixel.
            return new SvgUnit((from u in UnitDict where u.Value == type select u).FirstOrDefault().Key, value);
        }
    }
}
