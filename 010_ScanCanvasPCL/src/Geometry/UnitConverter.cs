/*
 * Converts lengths between millimetres, inches, pixels and the internal SC unit (1/100 mm) by way
 * of SC. A lazily built table gives the SC per unit, and each unit-based conversion multiplies
 * into SC or divides back out of it. Pixel conversions take a dpi that defaults to 96. The
 * extension class forwards to the same methods.
 */
using MathNet.Spatial.Euclidean;
using System.Collections.Generic;
using ScanCanvas.Structures;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// 単位の変換。SC(ScanCanvas の内部単位)は 1/100 mm。
    /// </summary>
    public static class UnitConverter
    {
        /// <summary>
        /// Every alias shares the value of one of the four base members, so lookups in the SC table
        /// work for any of them.
        /// </summary>
        public enum Unit
        {
            mm,
            inch,
            pixel,
            sc,
            Px = pixel,
            SC = sc, Sc = sc, MM = mm, Mm = mm, Millimeter = mm, MilliMeter = mm, Milli = mm, u_MilliMeter = mm, Inch = inch, Pixel = pixel, Pix = pixel, DPI = mm, Point = mm, Milimeter = mm, Millimeters = mm,
            A4 = mm,
        }

        /// <summary>
        /// 単位付きの2次元の値
        /// </summary>
        public class UnitVec2
        {
            public double X { get; private set; }
            public double Y { get; private set; }
            public Unit Unit { get; private set; }

            public UnitVec2(double x, double y, Unit unit)
            {
                X = x;
                Y = y;
                Unit = unit;
            }

            public UnitVec2(double x, double y) : this(x, y, Unit.mm)
            {
            }
        }

        private const double SC_PER_MM = 100.0;
        private const double MM_PER_INCH = 25.4;
        internal const double DEFAULT_DPI = 96.0;

        private static Dictionary<Unit, double> scPerUnit;

        /// <summary>
        /// 各単位の 1 あたりの SC の表を作る
        /// </summary>
        public static void Init()
        {
            // With these constants, 1 inch is 2540 SC and 1 pixel at 96 dpi is 2540 / 96 ≈ 26.46
            // SC.
            scPerUnit = new Dictionary<Unit, double>
            {
                { Unit.mm, SC_PER_MM },
                { Unit.inch, SC_PER_MM * MM_PER_INCH },
                { Unit.pixel, SC_PER_MM * MM_PER_INCH / DEFAULT_DPI },
                { Unit.sc, 1.0 },
            };
        }

        /// <summary>
        /// Builds the table on first use, so callers need not call Init first. Calling Init again
        /// replaces the table with the same values.
        /// </summary>
        private static double ScPer(Unit unit)
        {
            if (scPerUnit == null)
            {
                Init();
            }
            // Only the four base values are keys; any other Unit value throws
            // KeyNotFoundException.
            return scPerUnit[unit];
        }

        public static double ToSC(double value, Unit unit) => value * ScPer(unit);

        public static double FromSC(double value, Unit unit) => value / ScPer(unit);

        public static double MMToSC(double value) => value * SC_PER_MM;

        public static double SCToMM(double value) => value / SC_PER_MM;

        public static double ToMM(double value, Unit unit) => SCToMM(ToSC(value, unit));

        /// <summary>
        /// 25.4 mm becomes 2540 SC and then 96 pixels at the default dpi.
        /// </summary>
        public static double MMToPixel(double value) => SCToPixel(MMToSC(value));

        public static double InchToPixel(double value) => SCToPixel(ToSC(value, Unit.inch));

        /// <summary>
        /// At 96 dpi, 96 pixels gives 96 × 2540 / 96 = 2540 SC, which is one inch. A higher dpi
        /// gives fewer SC per pixel.
        /// </summary>
        public static double PixelToSC(double value, double dpi = DEFAULT_DPI) => value * SC_PER_MM * MM_PER_INCH / dpi;

        /// <summary>
        /// The size and point overloads always use the default 96 dpi.
        /// </summary>
        public static DoubleSize PixelToSC(DoubleSize size) => new DoubleSize(PixelToSC(size.W), PixelToSC(size.H));

        public static Point2D PixelToSC(Point2D point) => new Point2D(PixelToSC(point.X), PixelToSC(point.Y));

        /// <summary>
        /// This is the inverse of PixelToSC for the same dpi. A dpi of 0 gives 0 here rather than
        /// an exception.
        /// </summary>
        public static double SCToPixel(double value, double dpi = DEFAULT_DPI) => value * dpi / (SC_PER_MM * MM_PER_INCH);

        public static double PixelToDPI96SC(double value) => PixelToSC(value, DEFAULT_DPI);
    }

    /// <summary>
    /// UnitConverter の変換を double の拡張メソッドとして使う
    /// </summary>
    public static class UnitConverterExtensions
    {
        public static double ToSC(this double value, UnitConverter.Unit unit) => UnitConverter.ToSC(value, unit);
        public static double FromSC(this double value, UnitConverter.Unit unit) => UnitConverter.FromSC(value, unit);
        public static double MMToSC(this double value) => UnitConverter.MMToSC(value);
        public static double SCToMM(this double value) => UnitConverter.SCToMM(value);
        public static double PixelToSC(this double value, double dpi = UnitConverter.DEFAULT_DPI) => UnitConverter.PixelToSC(value, dpi);
    }
}
