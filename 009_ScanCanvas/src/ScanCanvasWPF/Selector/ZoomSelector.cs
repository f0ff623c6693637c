/*
 * Runs a drag-to-zoom selection. Starting it sends a zoom-start message; ending it zooms the
 * canvas into the dragged rectangle and then sends a zoom-end message.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ScanCanvas.Selection
{
    // 矩形(実体ではない)選択操作
    public class ZoomSelector : SelectorBase
    {
        public ZoomSelector(SelectionCanvasContainer container, Panel canvasView, Panel selectionCanvas, Shape selectingRect)
            : base(container, canvasView, selectionCanvas, selectingRect)
        {
        }

        protected override void DoStart()
        {
            this.Container.Owner.Owner.MessageCenter.Send(new CanvasMessage_ZoomStart());
        }

        protected override void DoEnd(Rect rect)
        {
            // Both the zoom and the end message are skipped when IsStart is false.
            if (this.IsStart)
            {
                this.Container.Owner.ZoomInOnRect(rect);
                this.Container.Owner.Owner.MessageCenter.Send(new CanvasMessage_ZoomEnd());
            }
        }
    }
}
