/*
 * Draws the temporary marks shown while a path is edited on the selected canvas. Point marks are
 * circles, control handles are small squares with a line back to their anchor, and a translucent
 * square marks a snap point. Each mark is tagged with one of two shared boxed objects. `Clear`
 * removes every tagged shape, while `ClearControlPoints` removes only those whose tag is the
 * control object. `mCurrent` holds the last added point so `MoveCurrent` can drag it, and the
 * handle shapes are created on the first move and reused after that.
 */
using System.Collections.Generic;
using System.Windows.Shapes;
using System.Linq;

namespace ScanCanvas.SCUIElements
{
    public class PathFigureMark :
        IPathFigureMark
    {
        /// <summary>
        /// Positions are shifted by the half size so the mark is centred on the point. For example,
        /// x = 100 gives a left edge of 96 for an 8-wide circle.
        /// </summary>
        private const int MARK_SIZE = 8;
        private const double MARK_HALF_SIZE = 4;
        private const int SNAPED_MARK_SIZE = 10;
        private const double SNAPED_MARK_HALF_SIZE = 5;
        private const int CONTROL_MARK_SIZE = 6;

        /// <summary>
        /// These colour values are passed unchanged to `Util.ToBrush`.
        /// </summary>
        private const long BORDER_COLOR = 0xff0000ff;
        private const long BORDER_START_COLOR = 0xff00ffff;
        private const long FILL_COLOR = 0xff00ffff;
        private const long CONTROL_LINE_COLOR = 0xff000000;
        private const long CONTROL_FILL_COLOR = 0xffffffff;
        private const long CONNECTION_LINE_COLOR = 0xff00ffff;
        private const int BORDER_WIDTH = 2;
        private const int CONTROL_LINE_WIDTH = 1;

        private const long SNAPED_BORDER_WIDTH = 1;

        private const long SNAPED_FILL_COLOR = 0x200000ff;
        private const long SNAPED_STROKE_COLOR = 0x800000ff;

        private delegate void CheckChildCallback(Shape shape);

        /// <summary>
        /// Tags are compared by reference in `ClearControlPoints`, so a mark counts as a control
        /// mark only when it is given this exact boxed instance, not a new boxed 2.
        /// </summary>
        private static readonly object IS_NORMAL_POINT = 1;
        private static readonly object IS_CONTROL_POINT = 2;

        private IManager mManager;

        /// 
        /// mCanvas
        /// 
        private ScanCanvas.Canvas.CanvasContainer mCanvas;

        /// <summary>
        /// Last point added by `Add`. It is null after `AddStart`, so the start point is never
        /// moved.
        /// </summary>
        private Shape mCurrent;

        /// <summary>
        /// Handle marks and their connector lines stay null until the first eight-argument
        /// `MoveCurrent` and are reset by both clear methods.
        /// </summary>
        private Shape mCurrentC1;
        private Shape mCurrentC1Line;
        private Shape mCurrentC2;
        private Shape mCurrentC2Line;

        /// <summary>
        /// At most one snap marker exists, because `CreateSnaped` deletes the previous one first.
        /// </summary>
        private Shape mSnaped;

        /// 
        /// [PathFigureMark].
        /// 
        public PathFigureMark(IManager man)
        {
            mManager = man;
            // Taken once at construction from the canvas manager, so a later change of the
            // selected canvas is not followed.
            mCanvas = mManager.CanvasManager.CanvasSelect as ScanCanvas.Canvas.CanvasContainer;
        }

        ///
        /// To calc position.
        ///
        private double CalcPos(double pos)
        {
            return pos - MARK_HALF_SIZE;
        }

        ///
        /// To create point.
        ///
        private Shape CreatePoint(double x, double y, long fillColor)
        {
            return CreatePoint(x, y, BORDER_COLOR, fillColor);
        }

        ///
        /// To create point.
        ///
        private Shape CreatePoint(double x, double y, long strokeColor, long fillColor)
        {
            var rect = new System.Windows.Shapes.Ellipse()
                               {
                                   Width = MARK_SIZE,
                                   Height = MARK_SIZE,
                                   Stroke = Util.ToBrush(strokeColor),
                                   Fill = Util.ToBrush(fillColor),
                                   StrokeThickness = BORDER_WIDTH,
                               };
            rect.Tag = IS_NORMAL_POINT;
            // The shape is placed by its top-left corner, which is why the centre coordinates go
            // through `CalcPos`.
            mCanvas.AddShape(rect, CalcPos(x), CalcPos(y));
            return rect;
        }

        public void AddStart(double x, double y)
        {
            // The start point uses its own stroke colour and is not kept as the current point.
            CreatePoint(x, y, BORDER_START_COLOR, FILL_COLOR);
            mCurrent = null;
        }

        public void Add(double x, double y)
        {
            mCurrent = CreatePoint(x, y, FILL_COLOR);
        }

        private void CheckChild(CheckChildCallback callback)
        {
            // `ToList` snapshots the children first, because the callbacks remove shapes and
            // changing a collection while enumerating it throws.
            foreach (Shape child in mCanvas.Container.Children.OfType<Shape>().ToList())
            {
                callback?.Invoke(child);
            }
        }

        ///
        /// To clear.
        ///
        public void Clear()
        {
            // Removes any Shape on the container that has a non-null tag, not only the shapes this
            // class created.
            CheckChild(shape =>
            {
                var tag = shape.Tag;
                if (tag != null)
                {
                    mCanvas.Container.Children.Remove(shape);
                }
            });
            // The snap marker is tagged and so is already removed by the loop, and this call
            // mainly resets `mSnaped`.
            DeleteSnaped();

            mCurrentC1 = null;
            mCurrentC1Line = null;
            mCurrentC2 = null;
            mCurrentC2Line = null;
        }

        public void ClearControlPoints()
        {
            CheckChild(shape =>
            {
                var tag = shape.Tag;
                if (tag == IS_CONTROL_POINT)
                {
                    mCanvas.Container.Children.Remove(shape);
                }
            });
            // The handle and snap fields are reset so the next `MoveCurrent` or `CreateSnaped`
            // builds new shapes.
            mCanvas.Container.Children.Remove(mSnaped);

            mCurrentC1 = null;
            mCurrentC1Line = null;
            mCurrentC2 = null;
            mCurrentC2Line = null;
            mSnaped = null;
        }

        private double CalcSnapedPos(double pos)
        {
            return pos - SNAPED_MARK_HALF_SIZE;
        }

        public void CreateSnaped(double x, double y)
        {
            DeleteSnaped();
            // Turning off hit testing keeps the marker from catching mouse input meant for the
            // figure beneath it.
            mSnaped = new System.Windows.Shapes.Rectangle()
            {
                Width = SNAPED_MARK_SIZE,
                Height = SNAPED_MARK_SIZE,
                Stroke = Util.ToBrush(SNAPED_STROKE_COLOR),
                Fill = Util.ToBrush(SNAPED_FILL_COLOR),
                StrokeThickness = SNAPED_BORDER_WIDTH,
                IsHitTestVisible = false
            };
            mSnaped.Tag = IS_CONTROL_POINT;
            // With the 5 offset, x = 100 gives a left edge of 95, which centres the 10-wide
            // square.
            mCanvas.AddShape(mSnaped, CalcSnapedPos(x), CalcSnapedPos(y));
        }

        public void DeleteSnaped()
        {
            if (mSnaped != null)
            {
                mCanvas.RemoveShape(mSnaped);
            }
            mSnaped = null;
        }

        /// <summary>
        /// Does nothing after `AddStart` or `DeleteCurrent`, when no current point is set.
        /// </summary>
        public void MoveCurrent(double x, double y)
        {
            if (mCurrent == null)
            {
                return;
            }
            mCanvas.MoveShape(mCurrent, CalcPos(x), CalcPos(y));
        }

        /// <summary>
        /// The `ref` parameters let the first call create the handle and its line and store them in
        /// the caller's fields. Later calls only reposition them.
        /// </summary>
        private void MoveCurrentC(ref Shape mark, ref Shape connector, double x, double y, double cx, double cy)
        {
            if (mark == null)
            {
                mark = new System.Windows.Shapes.Rectangle()
                {
                    Width = CONTROL_MARK_SIZE,
                    Height = CONTROL_MARK_SIZE,
                    Stroke = Util.ToBrush(BORDER_COLOR),
                    Fill = Util.ToBrush(CONTROL_FILL_COLOR),
                    StrokeThickness = 1,
                    IsHitTestVisible = false
                };
                connector = new System.Windows.Shapes.Line()
                {
                    X1 = x,
                    Y1 = y,
                    X2 = cx,
                    Y2 = cy,
                    Stroke = Util.ToBrush(CONTROL_LINE_COLOR),
                    Fill = null,
                    StrokeThickness = CONTROL_LINE_WIDTH,
                    IsHitTestVisible = false,
                };
                mark.Tag = IS_CONTROL_POINT;
                connector.Tag = IS_CONTROL_POINT;

                // The line is placed at 0,0 because its endpoints are absolute canvas coordinates
                // held in X1 to Y2.
                mCanvas.AddShape(connector, 0, 0);
                mCanvas.AddShape(mark, CalcPos(cx), CalcPos(cy));
            }

            mCanvas.MoveShape(mark, CalcPos(cx), CalcPos(cy));

            // The connector is typed as a Shape, so its endpoints are updated only when it is
            // actually a Line.
            if (connector is System.Windows.Shapes.Line)
            {
                var line = connector as System.Windows.Shapes.Line;
                line.X1 = x;
                line.Y1 = y;
                line.X2 = cx;
                line.Y2 = cy;
            }
        }

        ///
        /// To move current.
        ///
        public void MoveCurrent(double x1, double y1, double cx1, double cy1,
            double x2, double y2, double cx2, double cy2)
        {
            // Moves the anchor mark first, then draws each handle from its own anchor to its
            // control point.
            MoveCurrent(x1, y1);
            MoveCurrentC(ref mCurrentC1, ref mCurrentC1Line, x1, y1, cx1, cy1);
            MoveCurrentC(ref mCurrentC2, ref mCurrentC2Line, x2, y2, cx2, cy2);
        }

        public void CreateSnapped(double x, double y) { CreateSnaped(x, y); }

        public void DeleteSnapped() { DeleteSnaped(); }

        /// <summary>
        /// Removes only the point mark, and any control handles stay on the canvas.
        /// </summary>
        public void DeleteCurrent() { RemoveCurrentSub(ref mCurrent); }

        /// <summary>
        /// Uses the one anchor (x1, y1) for both handles.
        /// </summary>
        public void MoveCurrent(double x1, double y1, double cx1, double cy1, double cx2, double cy2) { MoveCurrent(x1, y1, cx1, cy1, x1, y1, cx2, cy2); }

        /// <summary>
        /// Through `ref`, the caller's field is nulled even when the shape was already gone.
        /// </summary>
        private void RemoveCurrentSub(ref Shape shape)
        {
            if (shape != null)
            {
                mCanvas.Container.Children.Remove(shape);
            }
            shape = null;
        }
    }
}
