using System;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// スキャンキャンバスポイントに関するユーティリティクラス
    /// </summary>
	public static class PointUtil
	{
		/// <summary>
		/// 変換
		/// </summary>
		/// <param name="point">ポイント</param>
		/// <returns>ポイント</returns>
		public static Structures.Point ToPoint(System.Windows.Point point)
		{
			// Math.Round rounds halves to even by default, so 2.5 becomes 2 and 3.5 becomes 4.
			return new Structures.Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
		}
		/// <summary>
		/// 変換
		/// </summary>
		/// <param name="point">ポイント</param>
		/// <returns>ポイント</returns>
		public static System.Windows.Point ToPoint(Structures.Point point)
		{
			// Converting int to double loses nothing.
			return new System.Windows.Point(point.X, point.Y);
		}
	}
}
