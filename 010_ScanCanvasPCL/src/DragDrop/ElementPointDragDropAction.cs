/*
 * Drags the selected points of the free-form element being edited. OnDragBegin creates the snap
 * marker and records the pointer. Once the drag threshold is passed, each OnMouseMove grid-snaps
 * the pointer, prefers a nearby snap point, clamps to the size limit, and moves the points by the
 * offset from the position they last reached. It then adds that offset to mX/mY, so every move is
 * relative to the previous one. OnDragEnd clears the marker and announces the move end. After a
 * plain click it reselects only the dragged point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using ScanCanvas.Collections;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using FCM.Core;
using UC = ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.InputDevices;

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// ElementPoint を移動する時のアクション
    /// </summary>
    public class ElementPointDragDropAction : BaseDragDropAction, IDragDropAction
    {
        /// <summary>
        /// Created in OnDragBegin, so OnMouseMove and OnDragEnd require OnDragBegin to have run
        /// first.
        /// </summary>
        IPathFigureMark mMark;
        /// <summary>
        /// mX/mY hold the canvas position the dragged points currently reflect, not the raw pointer
        /// position.
        /// </summary>
        double mX;
        double mY;

        public ElementPointDragDropAction(Manager man)
        {
            this.manager = man;
            SCObject = manager.ElementManager.FreeForm;
            SnapTarget = manager.SelectionManager.SelectionGroup;
        }
        
        public void OnDragBegin(double x, double y)
        {
            this.mMark = Global.NativeOperator.CreatePathFigureMark(manager);

            this.mX = x;
            this.mY = y;
        }

        public void OnDragEnd()
        {
            mMark.Clear();

            if (this.IsDragStart)
            {
                // 移動終了
                var msg = new ElementModeMessage_MoveEnd(manager.ElementManager.FreeForm);
                this.manager.MessageCenter.Send(msg);
            }

            // Image-trace edits end here after merging overlapping points, skipping the
            // reselection below.
            if (manager is ImageTraceManager)
            {
                // イメージトレースにスナップすると、結構な数になってしまうので、重なっているものは１つにしておく
                manager.ElementManager.RemoveSamePoints();
                return;
            }

            // 複数選択setを入れている状態のときには
            // dragDrop で selectedSegments に変化が起こっても何もしない。
            bool isMultipleSelectionSetPushed = manager.ElementManager.ElementPointMultipleSelectionConfig.IsKeyPushed(Global.InputDevices.Keyboard);
            // After a real move, or while the multiple-selection key is held, the current point
            // selection is kept.
            if (this.IsDragStart || isMultipleSelectionSetPushed)
            {
                // 移動されたので、ドラッグDropはリセット
                return;
            }

            // 移動してない場合は、選択中のセグメントがあればドラッグしたポイントだけを選択し直す
            if (manager.ElementManager.GetSelectedSegments().Count() > 0)
            {
                // The dragged point is kept before the selection is cleared, so it can be selected
                // again on its own.
                var prevDragingPoint = manager.ElementManager.DraggingPoint;
                
                // 自由図形要素の選択セグメントをクリア
                manager.ElementManager.Frame.ClearSelectionPoint();

                // 新しい DraggingSegments にして、選択状態に追加する。
                manager.ElementManager.Select(prevDragingPoint);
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
                var msg = new ElementModeMessage_MoveStart(manager.ElementManager.FreeForm);
                this.manager.MessageCenter.Send(msg);
            }

            // グリッドスナップ
            if (manager.CanvasManager.IsGridSnap)
            {
                this.CalcGridSnapSimple(ref x, ref y);
            }

            // snap
            if (manager.ElementManager.DraggingPoint.Segments.Points.Count < 1)
            {
                // inner error
                return;
            }

            // クリックしたPointからの移動量
            double nDx = x - this.mX;
            double nDy = y - this.mY;

            // snap points
            var snapper = new PointSnapper(manager);
            var snapped = snapper.GetSnapPoint(x, y, 8);

            if (snapped != null)
            {
                nDx = snapped.Pt.X - this.mX;
                nDy = snapped.Pt.Y - this.mY;
            }

            // リサイズ限界を超えないように調整
            IEnumerable<IUIFreeFormElementPoint> updatedPoints;

            if (manager.ElementManager.IsLimitedSize)
            {
                // The clamp is tested against the raw pointer and overrides an axis only if
                // clamping changed it. Example: a limit of x 200 with the pointer at 230 sets nDx
                // = 200 - mX.
                var nextPos = manager.ElementManager.RangeOfMaxSize.GetPointWithinRange(x, y);

                if (nextPos.X != x) nDx = nextPos.X - this.mX;
                if (nextPos.Y != y) nDy = nextPos.Y - this.mY;
            }

            // 保存してあるそれぞれのセグメントPointに加えてやる
            updatedPoints = manager.ElementManager.MovePointBy(nDx, nDy, UnitConverter.Unit.sc);
            manager.ElementManager.Update(updatedPoints);

            if (snapped != null)
            {
                // mMark
                var screenPos = Global.NativeOperator.CanvasToScreen(this.manager, snapped.Pt.X, snapped.Pt.Y);
                this.mMark.CreateSnapped(screenPos.X, screenPos.Y);
            }
            else
            {
                // mMark
                this.mMark.DeleteSnapped();
            }

            // Adding the applied offset, not the raw pointer, keeps snapped and clamped moves
            // consistent for the next step.
            this.mX += nDx;
            this.mY += nDy;
        }

        protected override bool CanChange()
        {
            // Point dragging is checked as a Stretch operation.
            return CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation.Stretch);
        }
    }
}
