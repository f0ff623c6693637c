/*
 * Rotates the selection by dragging a handle around the object's centre, which is captured when
 * the action is built. The angle is the clockwise signed angle from the pointer's offset vector to
 * (0,1), passed through Utils.SnapAngle and applied to the selection group. History recording is
 * suspended for the whole drag and resumed at its end. A modifier-key watcher re-runs Update with
 * the last pointer position, so the rotation can change without the mouse moving.
 */
using MathNet.Spatial.Euclidean;
using ScanCanvas.Collections;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using ScanCanvas.Selection;
using ScanCanvas.Messages;
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using ScanCanvas.InputDevices;

namespace ScanCanvas.DragDrop
{
    /// <summary>
    /// RotationPointの移動によるオブジェクトの回転
    /// </summary>
    public class RotationPointDragDropAction : BaseDragDropAction, IDragDropAction
    {
        /// <summary>
        /// Taken in the constructor, so the pivot stays fixed while the object rotates.
        /// </summary>
        DoublePoint centerPoint;

        double mX;
        double mY;

        /// <summary>
        /// 回転ベクトル
        /// </summary>
        Vector2D v2d = new Vector2D(0, 1);

        public RotationPointDragDropAction(Manager man, IScanCanvasObject obj)
        {
            this.manager = man;
            this.SCObject = obj;
            centerPoint = SCObject.ObjFrame.GetCenterPoint();
        }

        public void OnDragBegin(double x, double y)
        {
            this.HideSelectionFrameWhenMulipleSelection();

            this.mX = x;
            this.mY = y;

            // 回転中の計算回数を減らすために、履歴に登録しない
            // OnDragEnd での EndRotate で再現できる。
            this.manager.HistoryManager.Prohibit(true);

            // ModifierKeysの状態が変化するたびに、回転を更新するイベントを登録
            var keyboard = Global.InputDevices.Keyboard;
            keyboard.StartWatchModifierKeys(() =>
            {
                this.Update();
            });
        }

        public void OnDragEnd()
        {
            this.ShowSelectionFrameWhenMulipleSelection();

            // 変形終了
            (this.SCObject as IMultipleObjects)?.EndRotate();
            (this.SCObject as BaseFreeForm)?.EndRotate();

            // ModifierKeyの監視終了
            Global.InputDevices.Keyboard.EndWatchModifierKeys();
            // カーソルタイプを戻す
            Global.InputDevices.Mouse.Cursor = CursorTypes.None;

            var hasRotated = IsDragStart;
            // Passes whether a rotation actually started, so history is resumed either way with
            // that flag.
            this.manager.HistoryManager.Unprohibit(hasRotated);

            if (hasRotated)
            {
                // 変形終了
                var msg = new SCObjectMessage_RotateEnd(this.SCObject);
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
                // 変形開始
                (this.SCObject as IMultipleObjects)?.BeginRotate();
                (this.SCObject as BaseFreeForm)?.BeginRotate();
                var msg = new SCObjectMessage_RotateStart(this.SCObject);
                this.manager.MessageCenter.Send(msg);
            }

            // Stored first because the modifier-key callback calls Update without coordinates.
            this.mX = x;
            this.mY = y;

            this.Update();
        }

        void Update()
        {
            var p1 = new Vector2D(this.mX - centerPoint.X, this.mY - centerPoint.Y);
            // Clockwise and non-negative, so angles fall in [0,360). Example: pointer at (cx,
            // cy+10) gives p1 = (0,10), parallel to v2d, hence 0 degrees.
            var angle = p1.SignedAngleTo(v2d, true, false);

            var snapped = Utils.SnapAngle(angle.Degrees, 45);

            this.manager.SelectionManager.SelectionGroup.Rotate(snapped);

            this.manager.SelectionManager.Update();
        }

        protected override bool CanChange()
        {
            return CanChangeProperty(SCObjectMessage_PreviewChangeProperty.Operation.Rotate);
        }
    }
}
