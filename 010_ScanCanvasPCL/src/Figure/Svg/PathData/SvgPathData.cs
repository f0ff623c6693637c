/*
 * Represents a drawable path made of figures of segments, with the stroke, fill and other
 * attributes from AbstractSvgPathData. RemoveBlank returns a new path without the figures that
 * have no segments, or nothing when no figure is left.
 */
using ScanCanvas.Structures;
using ScanCanvas.Misc;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.Color;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.Pathing;

namespace ScanCanvas.Figure.Svg.PathData
{
    /// <summary>
    /// SVGに対応したパスデータ
    /// </summary>
	public class SvgPathData : AbstractSvgPathData
	{
		/// <summary>
		/// パスのセグメント
		/// </summary>
		public PathSegmentCollections Segments { get; }

        #region 変換

        /// <summary>
		/// パラメータを指定するコンストラクタ
		/// </summary>
		/// <param name="segments">SVGのD属性と同様の内容</param>
		/// <param name="strokeThickness">線の太さ(ミクロン)</param>
		/// <param name="strokeColor">線の色</param>
        /// <param name="fillColor">塗りつぶしの色</param>
		/// <param name="strokeDasharray">点線かどうか</param>
		/// <param name="ss">石の種類</param>
		/// <param name="piercing">ピアス</param>
		/// <param name="cutDrawType">切削か描画か</param>
		/// <param name="needAdjustPosition">位置を調整するか</param>
		/// <param name="lineType">線の種類を表すタグ属性の値</param>
		/// <param name="visible">表示するかどうか(display=noneの場合はfalse)</param>
		public SvgPathData(PathSegmentCollections segments, int strokeThickness, long strokeColor, long fillColor, bool strokeDasharray = false, string ss = "", string piercing = "", LineProperty.CutDrawType cutDrawType = LineProperty.CutDrawType.Cut, bool needAdjustPosition = false, LineProperty.LineType? lineType = null, bool visible = true)
            : base(strokeThickness, strokeColor, fillColor, strokeDasharray, ss, piercing, cutDrawType, needAdjustPosition, lineType, visible)
		{
			this.Segments = segments;
		}

		/// <summary>
		/// SVGの要素情報を指定するコンストラクタ
		/// </summary>
		/// <param name="segments">SVGのD属性と同様の内容</param>
		/// <param name="el"></param>
		public SvgPathData(PathSegmentCollections segments,  SvgElementProperty el) : base(el)
        {
            this.Segments = segments;
        }

        #endregion 変換

        #region IUngroupable

        /// <summary>
        /// 空白を除去する
        /// この要素に位置対象なパスがなければ空の配列を戻す
        /// グループの場合は再帰的に探索する
        /// </summary>
        /// <returns></returns>
        public override ISvgPathData[] RemoveBlank()
        {
            // Works on a new collection built from the current figures, and the result is a new
            // SvgPathData rather than this instance.
            PathSegmentCollections segments = new PathSegmentCollections(this.Segments.Figures);

            // 空の図形を除外する
            for (int i = segments.Count - 1; i >= 0; i--)
            {
                // The loop runs from the last index down, so RemoveAt never shifts figures that
                // have not been checked yet. For example, with figure counts [0, 0, 3], indexes 1
                // and 0 are removed and the three-segment figure remains.
                if (segments.Figures[i].Count == 0)
                {
                    segments.Figures.RemoveAt(i);
                }
            }

            // まだ、線分が１つでもあれば新たにパスデータを作成して返す
            if (segments.Count == 0)
            {
                // A path whose figures are all empty yields an empty array, which containers and
                // SvgPathDataList.RemoveBlank treat as removal.
                return new ISvgPathData[0];
            }


            // The already converted values pass through the explicit-value constructor, so
            // StrokeThickness carries over as well.
            return new ISvgPathData[] { new SvgPathData(segments, this.StrokeThickness, this.StrokeColor, this.FillColor, this.StrokeDasharray, this.StoneSize, this.Piercing, this.CutDrawType, this.NeedAdjustPosition, this.LineType, this.Visible) };
        }
        #endregion IUngroupable
    }
}
