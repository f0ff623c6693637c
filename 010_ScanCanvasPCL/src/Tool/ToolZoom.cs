/*
 * Zoom tool. A left click with no started range multiplies the canvas scale by 1.2, or by 1/1.2
 * with Shift held, around the click point. A drag moves the ZoomSelector, which ToolManager builds
 * for this tool, while the mouse is captured.
 */
using ScanCanvas.Canvas;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// 拡大縮小ツール
    /// </summary>
    public class ToolZoom : ToolNeedKeyboardBase
    {
        /// <summary>
        /// 拡大率を取得する
        /// </summary>
        protected virtual double ZoomDelta
        {
            // Bit 4 of InputDeviceStatus is Shift. For example, 100% becomes 120%, or about 83.3%
            // with Shift.
            get { return (InputDeviceStatus & 4) == 0 ? 1.2 : 1 / 1.2; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolZoom(IToolManager owner) : base(owner)
        {
        }

        /// <summary>
        /// ツール名
        /// </summary>
        protected override string GetName()
        {
            return "Zoom";
        }

        private bool SelectorStarted() => Selector != null && Selector.IsStart;

        /// <summary>
        /// マウスLを押下した時
        /// </summary>
        protected override void DoMouseLDown()
        {
            base.DoMouseLDown();

            Selector?.Start(MouseEventArgs.SelectPosition);
        }

        /// <summary>
        /// マウスを移動させた時
        /// </summary>
        protected override void DoMouseMove()
        {
            base.DoMouseMove();

            if (Manager.CanvasManager.Capturing)
            {
                Selector?.Update(MouseEventArgs.SelectPosition);
            }
        }

        /// <summary>
        /// マウスLを解放した時に呼ばれる
        /// </summary>
        protected override void DoMouseLUp()
        {
            base.DoMouseLUp();

            // Zooms by one step only when the selector reports no started range.
            if (!SelectorStarted())
            {
                DoublePoint rootPosition = MouseEventArgs.RootPosition;
                // The zoomer takes the click position in root coordinates before the scale
                // changes; its Update runs after the change.
                var zoomer = new CanvasSettingOnZoom(Manager.CanvasManager, rootPosition.X, rootPosition.Y);
                Manager.CanvasManager.ScalePercent *= ZoomDelta;
                zoomer.Update();
            }
            // The selector is ended in both cases, before the base handler's EndSelecting drops
            // it.
            Selector?.End();
        }

        /// <summary>
        /// マウスRを押下した時に呼ばれる
        /// </summary>
        protected override void DoMouseRDown()
        {
            if (NeedCapturing &&
                Manager.CanvasManager.Capturing &&
                CanReleaseCaptureMouse()
            )
            {
                Manager.CanvasManager.ReleaseMouse();
            }

            // A right press during a range restarts the selector at the current point and ends it
            // at once.
            if (SelectorStarted())
            {
                Selector.Start(MouseEventArgs.SelectPosition);
                Selector.End();
            }
        }

        /// <summary>
        /// ダブルクリックされた時に呼ばれる
        /// </summary>
        protected override void DoMouseDoubleClick()
        {
            base.DoMouseDoubleClick();
            // A double click closes any started range.
            if (SelectorStarted())
            {
                Selector.End();
            }
        }
    }
}
