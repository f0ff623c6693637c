/*
 * Moves the selection group to follow the pointer. OnDragBegin records the pointer, the group's
 * rotated bounds and the top-left of its move bounds. Each OnMouseMove takes the total pointer
 * offset since drag start and grid-snaps it. It then clamps it to the size limit and restricts it
 * to one axis when the straight-line modifier is active. The group is placed absolutely at its
 * start top-left plus that offset. BeginDragDropMoving and EndDragDropMoving bracket the drag on
 * the selection group, and start and end messages are sent only once the threshold is passed.
 */
using System;
using ScanCanvas.Structures;
using ScanCanvas.Group;
using ScanCanvas.Selection;
using ScanCanvas.Misc;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Geometry;
using ScanCanvas.DragDrop;
using ScanCanvas.ImageTrace;
using ScanCanvas.InputDevices;

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// オブジェクトを自由な方向に移動
    /// ・グリッドスナップが有効な場合はグリッドスナップを行う
    /// ・移動先に図面があれば図面にスナップ
    /// </summary>
    public class FreeFormDragDropAction : BaseDragDropAction, IDragDropAction
    {
        // ドラッグ移動前の座標
        double dragStartX;
        double dragStartY;

        /// <summary>
        /// prevRect is refreshed after every move and is what grid snapping measures against.
        /// </summary>
        Rect startRect;
        Rect prevRect;
        DoublePoint startPosForMove;

        public FreeFormDragDropAction(Manager man, IScanCanvasObject obj)
        {
            this.manager = man;
            this.SCObject = obj;
            this.SnapTarget = this.manager.SelectionManager.SelectionGroup;
        }

        public void OnDragBegin(double x, double y)
        {
            dragStartX = x;
            dragStartY = y;
            
            this.prevRect = this.startRect = this.SnapTarget.ObjFrame.RotatedBounds.Rect;
            this.startPosForMove= (this.SnapTarget as SelectionGroup).BoundsForMove().TopLeft;
        }

        public virtual void OnDragEnd()
        {
            this.manager.SelectionManager.SelectionGroup.EndDragDropMoving();
            
            // A click with no movement is forwarded to the figure as a left-button-up with null
            // arguments.
            if (!IsDragStart && !IsMouseMoved)
                this.SCObject.GetFigure()?.OnMouseLeftButtonUp(null, null);

            if (this.IsDragStart)
            {
                // 移動終了
                var msg = new SCObjectMessage_MoveEnd(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }
        }

        public virtual void OnMouseMove(double x, double y, double dx, double dy)
        {
            if (!IsDragStart)
            {
                this.DragStartWhenMove(dx, dy);
                if (!this.IsDragStart)
                    return;
                // 移動開始
                manager.SelectionManager.SelectionGroup.BeginDragDropMoving();
                var msg = new SCObjectMessage_MoveStart(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }
            
            // How far the group has already moved; it is removed before snapping and added back
            // after. Example: start left 100 and current left 120 give fixDx 20, so a pointer 35
            // right of its start yields 15 for the snap step and 35 again afterwards.
            double fixDx = this.prevRect.Left - startRect.Left;
            double fixDy = this.prevRect.Top - startRect.Top;
            
            dx = x - this.dragStartX - fixDx;
            dy = y - this.dragStartY - fixDy;

            CalcGridSnap(ref dx, ref dy, prevRect);

            dx += fixDx;
            dy += fixDy;

            var selectionFrame = this.manager.SelectionManager.SelectionFrame;
            if (selectionFrame != null && selectionFrame.IsLimitedSize)
            {
                var rangeOfMaxSize = selectionFrame.RangeOfMaxSize;
                // The width and height returned here are used directly as the clamped offsets.
                var resizeSize = rangeOfMaxSize.GetSizeWithinRange(startRect, dx, dy);
                dx = resizeSize.W;
                dy = resizeSize.H;
            }

            // 直線
            if (manager.ModifierKeyDragConfig.IsMatch(DragCondition.Straight))
            {
                // Keeps only the larger axis; when both are equal, dx is the one zeroed.
                if (Math.Abs(dx) > Math.Abs(dy)) dy = 0;
                else dx = 0;
            }

            // Positioning from the start point plus the total offset, rather than adding per-event
            // deltas, makes each move independent of earlier events.
            this.SnapTarget.Move(startPosForMove.X + dx, startPosForMove.Y + dy, ScanCanvas.Geometry.UnitConverter.Unit.sc);
                
            prevRect = SnapTarget.ObjFrame.RotatedBounds.Rect;

            this.manager.SelectionManager.Update();
        }

        protected override bool CanChange()
        {
            return CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation.Move);
        }
    }
}
