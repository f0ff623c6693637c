/*
 * Canvas contract for drags. BeginDrag takes the start point, an IDragDropAction and a
 * TopCanvasDragType, EndDrag closes the drag, and Dragging and DragType expose the current state.
 */
using ScanCanvas.DragDrop;
using System.Collections.Generic;

namespace ScanCanvas.Canvas
{
	public interface ITopCanvasContainer
		: ICanvasContainer, IPanelWrapper, IShapeOperatorCanvas, ICollection<IFigure>
	{
		bool Dragging { get; }
		TopCanvasDragType DragType { get; }

		void BeginDrag(double x, double y, IDragDropAction dragDropAction, TopCanvasDragType type);
		void EndDrag();
	}

	public enum TopCanvasDragType
	{
		None,
		FreeForm,
		SelectionPoint,
		MoveArea,
		RotatePoint,
		ElementPoint,
	}
}
