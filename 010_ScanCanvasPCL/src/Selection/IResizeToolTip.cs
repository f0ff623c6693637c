using System;

namespace ScanCanvas.Selection
{
	public interface IResizeToolTip
	{
		/// <summary>
		/// 表示・非表示
		/// </summary>
		/// <value><c>true</c> if is visible; otherwise, <c>false</c>.</value>
		bool IsVisible { get; set; }
		/// <summary>
		/// Colors are held as long values, like the other color settings.
		/// </summary>
		long Background { get; set; }
		long Foreground { get; set; }

		/// <summary>
		/// 値を表示する場合テキスト追加
		/// </summary>
		/// <param name="text"></param>
		void AddText(Func<string> text);
		/// <summary>
		/// 追加された文字列をクリアする
		/// </summary>
		void Clear();
		void Show();
		/// <summary>
		/// 表示現在値に更新する
		/// </summary>
		void Update();
		/// <summary>
		/// 図面から削除するとき
		/// </summary>
		void Remove();
	}
}
