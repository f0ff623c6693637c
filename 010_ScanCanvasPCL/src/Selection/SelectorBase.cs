/*
 * Follows a selection tool's drag and draws the rubber-band shape. Start records the press point
 * and adds a zero-size shape. Update ignores moves until the pointer is at least 4 units from the
 * start. Then it calls DoStart once. On that move and every later one, it resizes and moves the
 * shape and passes the shape's on-screen bounds to DoUpdate. End passes the final bounds to DoEnd,
 * removes the shape and clears IsStart. Calls are expected in the order Start, Update, End, and
 * subclasses hook in only through the three virtual methods.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
    public class SelectorBase : ISelectorForTool
    {
        /// <summary>
        /// Squared distance, compared with dx*dx+dy*dy so no square root is needed. A move of (3,
        /// 2) gives 13 and is ignored; a move of (3, 3) gives 18 and starts the drag.
        /// </summary>
        private const double DragDistance = 4 * 4;
        #region プロパティ

        protected ISelectionCanvasContainer Container { get; private set; }
        protected ISelectingRect SelectingRect { get; private set; }
        protected DoublePoint StartPos { get; private set; }
        public bool IsStart { get; private set; }

        #endregion

        public SelectorBase(ISelectionCanvasContainer container)
        {
            Container = container;
            SelectingRect = container.SelectingRect;
        }

        #region ISelectorForTool


        public void Start(DoublePoint pos)
        {
            // With selection disabled, nothing is reset and no shape is added.
            if (!Container.EnableSelection) { return; }

            IsStart = false;
            StartPos = pos;
            SelectingRect.SetSize(0, 0);
            Container.AddShape(SelectingRect.NativeShape, pos.X, pos.Y);
        }

        public void Update(DoublePoint pos)
        {
            if (!Container.EnableSelection) { return; }
            if (!IsStart) {
                var dx = pos.X - StartPos.X;
                var dy = pos.Y - StartPos.Y;

                if ((dx * dx + dy * dy) < DragDistance) {
                    return;
                }
                IsStart = true;
                DoStart();
            }


            // The rectangle is built from the press point and the current point. Its X and Y
            // become the shape's position, and its width and height become the shape's size.
            var rect = new Rect(StartPos, pos);

            SelectingRect.SetSize(rect.Width, rect.Height);

            Container.MoveShape(SelectingRect.NativeShape, rect.X, rect.Y);

            DoUpdate(SelectingBounds);
        }

        /// <summary>
        /// End does not check EnableSelection or IsStart. DoEnd runs even after a click with no
        /// drag, so an override that needs a real drag must test IsStart, which is cleared only
        /// after DoEnd returns.
        /// </summary>
        public void End()
        {
            DoEnd(SelectingBounds);
            Container.RemoveShape(SelectingRect.NativeShape);
            IsStart = false;
        }

        #endregion

        #region メソッド

        /// <summary> 選択矩形の「見た目の大きさ」 </summary>
        private Rect SelectingBounds
        {
            get
            {
                // The shape's bounds are in container coordinates. Both corners are converted into
                // the canvas view so subclasses receive the rectangle as it appears there.
                var selectingBounds = SelectingRect.Bounds;
                var canvasView = Container.Owner.CanvasView;
                DoublePoint startPos = Container.ConvertPointTo(selectingBounds.TopLeft, canvasView);
                DoublePoint endPos = Container.ConvertPointTo(selectingBounds.BottomRight, canvasView);
                return new Rect(startPos, endPos);
            }
        }

        protected virtual void DoStart()
        {
        }

        protected virtual void DoUpdate(Rect rect)
        {
        }

        protected virtual void DoEnd(Rect rect)
        {
        }

        #endregion

    }
}
