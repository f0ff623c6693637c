/*
 * Base class for drag actions. It holds the Manager and the dragged object, and treats a drag as
 * started once the scaled lengths of the mouse moves add up to DragDropManager.DragDistance. At
 * that point the subclass's CanChange decides whether the drag goes on. If it does, an undo point
 * is pushed, or, for a FreeFormDragDropAction with the duplicate modifier, the selection is
 * duplicated instead. If it does not, the drag is ended through DragDropManager. The snap helpers
 * forward to the canvas manager of SnapTarget, so subclasses set SnapTarget before calling them.
 */
using MathNet.Spatial.Euclidean;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Geometry;

namespace ScanCanvas.DragDrop
{
    public abstract class BaseDragDropAction
    {
        protected Manager manager;
        Point2D origin = new Point2D(0, 0);
        /// <summary>
        /// Sum of the scaled move lengths since the action was created; it only grows, and it stops
        /// being updated once the drag has started.
        /// </summary>
        double distance;
        public IScanCanvasObject SCObject { get; protected set; }
        protected IScanCanvasObject SnapTarget { get; set; }
        public bool IsDragStart { get; private set; }
        protected bool IsMouseMoved { get; private set; }

        protected abstract bool CanChange();

        /// <summary>
        /// Call this on each move; once IsDragStart is true, later calls return at once. Example:
        /// with Scale 2, each move of (1,1) adds about 2.83, so the second move reaches 5 and
        /// starts the drag.
        /// </summary>
        protected void DragStartWhenMove(double dx, double dy)
        {
            if (IsDragStart)
            {
                return;
            }
            var scale = this.manager.CanvasManager.Scale;
            // ドラッグスタートするまでの距離を表示倍率を考慮して算出
            this.distance += this.origin.DistanceTo(new Point2D(dx * scale, dy * scale));
            // ドラッグスタートするまでの距離を超えたらドラッグスタートにする
            if (this.distance >= DragDropManager.DragDistance)
            {
                // IsMouseMoved becomes true whether or not CanChange allows the change.
                IsMouseMoved = true;
                IsDragStart = this.CanChange();
                if (IsDragStart)
                {
                    if (this is FreeFormDragDropAction && this.manager.ModifierKeyDragConfig.IsMatch(InputDevices.DragCondition.Duplicate))
                    {
                        this.manager.Clipboard.Duplicate(0, 0);
                    }
                    else
                    {
                        this.manager.HistoryManager.PushDo();
                    }
                }
                else
                {
                    this.manager.DragDropManager.EndDrag();
                }
            }
        }

        protected bool CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation op)
        {
            // Result starts as true and the value left after Send is returned, so the answer is
            // true unless a handler of the message sets it to false.
            var msg = new SCObjectMessage_PreviewChangeProperty(null, op) { Result = true };
            this.manager.MessageCenter.Send(msg);
            return msg.Result;
        }

        protected void HideSelectionFrameWhenMulipleSelection()
        {
            this.manager.SelectionManager.HideSelectionFrameWhenMulipleSelection();
        }

        protected void ShowSelectionFrameWhenMulipleSelection()
        {
            this.manager.SelectionManager.ShowSelectionFrameWhenMulipleSelection();
        }

        /// <summary>
        /// Snaps a move of rect by (dx, dy). GridSnap adjusts copies of the left and top edges, and
        /// their difference from the rect's original left and top becomes the new move. With grid
        /// snap off, dx and dy stay as given.
        /// </summary>
        protected void CalcGridSnap(ref double dx, ref double dy, Rect rect)
        {
            if (this.SnapTarget.Manager.CanvasManager.IsGridSnap)
            {
                double left_ = rect.Left;
                double top_ = rect.Top;
                this.SnapTarget.Manager.CanvasManager.GridSnap(ref left_, ref top_, rect, dx, dy);
                dx = left_ - rect.Left;
                dy = top_ - rect.Top;
            }
        }

        protected void CalcGridSnapSimple(ref double x, ref double y)
        {
            this.SnapTarget.Manager.CanvasManager.GridSnapSimple(ref x, ref y);
        }

        protected void CalcGridSnapStretch(ref double x, ref double y, IScanCanvasObject obj, PointPosition pos)
        {
            this.SnapTarget.Manager.CanvasManager.GridSnapStretch(ref x, ref y, obj, pos);
        }
    }
}
