/*
 * Adjusts a path-fitting group by dragging. After the drag threshold, every move sets the group's
 * FittingPosition to the raw pointer position and refreshes the selection. Start and end messages
 * bracket the drag, and a click without movement is forwarded to the figure as a left-button-up.
 */
using ScanCanvas.Structures;
using ScanCanvas.Group;
using ScanCanvas.Misc;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Selection;

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// パスフィッティングの調整
    /// </summary>
    public class PathFittingDragDropAction : BaseDragDropAction, IDragDropAction
    {
        PathFittingGroup Group;

        public PathFittingDragDropAction(Manager man, IScanCanvasObject obj)
        {
            this.manager = man;
            this.SCObject = obj;
            this.SnapTarget = this.manager.SelectionManager.SelectionGroup;

            // SCObject は、FittingPoint または パスフィッティンググループ
            this.Group = this.SCObject as PathFittingGroup ?? this.SCObject.Parent as PathFittingGroup;
        }

        public void OnDragBegin(double x, double y)
        {
            // The angle is reset as soon as the drag begins, even if the pointer never moves far
            // enough to start it.
            this.Group.ResetAngle();
        }

        public void OnDragEnd()
        {
            if (!IsDragStart && !IsMouseMoved)
                this.SCObject.GetFigure()?.OnMouseLeftButtonUp(null, null);

            if (this.IsDragStart)
            {
                // 移動終了
                var msg = new SCObjectMessage_MoveEnd(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }
        }

        public void OnMouseMove(double x, double y, double dx, double dy)
        {
            if (!IsDragStart)
            {
                this.DragStartWhenMove(dx, dy);
                if (!this.IsDragStart)
                    return;
                // 移動開始
                var msg = new SCObjectMessage_MoveStart(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }

            // The pointer is used unsnapped; no grid or size limits apply here.
            this.Group.FittingPosition = new DoublePoint(x, y);

            this.manager.SelectionManager.Update();
        }

        protected override bool CanChange()
        {
            return CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation.Move);
        }
    }
}
