namespace ScanCanvas.Geometry
{
	public enum FillRule
	{
		/// <summary>
		/// パスに含まれるかどうかを、パスとの交点の数の偶奇で判断する。
		/// 計算が少ないため、処理が速い。
		/// </summary>
		EvenOdd,

		/// <summary>
		/// パスに含まれるかどうかを、パスとの交点の数の零かどうかで判断する。
		/// 計算が多いため、処理は遅い。
		/// </summary>
		Nonzero,
		/// <summary>
		/// An alias with the same value, so either spelling compares equal.
		/// </summary>
		NonZero = Nonzero,
	}
}
