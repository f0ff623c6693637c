/*
 * Holds the parameters of an elliptical arc from Start to End: the two radii, the x-axis rotation,
 * the large-arc choice and the sweep direction, kept as float while the endpoints stay
 * DoublePoint.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// 楕円弧を描くセグメント
    /// </summary>
    public sealed class SvgArcSegment : SvgPathSegment
    {
        public float RadiusX { get; set; }

        public float RadiusY { get; set; }

        /// <summary>
        /// x軸の回転角度(度)
        /// </summary>
        public float Angle { get; set; }

        public SvgArcSize Size { get; set; }

        public SvgArcSweep Sweep { get; set; }

        /// <summary>
        /// SvgPathBuilder passes radii already made non-negative with Math.Abs.
        /// </summary>
        public SvgArcSegment(DoublePoint start, float radiusX, float radiusY, float angle, SvgArcSize size, SvgArcSweep sweep, DoublePoint end)
        {
            this.Start = start;
            this.RadiusX = radiusX;
            this.RadiusY = radiusY;
            this.Angle = angle;
            this.Size = size;
            this.Sweep = sweep;
            this.End = end;
        }
    }
}
