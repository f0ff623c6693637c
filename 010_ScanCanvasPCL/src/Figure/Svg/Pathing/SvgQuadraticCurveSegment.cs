/*
 * Represents a quadratic Bezier segment from Start through one control point to End, which can
 * express itself as an equivalent cubic curve and as SVG path text.
 */
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.Pathing
{
    /// <summary>
    /// 2次ベジエ曲線を描くセグメント
    /// </summary>
    public sealed class SvgQuadraticCurveSegment : SvgPathSegment
	{
        /// <summary>
        /// 制御点
        /// </summary>
        public DoublePoint ControlPoint { get; set; }

        /// <summary>
        /// 1番目のCubic Bezier Curveに変換する際の制御点
        /// </summary>
        public DoublePoint FirstControlPoint
        {
            get
            {
                // The first cubic control point lies two thirds of the way from Start to the
                // quadratic control point. For example, Start (0,0), control (3,6) and End (6,0)
                // give (2,4). The value is recomputed on every read, so changing ControlPoint
                // updates it.
                var x = Start.X + (ControlPoint.X - Start.X) * 2 / 3;
                var y = Start.Y + (ControlPoint.Y - Start.Y) * 2 / 3;
                return new DoublePoint(x, y);
            }
        }

        /// <summary>
        /// 2番目のCubic Bezier Curveに変換する際の制御点
        /// </summary>
        public DoublePoint SecondControlPoint
        {
            get
            {
                // The second cubic control point lies one third of the way from the control point
                // to End, which is the same as two thirds from End toward the control point; the
                // example above gives (4,4).
                var x = ControlPoint.X + (End.X - ControlPoint.X) / 3;
                var y = ControlPoint.Y + (End.Y - ControlPoint.Y) / 3;
                return new DoublePoint(x, y);
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="start">開始位置</param>
        /// <param name="controlPoint">制御点</param>
        /// <param name="end">終了位置</param>
        public SvgQuadraticCurveSegment(DoublePoint start, DoublePoint controlPoint, DoublePoint end)
            : base()
        {
            this.Start = start;
            this.ControlPoint = controlPoint;
            this.End = end;
        }

        /// <summary>
        /// 文字列化
        /// </summary>
        /// <returns>パスデータとしての文字列</returns>
        public override string ToString()
        {
            // Only the Q command, the control point and End are passed; Start is not written.
            return ToString("Q", ControlPoint, End);
        }
	}
}
