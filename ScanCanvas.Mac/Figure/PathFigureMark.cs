/*
 * Draws the temporary marks shown while a path is being drawn, as shape views on the selection
 * layer. Placed points and control handles are kept in separate lists so each group can be removed
 * as a whole; mCurrent tracks the last added point so it can follow the mouse or be withdrawn, and
 * mSnaped holds at most one snap mark, replaced by each new one. Shapes kept in a list are also on
 * the canvas, and removal takes them off both.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.SCUIElements
{
    /// <summary>
    /// パスを描く間の目印（打った点・始点・制御点と制御線・スナップ先）。選択の層に置く
    /// </summary>
    public class PathFigureMark : IPathFigureMark
    {
        private const double MARK_SIZE = 8;
        private const double SNAPED_MARK_SIZE = 10;
        private const double CONTROL_MARK_SIZE = 6;

        private const long BORDER_COLOR = 0xff0000ff;
        private const long BORDER_START_COLOR = 0xff00ffff;
        private const long FILL_COLOR = 0xff00ffff;
        private const long CONTROL_LINE_COLOR = 0xff000000;
        private const long CONTROL_FILL_COLOR = 0xffffffff;
        private const int BORDER_WIDTH = 2;
        private const long SNAPED_FILL_COLOR = 0x200000ff;
        private const long SNAPED_STROKE_COLOR = 0x800000ff;

        private readonly PanelWrapper mCanvas;
        private readonly List<SCLShapeView> mPoints = new List<SCLShapeView>();
        private readonly List<SCLShapeView> mControls = new List<SCLShapeView>();
        private SCLShapeView mCurrent;
        private SCLShapeView mSnaped;

        public PathFigureMark(IManager man)
        {
            mCanvas = man.CanvasManager.CanvasSelect as PanelWrapper;
        }

        /// <summary>
        /// Centred on the origin: size 10 spans (-5, -5) to (5, 5), so a shape placed at x, y is
        /// centred there.
        /// </summary>
        private static SKPath Square(double size)
        {
            return new Rect(-size / 2, -size / 2, size, size).ToSKPath();
        }

        /// <summary>
        /// Recorded in the list so Remove can find it later, then placed at x, y on the selection
        /// layer.
        /// </summary>
        private SCLShapeView Put(List<SCLShapeView> list, SKPath path, long stroke, long fill, double width, double x, double y)
        {
            var shape = new SCLShapeView { Path = path, Stroke = stroke.ToNSColor(), Fill = fill.ToNSColor(), StrokeThickness = width };
            list.Add(shape);
            mCanvas.AddShape(shape, x, y);
            return shape;
        }

        private SCLShapeView CreatePoint(double x, double y, long strokeColor, long fillColor)
        {
            var path = new SKPath();
            // Radius 4 around the origin, so the point is centred on x, y.
            path.AddCircle(0, 0, (float)(MARK_SIZE / 2));
            return Put(mPoints, path, strokeColor, fillColor, BORDER_WIDTH, x, y);
        }

        public void AddStart(double x, double y)
        {
            CreatePoint(x, y, BORDER_START_COLOR, FILL_COLOR);
            // The start point is never current, so MoveCurrent and DeleteCurrent cannot move or
            // remove it.
            mCurrent = null;
        }

        public void Add(double x, double y)
        {
            // The new point becomes current; the previous one stays as a fixed mark.
            mCurrent = CreatePoint(x, y, BORDER_COLOR, FILL_COLOR);
        }

        private void Remove(List<SCLShapeView> list)
        {
            foreach (var shape in list)
            {
                mCanvas.RemoveShape(shape);
            }
            // Emptied after removal so a later call does not remove the same shapes again.
            list.Clear();
        }

        public void Clear()
        {
            Remove(mPoints);
            mCurrent = null;
            // Control marks are left in place; ClearControlPoints removes them.
            DeleteSnapped();
        }

        public void ClearControlPoints()
        {
            Remove(mControls);
            DeleteSnapped();
        }

        public void CreateSnapped(double x, double y)
        {
            // Only one snap mark exists at a time.
            DeleteSnapped();
            mSnaped = new SCLShapeView { Path = Square(SNAPED_MARK_SIZE), Stroke = SNAPED_STROKE_COLOR.ToNSColor(), Fill = SNAPED_FILL_COLOR.ToNSColor() };
            mCanvas.AddShape(mSnaped, x, y);
        }

        public void DeleteSnapped()
        {
            if (mSnaped != null)
            {
                mCanvas.RemoveShape(mSnaped);
            }
            mSnaped = null;
        }

        public void DeleteCurrent()
        {
            if (mCurrent != null)
            {
                mCanvas.RemoveShape(mCurrent);
                // Dropped from the list too, so a later Clear does not remove it a second time.
                mPoints.Remove(mCurrent);
            }
            mCurrent = null;
        }

        public void MoveCurrent(double x, double y)
        {
            if (mCurrent == null)
            {
                // No-op after AddStart, Clear or DeleteCurrent, when nothing is current.
                return;
            }
            mCanvas.MoveShape(mCurrent, x, y);
        }

        /// <summary>
        /// 今の点と、その両側の制御点（と点からの制御線）
        /// </summary>
        public void MoveCurrent(double x1, double y1, double cx1, double cy1, double cx2, double cy2)
        {
            MoveCurrent(x1, y1);
            // Control marks are rebuilt on every move rather than moved.
            Remove(mControls);
            foreach (var c in new[] { new DoublePoint(cx1, cy1), new DoublePoint(cx2, cy2) })
            {
                var line = new SKPath();
                line.MoveTo((float)x1, (float)y1);
                line.LineTo((float)c.X, (float)c.Y);
                // The line path holds absolute coordinates, so it is placed at 0, 0, and its fill
                // is cleared so only the stroke shows; each pass adds a line and a square, four
                // shapes in all.
                Put(mControls, line, CONTROL_LINE_COLOR, CONTROL_FILL_COLOR, 1, 0, 0).Fill = null;
                Put(mControls, Square(CONTROL_MARK_SIZE), BORDER_COLOR, CONTROL_FILL_COLOR, 1, c.X, c.Y);
            }
        }
    }
}
