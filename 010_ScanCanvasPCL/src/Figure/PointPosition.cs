/*
 * Values run down the left column (0 to 2), then top and bottom centre (3 to 4), then down the
 * right column (5 to 7).
 */
namespace ScanCanvas.Figure
{
	/// <summary>
	/// 画像の幅・高さを変更する箇所を決めるポイント。
	/// 歪み付きポイント変更の処理には使用していない。
	/// </summary>
	public enum PointPosition
	{
		TopLeft, //左上隅
		CenterLeft, //左端中央の縦方向への拡縮ポイント
		BottomLeft, //左下隅
		TopCenter,  //上部中央の横方向への拡縮ポイント
		BottomCenter,  //下部中央の横方向への拡縮ポイント
		TopRight,  //右上隅
		CenterRight,  //右端中央の縦方向への拡縮ポイント
		BottomRight, //右下隅
		/// <summary>
		/// Aliases only rename values, so a switch cannot list an alias beside its target.
		/// </summary>
		LeftTop = TopLeft,
		Top = TopCenter, RightTop = TopRight, Right = CenterRight, RightBottom = BottomRight, Bottom = BottomCenter, LeftBottom = BottomLeft, Left = CenterLeft,
		CenterTop = TopCenter, CenterBottom = BottomCenter, LeftCenter = CenterLeft, RightCenter = CenterRight,
		UpperLeft = TopLeft, UpperCenter = TopCenter, UpperRight = TopRight, MiddleLeft = CenterLeft, MiddleRight = CenterRight, DownLeft = BottomLeft, DownCenter = BottomCenter, DownRight = BottomRight,
	}
}
