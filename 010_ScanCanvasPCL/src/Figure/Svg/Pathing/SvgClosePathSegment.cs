/*
 * Built on Z with the current point as Start; SvgPathBuilder then moves its current point to End.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// パスを閉じるセグメント(終了位置はサブパスの開始位置)
    /// </summary>
    public sealed class SvgClosePathSegment : SvgPathSegment
    {
        public SvgClosePathSegment(DoublePoint start, DoublePoint end)
        {
            this.Start = start;
            this.End = end;
        }
    }
}
