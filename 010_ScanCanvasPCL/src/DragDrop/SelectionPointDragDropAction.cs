/*
 * Resizes the selected object by dragging one of its handles, whose side is kept in pointPosition.
 * After the drag threshold, each move grid-snaps the pointer for that handle and applies the
 * maximum and then minimum size limits when the frame has them. It then computes a new size and
 * stretches the object with the opposite handle as anchor. Dragging past the anchor makes a
 * dimension negative, and the handle is flipped on that axis so later moves act as the mirrored
 * handle. The stretch is bracketed by begin and end calls, messages and a resize tooltip that is
 * shown, updated and removed.
 */
using System.Collections.Generic;
using ScanCanvas.Structures;
using ScanCanvas.Group;
using ScanCanvas.Geometry;
using ScanCanvas.Selection;
using ScanCanvas.Misc;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.InputDevices;
using ScanCanvas.ImageTrace;

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// セレクションポイントをドラッグしてのオぶじぇくとの変形
    /// </summary>
    public class SelectionPointDragDropAction : BaseDragDropAction, IDragDropAction
    {
        /// <summary>
        /// Mutable: it changes whenever the drag crosses the anchor on an axis.
        /// </summary>
        PointPosition pointPosition;

        public SelectionPointDragDropAction(Manager man, IScanCanvasObject obj, PointPosition pos)
        {
            this.manager = man;
            this.SCObject = obj;
            this.pointPosition = pos;
            this.SnapTarget = this.manager.SelectionManager.SelectionGroup;
        }

        public void OnDragBegin(double x, double y)
        {
            if (this.SCObject is IMultipleObjects)
            {
                this.HideSelectionFrameWhenMulipleSelection();
            }

            manager.SelectionManager.ResizeToolTip.Show();
        }

        public void OnDragEnd()
        {
            // A free form ends its stretch even when the drag never started; multiple selections
            // also refresh the group's items and re-show the frame.
            var multiObj = (this.SCObject as IMultipleObjects);
            (this.SCObject as BaseFreeForm)?.EndStretch();
            
            if (multiObj != null)
            {
                multiObj.EndStretch();
                this.UpdateSelectionGroup();
                this.ShowSelectionFrameWhenMulipleSelection();
            }

            if (this.IsDragStart)
            {
                // 変形OK
                var msg = new SCObjectMessage_StretchEnd(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }
            manager.SelectionManager.ResizeToolTip.Remove();
        }

        void UpdateSelectionGroup()
        {
            manager.SelectionManager.SelectionGroup.UpdateItems();
            manager.SelectionManager.Update();
        }

        void StretchByMouseMove(IScanCanvasObject obj, double x, double y)
        {
            if (obj == null)
                return;

            var size = obj.StretchSizeByMoveSelectionPoint(x, y, pointPosition);
            // The opposite side is the anchor, so it stays fixed while the dragged side follows
            // the pointer.
            obj.StretchBySize(size.W, size.H, pointPosition.OppositeSide(), UnitConverter.Unit.sc);

            // Example: dragging the right handle left past the left edge gives a negative W, so
            // the handle becomes the left one on X for following moves.
            if (size.W < 0) pointPosition = pointPosition.OppositeSide(Orientation.X);
            if (size.H < 0) pointPosition = pointPosition.OppositeSide(Orientation.Y);
        }

        public void OnMouseMove(double x, double y, double dx, double dy)
        {
            if (!IsDragStart)
            {
                this.DragStartWhenMove(dx, dy);
                if (!this.IsDragStart)
                    return;
                // 変形開始
                (this.SCObject as BaseFreeForm)?.BeginStretch();
                (this.SCObject as IMultipleObjects)?.BeginStretch();
                var msg = new SCObjectMessage_StretchStart(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }

            CalcGridSnapStretch(ref x, ref y, SCObject, pointPosition);

            // SelectionFrame is used without a null check here, so it must exist during this drag.
            if (manager.SelectionManager.SelectionFrame.IsLimitedSize)
            {
                var selectionFrame = manager.SelectionManager.SelectionFrame;
                var myRect = selectionFrame.RotatedRect.Rect;
                var point = selectionFrame.RangeOfMaxSize.GetPointWithinRange(x, y, myRect, this.pointPosition);
                // The point is limited to the maximum size first, then pushed out to the minimum
                // size if it fell below it.
                point = ImageTraceUtils.GetLimitedMinSizePoint(myRect, selectionFrame.RangeOfMinSize, point, this.pointPosition);
                x = point.X;
                y = point.Y;
            }
            StretchByMouseMove(SCObject, x, y);

            // Posted on every move, so listeners see each intermediate size, not only the final
            // one.
            this.manager.SelectionManager.SelectionGroup.PostChangeProperty(ChangePropOperation.Stretch);

            this.manager.SelectionManager.Update();
            this.manager.SelectionManager.ResizeToolTip.Update();
        }

        protected override bool CanChange()
        {
            return CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation.Stretch);
        }
    }
}
