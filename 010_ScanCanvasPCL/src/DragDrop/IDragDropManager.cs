/*
 * Starts a drag on each kind of grabbed target, such as a free form, a selection point picked by
 * PointPosition, or the move area. One EndDrag is declared for all of them.
 */
using ScanCanvas.Figure;

namespace ScanCanvas.DragDrop
{
	public interface IDragDropManager
	{
		void BeginDragFreeForm(double x, double y, IScanCanvasObject obj);
		void BeginDragSelectionPoint(double x, double y, IScanCanvasObject obj, PointPosition pos);
		void BeginDragMoveArea(double x, double y, IScanCanvasObject obj);
		void BeginDragRotationPoint(double x, double y, IScanCanvasObject obj);
		void BeginDragPathFittingPoint(double x, double y, IScanCanvasObject obj);
		void BeginDragElementPoint(double x, double y);

		void EndDrag();
	}
}
