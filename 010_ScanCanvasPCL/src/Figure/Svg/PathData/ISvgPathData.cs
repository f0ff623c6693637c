namespace ScanCanvas.Figure.Svg.PathData
{
	/// <summary>
	/// SVGパスを複雑（であろう）な操作をする時に必要なかもしれない情報を吐くよう定義する。
	/// ここではパスコマンド（M, L, C, Zなど）単位で情報を扱う。
	/// </summary>
	public interface ISvgPathData
	{
		/// <summary>
		/// 描けない要素を取り除いて返す。
		/// </summary>
		ISvgPathData[] RemoveBlank();

		/// <summary>
		/// もう一段階、細かくコマンドで分割して返す。たとえばM0,0 10,10はM0,0、L10,10に割る。
		/// </summary>
		ISvgPathData[] Ungroup();
	}
}
