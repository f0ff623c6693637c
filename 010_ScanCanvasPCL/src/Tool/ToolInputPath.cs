/*
 * Builds paths by passing every mouse event straight to a PathFigureCreator. Moves are forwarded
 * even without a drag, so the creator sees hover positions between clicks. Capture is kept while
 * the figure has begun, so one path can span several clicks. When modifier keys change, the last
 * move is replayed with its saved select position, letting the creator react without the mouse
 * moving.
 */
using ScanCanvas.FigureCreator;
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// パスを作成するクラス
    /// </summary>
    public class ToolInputPath : ToolNeedKeyboardBase
    {
        /// <summary>
        /// 図形作成
        /// </summary>
        public PathFigureCreator FigureCreator { get; private set; }

        /// <summary>
        /// Select position from the latest move, saved so a modifier-key change can replay it.
        /// </summary>
        private DoublePoint mSelectPosition;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolInputPath(IToolManager owner) : base(owner)
        {
            FigureCreator = new PathFigureCreator(Manager.CanvasManager);
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "InputPath";
        }

        /// <summary>
        /// マウスLを押下した時の動作
        /// </summary>
        protected override void DoMouseLDown()
        {
            base.DoMouseLDown();

            FigureCreator.MouseDown(MouseEventArgs);
        }

        /// <summary>
        /// マウスLを解放した時の動作
        /// </summary>
        protected override void DoMouseLUp()
        {
            base.DoMouseLUp();

            FigureCreator.MouseUp(MouseEventArgs);
        }

        /// <summary>
        /// マウスを移動させた時の動作
        /// </summary>
        protected override void DoMouseMove()
        {
            mSelectPosition = MouseEventArgs.SelectPosition;

            base.DoMouseMove();

            FigureCreator.MouseMove(MouseEventArgs);
        }

        /// <summary>
        /// ダブルクリックされたときの動作
        /// </summary>
        protected override void DoMouseDoubleClick()
        {
            base.DoMouseDoubleClick();

            FigureCreator.MouseDoubleClick(MouseEventArgs);
        }

        /// <summary>
        /// ModifierKeysが変更された時
        /// </summary>
        protected override void ChangedModifierKeys()
        {
            // No mouse event has been seen yet, so there is nothing to replay.
            if (MouseEventArgs == null)
            {
                return;
            }

            base.ChangedModifierKeys();

            // MouseEventArgs holds the last event of any kind. Its select position is therefore
            // overwritten with the last move's value before replaying it.
            MouseEventArgs.SelectPosition = mSelectPosition;

            FigureCreator.MouseMove(MouseEventArgs);
        }

        /// <summary>
        /// マウスの移動が動作しても良いか
        /// </summary>
        protected override bool CheckMouseMove()
        {
            // Hover moves are always forwarded, not only during a drag.
            return true;
        }

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除するか
        /// </summary>
        protected override bool GetCanClearSelection()
        {
            // While a figure is active, a press outside the range does not clear the selection.
            return !FigureCreator.IsActive;
        }

        /// <summary>
        /// キャプチャ状態を解除できるか
        /// </summary>
        protected override bool CanReleaseCaptureMouse()
        {
            // Capture stays on after a release while the figure has begun.
            return !FigureCreator.Began;
        }

        /// <summary>
        /// ツールから切り替わる時に呼ばれる
        /// </summary>
        public override void End()
        {
            base.End();
            FigureCreator.Final();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            base.Update();
            FigureCreator.UpdatePoints();
        }
    }
}
