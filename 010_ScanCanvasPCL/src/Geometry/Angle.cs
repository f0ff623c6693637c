/*
 * Holds an angle in both radians and degrees, each computed once when the value is made through
 * FromDegrees or FromRadians, and keeps the pair in step because negation, addition and
 * subtraction apply the same operation to both fields.
 */
using System;
using ScanCanvas.Structures;

namespace ScanCanvas.Geometry
{
    public struct Angle
    {
        public double Radians
        {
            get;
            private set;
        }

        public double Degrees
        {
            get;
            private set;
        }

        /// <summary>
        /// 角度を弧度法に変換する
        /// </summary>
        /// <returns></returns>
        static private double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        /// <summary>
        /// 弧度法を度数法に変換する
        /// </summary>
        /// <returns></returns>
        static private double RadiansToDegrees(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        /// <summary>
        /// private constructor
        /// </summary>
        /// <param name="radians"></param>
        /// <param name="degrees"></param>
        private Angle(double radians, double degrees)
            : this()
        {
            // Both values are stored as given, so callers must pass a consistent pair; the two
            // factories do this by deriving one value from the other.
            Radians = radians;
            Degrees = degrees;
        }

        public static Angle FromDegrees(double degrees)
        {
            return new Angle(DegreesToRadians(degrees), degrees);
        }

        public static Angle FromRadians(double radians)
        {
            return new Angle(radians, RadiansToDegrees(radians));
        }

        /// <summary>
        /// Maps any degree value into the range 0 up to 360. For example, -30 becomes -30 % 360 +
        /// 360 = 330, and 725 becomes 5.
        /// </summary>
        public static double NormalizeDegrees(double degrees)
        {
            if (degrees < 0)
            {
                // the remainder of a negative value is negative
                degrees = (degrees % 360) + 360;
            }
            // This final remainder also folds the 360 that exact negative multiples such as -720
            // produce back to 0.
            return degrees % 360;
        }

        public static Angle operator -(Angle angle)
        {
            return new Angle(-angle.Radians, -angle.Degrees);
        }

        public static Angle operator +(Angle angle1, Angle angle2)
        {
            return new Angle(angle1.Radians + angle2.Radians, angle1.Degrees + angle2.Degrees);
        }

        public static Angle operator -(Angle angle1, Angle angle2)
        {
            return angle1 + (-angle2);
        }
    }
}
