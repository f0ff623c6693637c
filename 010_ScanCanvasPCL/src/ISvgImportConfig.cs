namespace ScanCanvas
{
	/// <summary>
	/// メーカーごとに変更点を集約するためのインターフェース。
	/// </summary>
	public interface ISvgImportConfig
	{
		/// <summary>
		/// 存在しない書体名から対応不可な書体名のSVGを読み込む際、テキストオブジェクト化可能か。
		/// </summary>
		bool CanCreateTextObject(string fontFamily);
	}
}
