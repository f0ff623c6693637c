/*
 * A cubic Bézier from Start to End bent by two control points, which SvgPathBuilder fills from C
 * and S commands.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// 3次ベジエ曲線を描くセグメント
    /// </summary>
    public sealed class SvgCubicCurveSegment : SvgPathSegment
    {
        public DoublePoint FirstControlPoint { get; set; }

        public DoublePoint SecondControlPoint { get; set; }

        /// <summary>
        /// For S, firstControlPoint is the previous curve's reflected second control point, or the
        /// current point.
        /// </summary>
        public SvgCubicCurveSegment(DoublePoint start, DoublePoint firstControlPoint, DoublePoint secondControlPoint, DoublePoint end)
        {
            this.Start = start;
            this.FirstControlPoint = firstControlPoint;
            this.SecondControlPoint = secondControlPoint;
            this.End = end;
        }
    }
}
