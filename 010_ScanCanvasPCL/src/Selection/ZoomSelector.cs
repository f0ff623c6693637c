/*
 * A drag selector for zooming. Crossing the drag threshold sends a zoom-start message. Ending a
 * real drag zooms the canvas to the dragged rectangle and sends a zoom-end message. A plain click
 * does neither.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Messages;
using ScanCanvas.Misc;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
    public class ZoomSelector : SelectorBase
    {
        
        public ZoomSelector(ISelectionCanvasContainer container)
            : base(container)
        {
        }

        protected override void DoStart()
        {
            Container.Owner.Owner.MessageCenter.Send(new CanvasMessage_ZoomStart());
        }

        protected override void DoEnd(Rect rect)
        {
            if (IsStart) {
                //ズームプレビュー
                Container.Owner.ZoomInOnRect(rect);
                Container.Owner.Owner.MessageCenter.Send(new CanvasMessage_ZoomEnd());
            }
        }
    }
}
