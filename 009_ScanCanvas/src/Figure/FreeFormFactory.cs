/*
 * Maps the factory interface to concrete classes: selection frames, free-form element frames and
 * background images. Each call constructs a new instance directly from its arguments, with no
 * caching or reuse.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Selection;

namespace ScanCanvas.Figure
{
	/// <summary>
	/// 自由図形系のインスタンス生成をこのクラスに集中させるためにファクトリを提供している。
	/// </summary>
	public class FreeFormFactory : IFreeFormFactory
	{
		/// <summary>
		/// 自由図形選択枠生成
		/// </summary>
		/// <param name="scobject">図形本体</param>
		/// <param name="canvasContainer">選択枠Canvasのコンテナ</param>
		/// <returns>生成された選択枠表示用挙動トライトを持つ選択枠用Canvas</returns>
		public IUISelectionFrame CreateSelectionFrame(IScanCanvasObject scobject, ISelectionCanvasContainer canvasContainer)
		{
			return new UISelectionFrame(scobject, canvasContainer);
		}

		/// <summary>
		/// 自由図形要素フレーム生成
		/// </summary>
		/// <param name="freeForm">図形本体</param>
		/// <param name="canvasContainer">選択枠Canvasのコンテナ</param>
		/// <returns>生成された自由図形要素の選択枠Canvas</returns>
		public IUIFreeFormElementFrame CreateElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvasContainer)
		{
			return new UIFreeFormElementFrame(freeForm, canvasContainer);
        }

        /// <summary>
        /// バックグラウンド画像生成
        /// </summary>
        public IBackgroundImage CreateBackgroundImage(byte[] imageData)
        {
            // The returned image decodes its pixel size lazily, on the first size request.
            return new BackgroundImage(imageData);
        }
    }
}
