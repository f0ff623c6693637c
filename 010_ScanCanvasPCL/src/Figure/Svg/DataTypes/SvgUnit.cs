/*
 * Represents an SVG length as a number plus a unit type. A collection converter splits a list of
 * lengths into SvgUnit values. Equality and hashing use only the number and the type; the empty
 * flag set by the constructors plays no part in them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ScanCanvas.Figure.Svg.DataTypes {
    public struct SvgUnit {
        public static readonly SvgUnit Empty = new SvgUnit();
        /// <summary>
        /// True for the default value and for any unit whose number is 0, whatever its type.
        /// </summary>
        public bool IsEmpty => _isEmpty || _value == 0;
        /// <summary>
        /// SvgUnitConverter produces this for the text "none", and collection parsing drops it.
        /// </summary>
        public static readonly SvgUnit None = new SvgUnit(SvgUnitType.None, 0);
        public bool IsNone => _type == SvgUnitType.None;

        public double Value => _value;
        public SvgUnitType Type => _type;

        private SvgUnitType _type;
        private double _value;
        private bool _isEmpty;

        /// <summary>
        /// Converts the current unit to a percentage
        /// </summary>
        public SvgUnit ToPercentage() {
            // A User unit is treated as a fraction, so 0.5 becomes 50%. Any type other than
            // Percentage or User throws NotSupportedException.
            switch (Type) {
                case SvgUnitType.Percentage:
                    return this;
                case SvgUnitType.User:
                    return new SvgUnit(SvgUnitType.Percentage, Value * 100);
            }

            throw new NotSupportedException();
        }

        public override bool Equals(object obj) {
            if (obj == null) return false;
            if (!(obj is SvgUnit)) return false;
            var other = (SvgUnit)obj;
            return other.Value == Value && other.Type == Type;
        }

        public static bool operator ==(SvgUnit a, SvgUnit b) {
            if (ReferenceEquals(a, b)) {
                return true;
            }
            if ((a == null) || (b == null)) {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(SvgUnit a, SvgUnit b) {
            return !(a == b);
        }

        /// <summary>
        /// Combines the same two fields that Equals compares, so equal units get equal hashes.
        /// </summary>
        public override int GetHashCode() {
            return
                Value.GetHashCode() ^
                Type.GetHashCode();
        }

        public override string ToString() {
            // The suffix comes from SvgUnitConverter.UnitDict. A value of 12.5 in pixels prints as
            // "12.5px", and a User unit prints as the bare number.
            var unit = SvgUnitConverter.UnitDict[Type];
            return Value.ToString(CultureInfo.InvariantCulture) + unit;
        }

        /// <summary>
        /// Converts <see cref="T:System.Double"/> to an <see cref="SvgUnit"/> object.
        /// </summary>
        public static implicit operator SvgUnit(double value) {
            // Plain numbers become User units.
            return new SvgUnit(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgUnit"/> struct.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="value">The value.</param>
        public SvgUnit(SvgUnitType type, double value) {
            _type = type;
            _value = value;
            // The flag marks a zero value; IsEmpty also checks the value directly.
            _isEmpty = (_value == 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgUnit"/> struct.
        /// </summary>
        /// <param name="value">The value.</param>
        public SvgUnit(double value) {
            _value = value;
            _type = SvgUnitType.User;
            _isEmpty = (_value == 0);
        }
    }

    public class SvgUnitCollection : List<SvgUnit> { }

    /// <summary>
    /// Has only a static entry point, and the private constructor stops other code from creating
    /// instances.
    /// </summary>
    sealed internal class SvgUnitCollectionConverter {
        private SvgUnitCollectionConverter() {
        }

        public static SvgUnitCollection ConvertFrom(string value) {
            // Null or empty text gives an empty collection rather than null.
            if (string.IsNullOrEmpty(value)) return new SvgUnitCollection();
            // Splits on commas and whitespace and drops empty pieces. "10, 20px none" gives 10 as
            // a User unit and 20 as Pixel, and "none" is skipped. A piece that is not a length
            // throws FormatException from SvgUnitConverter.
            var parts = value.Trim().Split(new char[] { ',', ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var units = new SvgUnitCollection();
            foreach (var part in parts) {
                var unit = SvgUnitConverter.ConvertFrom(part.Trim());
                if (!unit.IsNone) {
                    units.Add(unit);
                }
            }
            return units;
        }
    }
}
