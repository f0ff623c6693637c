/*
 * Draws freehand strokes but delays starting a figure. The left press is stored, and the creator
 * only receives it on the first move to a different canvas position. Because of this, a click
 * without movement never creates a figure. Moves, the release and double clicks are passed on only
 * after the start. Both the release and End finalise the figure.
 */
using ScanCanvas.FigureCreator;
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// フリーハンドを作成するツール
    /// </summary>
    public class ToolInputFreeHand : ToolBase
    {
        /// <summary>
        /// True once the stored press has been passed to the creator.
        /// </summary>
        private bool mStarted;
        /// <summary>
        /// The press held back until the pointer actually moves.
        /// </summary>
        private SCMouseEventArgs mDownedEvent;

        /// <summary>
        /// 図形作成
        /// </summary>
        public FreeHandFigureCreator FigureCreator { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolInputFreeHand(IToolManager owner) :
            base(owner, true)
        {
            // Created once, using the manager reached through the owner at construction.
            FigureCreator = new FreeHandFigureCreator(Manager.CanvasManager);
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "InputFreeHand";
        }

        /// <summary>
        /// マウスLを押下した時の動作
        /// </summary>
        protected override void DoMouseLDown()
        {
            base.DoMouseLDown();

            mDownedEvent = MouseEventArgs;
            // Each new press resets the start, so the previous stroke's state does not carry over.
            mStarted = false;
        }

        /// <summary>
        /// マウスLを解放した時の動作
        /// </summary>
        protected override void DoMouseLUp()
        {
            // A click without movement never started a figure, so there is nothing to finish.
            if (!mStarted)
            {
                return;
            }

            base.DoMouseLUp();

            FigureCreator.MouseUp(MouseEventArgs);
            FigureCreator.Final();
        }

        /// <summary>
        /// マウスを移動させた時の動作
        /// </summary>
        protected override void DoMouseMove()
        {
            // Ignores moves before any press and moves that stay at the pressed canvas position.
            if (mDownedEvent == null ||
                MouseEventArgs.CanvasPosition == mDownedEvent.CanvasPosition
            )
            {
                return;
            }

            if (!mStarted)
            {
                mStarted = true;
                // Sends the original press rather than the current event, so the stroke begins
                // where the button went down.
                FigureCreator.MouseDown(mDownedEvent);
            }

            base.DoMouseMove();

            FigureCreator.MouseMove(MouseEventArgs);
        }

        /// <summary>
        /// ダブルクリックされたときの動作
        /// </summary>
        protected override void DoMouseDoubleClick()
        {
            if (!mStarted)
            {
                return;
            }

            base.DoMouseDoubleClick();

            FigureCreator.MouseDoubleClick(MouseEventArgs);
        }

        /// <summary>
        /// ツールから切り替わる時に呼ばれる
        /// </summary>
        public override void End()
        {
            base.End();
            // Finalises any figure still in progress when another tool is chosen.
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
