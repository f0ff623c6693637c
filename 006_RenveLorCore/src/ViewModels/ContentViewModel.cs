using MvvmCross.Core.ViewModels;
using RenveLor.Core.DisplayObjects;
using TORMENEX.Core.Model;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// テキスト表示ビューモデル
	/// </summary>
	public class ContentViewModel : MvxViewModel
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ContentViewModel (string text = "")
		{
			// Without an argument Text starts empty, not null; a passed null is stored unchanged.
			this.Text = text;
		}

		/// <summary>
		/// Text
		/// </summary>
		/// <value>The text.</value>
		public string Text { get; set; }
	}
}
