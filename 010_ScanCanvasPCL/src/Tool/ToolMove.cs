/*
 * Pans the view by dragging. The scroll position is saved on press. Each captured move then
 * scrolls to that position plus how far the pointer has moved back from the press point.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// 移動ツール
    /// </summary>
    public class ToolMove : ToolNeedKeyboardBase
    {
        private DoublePoint mScrollViewPos;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolMove(IToolManager owner) : base(owner)
        {
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "Move";
        }

        /// <summary>
        /// マウスLを押下した時の動作
        /// </summary>
        protected override void DoMouseLDown()
        {
            mScrollViewPos = Manager.CanvasManager.ScrollView.Position;
        }

        /// <summary>
        /// マウスを移動させた時の動作
        /// </summary>
        protected override void DoMouseMove()
        {
            if (!Capturing)
            {
                return;
            }

            // For example, pressed at (100,100) with scroll (0,0), then moved to (80,90), gives
            // (20,10). Dragging left and up scrolls right and down.
            var p = MouseDownedPos;
            p.SubXY(MouseEventArgs.GlobalPosition);
            p.AddXY(mScrollViewPos);

            Manager.CanvasManager.ScrollView.ScrollXY(p.X, p.Y);
        }
    }
}
