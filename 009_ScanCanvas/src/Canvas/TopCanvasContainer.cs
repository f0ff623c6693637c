/*
 * Runs one drag at a time on the topmost canvas. BeginDrag ends any running drag, stores the
 * action, the drag kind and the start point, tells the action the drag began, and captures the
 * mouse through Global.NativeOperator. While Dragging is set, the handlers that Init installs turn
 * each mouse move into a canvas position and pass the action both the position and the change
 * since the last one. A left-button release or a direct EndDrag call releases capture and tells
 * the action the drag ended. Init must run before any mouse event can reach these handlers.
 */
using ScanCanvas.DragDrop;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// 最前面のキャンバス。ドラッグ中はマウスを捕まえ、移動と終了をドラッグのアクションに伝える
    /// </summary>
    public class TopCanvasContainer : CanvasContainer, ITopCanvasContainer
    {
        /// <summary>
        /// Set only between BeginDrag and EndDrag and null otherwise, so both handlers check
        /// Dragging before they use it.
        /// </summary>
        private IDragDropAction dragDropAction;
        /// <summary>
        /// Canvas position of the drag start or of the latest move; MouseMove measures its deltas
        /// from here.
        /// </summary>
        private DoublePoint lastPosition;

        public bool Dragging { get; private set; }
        public TopCanvasDragType DragType { get; private set; }

        public TopCanvasContainer(System.Windows.Controls.Canvas canvas) : base(canvas) { }
        public TopCanvasContainer() { }

        public override void Init(object obj)
        {
            base.Init(obj);
            // ドラッグはこのキャンバスの外で押したボタンから始まるので、WPFのイベントを直接受ける
            Container.MouseMove += (sender, e) =>
            {
                if (!Dragging) { return; }
                var position = InputDevices.MouseDevice.CreateMouseArgs(Owner?.Owner, Container, e).CanvasPosition;
                // Deltas are taken from the previous move, not from the start. A move from (10,10)
                // to (13,15) passes 13, 15, 3, 5, and the next move is measured from (13,15).
                dragDropAction.OnMouseMove(position.X, position.Y, position.X - lastPosition.X, position.Y - lastPosition.Y);
                lastPosition = position;
                e.Handled = true;
            };
            Container.MouseLeftButtonUp += (sender, e) =>
            {
                if (!Dragging) { return; }
                EndDrag();
                e.Handled = true;
            };
        }

        /// <summary>
        /// キャンバス上の(x, y)からドラッグを始める
        /// </summary>
        public void BeginDrag(double x, double y, IDragDropAction dragDropAction, TopCanvasDragType type)
        {
            // Ending the current drag first gives the old action its OnDragEnd and releases
            // capture before the fields are overwritten. Otherwise the earlier action would never
            // be told its drag ended.
            EndDrag();
            this.dragDropAction = dragDropAction;
            DragType = type;
            Dragging = true;
            lastPosition = new DoublePoint(x, y);
            dragDropAction.OnDragBegin(x, y);
            Global.NativeOperator.CaptureMouse(this);
        }

        public void EndDrag()
        {
            if (!Dragging) { return; }
            // Dragging is cleared first, so a second EndDrag call returns at once, even one made
            // from inside OnDragEnd.
            Dragging = false;
            DragType = TopCanvasDragType.None;
            Global.NativeOperator.ReleaseMouseCapture(this);
            dragDropAction.OnDragEnd();
            dragDropAction = null;
        }
    }
}
