/*
 * Base of the path segments, holding the Start and End points their constructors set, plus a
 * formatter for path-data text.
 */
using ScanCanvas.Structures;
using System.Globalization;
using System.Linq;

namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// パスデータのセグメント
    /// </summary>
    public abstract class SvgPathSegment
    {
        public DoublePoint Start { get; set; }

        public DoublePoint End { get; set; }

        protected SvgPathSegment()
        {
        }

        /// <summary>
        /// コマンドと座標からパスデータの文字列を作る
        /// </summary>
        protected static string ToString(string command, params DoublePoint[] points)
        {
            // For ("L", (1.5, 2), (3, 4)) this gives "L1.5 2 3 4"; invariant culture keeps '.' as
            // the decimal point.
            return command + string.Join(" ", points.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.X, p.Y)));
        }
    }
}
