using System.Collections.Generic;
using ScanCanvas.DragDrop;

namespace ScanCanvas.Canvas
{
	/// <summary>
	/// An interface for a UI canvas container class that will contain all of our other canvases and the drawing toolbox.
	/// </summary>
	public interface ITopCanvasConatainer : ICanvasContainer, IPanelWrapper, IShapeOperatorCanvas, ICollection<IFigure>
	{
        /// <summary>
        /// Whether we are dragging or not.
        /// </summary>
        bool Dragging { get; }

        /// <summary>
        /// The type of drag we are doing.
        /// </summary>
        TopCanvasDragType DragType { get; }

        /// <summary>
        /// Begin a drag on the given axis.
        /// </summary>
        /// <param name="x">The x coordinate to which to set the center of the canvas when dragging.</param>
        /// <param name="y">The y coordinate to which to set the center of the canvas when dragging.</param>
        /// <param name="dragDropAction">The action to commit when ending the drag.</param>
        /// <param name="type">The type of drag to do.</param>
	    void BeginDrag(double x, double y, IDragDropAction dragDropAction, TopCanvasDragType type);

        /// <summary>
        /// End the drag of the canvas.
        /// </summary>
        void EndDrag();
	}
}
