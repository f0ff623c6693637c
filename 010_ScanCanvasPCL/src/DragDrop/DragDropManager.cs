/*
 * Starts and ends drags on the top canvas. Each Begin method builds the matching drag action for
 * the object and hands it, with a drag type, to the ITopCanvasContainer. EndDrag tells the
 * container to stop. The actions receive the shared Manager, through which a refused drag comes
 * back here to be ended.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Figure;

namespace ScanCanvas.DragDrop
{
    public class DragDropManager : IDragDropManager
    {
        /// <summary>
        /// Scaled distance the pointer must travel before a drag starts; it is compared with the
        /// distance accumulated in BaseDragDropAction.
        /// </summary>
        public const double DragDistance = 5;
        public const double SnapDistance = 8;

        ITopCanvasContainer canvasTop;
        Manager manager;

        public DragDropManager(ITopCanvasContainer canvasContainer, Manager man)
        {
            this.canvasTop = canvasContainer;
            this.manager = man;
        }

        public void BeginDragFreeForm(double x, double y, IScanCanvasObject obj)
        {
            this.canvasTop.BeginDrag(x, y, new FreeFormDragDropAction(this.manager, obj), TopCanvasDragType.FreeForm);
        }

        public void BeginDragMoveArea(double x, double y, IScanCanvasObject obj)
        {
            this.canvasTop.BeginDrag(x, y, new MoveAreaDragDropAction(this.manager, obj), TopCanvasDragType.MoveArea);
        }

        public void BeginDragSelectionPoint(double x, double y, IScanCanvasObject obj, PointPosition pos)
        {
            this.canvasTop.BeginDrag(x, y, new SelectionPointDragDropAction(this.manager, obj, pos), TopCanvasDragType.SelectionPoint);
        }

        public void BeginDragRotationPoint(double x, double y, IScanCanvasObject obj)
        {
            this.canvasTop.BeginDrag(x, y, new RotationPointDragDropAction(this.manager, obj), TopCanvasDragType.RotatePoint);
        }

        public void BeginDragPathFittingPoint(double x, double y, IScanCanvasObject obj)
        {
            // Path-fitting drags use their own action but the FreeForm drag type.
            this.canvasTop.BeginDrag(x, y, new PathFittingDragDropAction(this.manager, obj), TopCanvasDragType.FreeForm);
        }

        public void BeginDragElementPoint(double x, double y)
        {
            // Element point drags carry no object; the action works from the Manager alone.
            this.canvasTop.BeginDrag(x, y, new ElementPointDragDropAction(this.manager), TopCanvasDragType.ElementPoint);
        }

        public void EndDrag()
        {
            this.canvasTop.EndDrag();
        }
    }    
}
