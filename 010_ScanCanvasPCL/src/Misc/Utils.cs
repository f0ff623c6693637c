/*
 * Static helpers for angle normalisation and snapping, distances between points, clamping to a
 * range, NaN and infinity checks, tolerant comparison, and copying items into a manager-ordered
 * collection.
 */
using MathNet.Spatial.Euclidean;
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

namespace ScanCanvas.Misc
{
    public static class Utils
    {
        /// <summary>
        /// Default snap step in degrees for SnapAngle.
        /// </summary>
        public const int SNAP_ANGLE_STEP = 45;

        // =======================================================

        /// <summary>
        /// 각도를 0 ~ 359.9연속적인 값으로 보정한다. 
        /// </summary>
        /// <param name="angle"></param>
        /// <returns></returns>
        public static double AdjustDegree(double angle)
        {
            // The C# remainder keeps the sign of the dividend, so negative inputs need the
            // following shift. For example, -30 stays -30 and becomes 330, and 725 becomes 5.
            angle %= 360.0;
            if (angle < 0)
                angle += 360.0;
            return angle;
        }

        public static double SnapAngle(double degrees, int snapAngle = SNAP_ANGLE_STEP)
        {
            // The input is shifted by 180 before wrapping. For example, 10 gives 190, and -200
            // gives -20, because inputs below -180 stay negative.
            degrees = (degrees + 180.0) % 360;

            if (Global.InputDevices.Keyboard.Shift)
            {
                // Snapping happens only while Shift is held. Math.Round rounds halves to even, so
                // 202.5 / 45 = 4.5 gives 180. 350 / 45 ≈ 7.78 gives 360, not 0.
                degrees = Math.Round(degrees / snapAngle) * snapAngle;
            }
            return degrees;
        }

        public static T Min<T>(params T[] values)
        {
            // The LINQ Min and Max throw on an empty array of a value type; for reference types
            // they return null.
            return values.Min();
        }
        public static T Max<T>(params T[] values)
        {
            return values.Max();
        }

        // =======================================================
        // Distance

        public static double Distance(DoublePoint p1, DoublePoint p2)
        {
            return Distance(p1.X, p1.Y, p2.X, p2.Y);
        }

        public static double Distance(double x1, double y1, double x2, double y2)
        {
            // Distance is computed on the difference vector, so the argument order does not change
            // the result.
            return Distance(x2 - x1, y2 - y1);
        }

        public static double Distance(double x, double y)
        {
            return new Vector2D(x, y).Length;
        }

        // =======================================================

        public static T InRange<T>(T min, T max, T value) where T : IComparable<T>
        {
            // Reversed bounds are swapped first. For example, InRange(10, 0, 15) becomes
            // InRange(0, 10, 15) and returns 10.
            if (min.CompareTo(max) > 0)
                return InRange(max, min, value);
            if (value.CompareTo(max) > 0)
                return max;
            if (value.CompareTo(min) < 0)
                return min;
            return value;
        }

        // =======================================================

        public static ICollection2<T> CollectionToSCCollection<T>(IManager manager, ICollection<T> items) where T : ICollectable
        {
            // Items are added one by one in the enumeration order of the source; the collection
            // itself is built with the manager's Order.
            Collections.Collections<T> collection = new Collections.Collections<T>(manager.Order);
            foreach (T item in items)
                collection.Add(item);
            return collection;
        }

        public static bool IsNaN(params double[] values)
        {
            // Returns true for infinities as well as NaN, and false for an empty argument list.
            return (
                values.Any(v => Double.IsNaN(v)) ||
                values.Any(v => Double.IsInfinity(v))
            );
        }

        // =======================================================

        public static bool IsEqual(double v1, double v2, double precision = 0.001)
        {
            // The comparison is strictly less than the tolerance, so with the default 0.001, 1.0
            // and 1.0005 are equal but 1.0 and 1.002 are not.
            return (Math.Abs(v1 - v2) < precision);
        }
    }
}
