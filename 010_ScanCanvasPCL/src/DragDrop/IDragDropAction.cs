/*
 * Drag action contract with begin, mouse-move and end callbacks; the moved object is exposed as
 * SCObject.
 */
using ScanCanvas;

namespace ScanCanvas.DragDrop
{
	/// <summary>
	/// ドラッグ開始～終了までの処理の内容（アクション）を持つプロパティを定めます。
	/// </summary>
	public interface IDragDropAction
	{
		IScanCanvasObject SCObject { get; }

		bool IsDragStart { get; }
		void OnDragBegin(double x, double y);
		void OnDragEnd();
		void OnMouseMove(double x, double y, double dx, double dy);
	}
}
