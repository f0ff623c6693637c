using ScanCanvas.Structures;

namespace ScanCanvas
{
	public interface ISelectorForTool
	{
		/// <summary>
		/// The calling order is Start, then any number of Update calls, then End.
		/// </summary>
		bool IsStart { get; }

		/// <summary>
		/// 範囲選択開始
		/// </summary>
		/// <param name="pos">ツールチップ表示位置補正用の座標</param>
		void Start(DoublePoint pos);

		/// <summary>
		/// 範囲選択更新
		/// </summary>
		/// <param name="pos">ツールチップ表示位置補正用の座標</param>
		void Update(DoublePoint pos);

		/// <summary>
		/// 範囲選択終了
		/// </summary>
		void End();
	}
}
