/*
 * Runs point-editing mode for one free-form shape at a time. Select(IFreeForm) builds an element
 * frame through the owner's factory, adds it to the canvas and pushes the stored visibility and
 * link flags into it. After that, point selection, moving, insertion, deletion and opening or
 * closing the path are passed to that frame, with Items mirroring the frame's selection for moves
 * and deletes. EndMode clears the selection, removes the frame and forgets the shape, after which
 * methods that check Frame do nothing until the next Select(IFreeForm). Owner must be set before
 * Select because the factory comes from it.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using ScanCanvas.UI.Figure;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 要素（点）編集モードの管理。編集中のFreeFormの要素枠(IUIFreeFormElementFrame)に処理を渡す。
    /// </summary>
    public class ElementManager : ManagerBase, IElementManager
    {
        private readonly ISelectionCanvasContainer mCanvas;
        /// <summary>
        /// These flags are kept here as well as on the frame, so a frame built by a later Select
        /// starts with the same settings.
        /// </summary>
        private bool mControlPointVisibility = true;
        private bool mIsControlPointLink = true;

        public IFreeForm FreeForm { get; private set; }
        public IUIFreeFormElementPoint DraggingPoint { get; private set; }
        public UIFreeFormElementPointList Items { get; } = new UIFreeFormElementPointList();
        public IUIFreeFormElementFrame Frame { get; private set; }
        public ElementPointMultipleSelectionConfig ElementPointMultipleSelectionConfig { get; } = new ElementPointMultipleSelectionConfig();

        public bool IsLimitedSize { get; set; }
        public DoubleRange RangeOfMaxSize { get; set; } = DoubleRange.Max;

        public ElementManager(ISelectionCanvasContainer canvas)
        {
            mCanvas = canvas;
        }

        public bool ControlPointVisibility
        {
            get { return mControlPointVisibility; }
            set
            {
                mControlPointVisibility = value;
                if (Frame != null)
                {
                    Frame.ControlPointVisibility = value;
                }
            }
        }

        public bool IsControlPointLink
        {
            get { return mIsControlPointLink; }
            set
            {
                mIsControlPointLink = value;
                if (Frame != null)
                {
                    Frame.IsControlPointLink = value;
                }
            }
        }

        public bool IsActive()
        {
            return FreeForm != null;
        }

        public void Select(IFreeForm freeForm, bool selectPoint = true)
        {
            // Selecting the same shape again keeps its frame and current selection. Only a
            // different shape tears down the old frame through EndMode first.
            if (FreeForm != freeForm)
            {
                EndMode();
                FreeForm = freeForm;
                Frame = Owner.FreeFormFactory.CreateElementFrame(freeForm, mCanvas);
                Frame.ControlPointVisibility = mControlPointVisibility;
                Frame.IsControlPointLink = mIsControlPointLink;
                mCanvas.Add(Frame);
            }
            if (selectPoint)
            {
                // With selectPoint, every start or end point is added to the selection, while
                // control points are left out.
                Select(Frame.GetElementPointList().Where(p => !p.IsControlPoint));
            }
        }

        public void Select(IUIFreeFormElementPoint point)
        {
            DraggingPoint = point;
            // With the multiple-selection key held, the point joins the existing selection;
            // otherwise the selection is cleared first.
            if (ElementPointMultipleSelectionConfig.IsKeyPushed(Global.InputDevices.Keyboard))
            {
                Items.Add(point);
                Frame.SelectPoint(point);
                return;
            }
            Clear();
            Items.Add(point);
            Frame.SelectPoint(point);
        }

        public void Select(IEnumerable<IUIFreeFormElementPoint> points)
        {
            // The sequence is materialized before any selection changes, so a lazy query over the
            // frame's points is read only once. The existing selection is kept, not cleared.
            foreach (var point in points.ToList())
            {
                Items.Add(point);
                Frame.SelectPoint(point);
            }
        }

        public void ChangeSelection(IUIFreeFormElementPoint point, bool select, DoublePoint centerPoint, double angle)
        {
            if (select)
            {
                Items.Add(point);
                Frame.SelectPoint(point);
            }
            else
            {
                Items.Remove(point);
                Frame.DeselectPointOnly(point);
            }
        }

        public void Clear()
        {
            // Clears the manager's list, the dragging point and the frame's marks together so they
            // stay in step. It also works when there is no frame.
            Items.Clear();
            DraggingPoint = null;
            Frame?.ClearSelectionPoint();
        }

        public void Update()
        {
            Frame?.Update();
        }

        public void Update(IEnumerable<IUIFreeFormElementPoint> points)
        {
            Frame?.Update(points);
        }

        public void EndMode()
        {
            // Clear runs before the frame is removed so the frame's marks are reset. FreeForm and
            // Frame are nulled even when no frame existed.
            if (Frame != null)
            {
                Clear();
                mCanvas.Remove(Frame);
            }
            Frame = null;
            FreeForm = null;
        }

        public void InsertFreeFormPoint()
        {
            if (Frame == null)
            {
                return;
            }
            Frame.InsertSegment();
            // 追加した点も選べるように、点編集の開始時と同じく分けたセグメントから枠を作り直す
            var freeForm = FreeForm;
            EndMode();
            Select(freeForm);
            Update();
        }

        public void DeleteSegment()
        {
            if (Frame == null)
            {
                return;
            }
            // The frame deletes using the selected points. Items is then emptied so it holds no
            // deleted point, and the frame is redrawn.
            Frame.DeleteSegment(Items);
            Items.Clear();
            Frame.Update();
        }

        public void RemoveSamePoints()
        {
            if (FreeForm == null)
            {
                return;
            }
            foreach (var figure in FreeForm.Figure.Figures.Figures)
            {
                // Drops segments whose start point equals their end point, but a figure with only
                // one segment keeps it. The shape's points are refreshed afterwards.
                figure.Items.RemoveAll(s => s.StartPoint == s.EndPoint && figure.Items.Count > 1);
            }
            FreeForm.UpdateFigurePoint();
        }

        public void OpenOutline()
        {
            if (Frame != null && Frame.CanOpenPath())
            {
                Frame.OpenPath();
            }
        }

        public void CloseOutline()
        {
            if (Frame != null && Frame.CanClosePath())
            {
                Frame.ClosePath();
            }
        }

        public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
        {
            Frame?.SetSegmentType(freeFormSegmentType);
        }

        public IEnumerable<IUIFreeFormElementPoint> MovePointBy(double x, double y, UnitConverter.Unit unit)
        {
            // Works on a copy of the selection taken before any point moves.
            var moved = Items.ToList();
            foreach (var point in moved)
            {
                point.MoveBy(x, y, unit);
            }
            // Returns the moved points plus every point the frame reports as needing a repaint for
            // them, without duplicates, as a finished list.
            return moved.SelectMany(p => Frame.GetRepaintPoint(p)).Concat(moved).Distinct().ToList();
        }

        public IEnumerable<IUIFreeFormElementPoint> MoveElementPointBy(double x, double y, UnitConverter.Unit unit)
        {
            // Does the same as MovePointBy, then tells the frame to redraw exactly those points.
            var updated = MovePointBy(x, y, unit);
            Update(updated);
            return updated;
        }

        public IEnumerable<IUIFreeFormElementPoint> MovePointToNearestGrid(MovingDir dir)
        {
            if (DraggingPoint == null)
            {
                // Without a dragging point nothing moves, and an empty sequence is returned.
                return Enumerable.Empty<IUIFreeFormElementPoint>();
            }
            var p = DraggingPoint.Coordinate;
            // The grid step is measured from the dragging point, but the resulting offset, in SC,
            // is applied to every selected point, so their spacing is kept.
            Owner.CanvasManager.CalcToNearestGrid(p.X, p.Y, dir, out double dx, out double dy);
            return MoveElementPointBy(dx, dy, UnitConverter.Unit.sc);
        }

        public IEnumerable<IFreeFormSegment> GetSelectedSegments()
        {
            // Without a frame, these getters return empty sequences instead of throwing.
            return Frame == null ? Enumerable.Empty<IFreeFormSegment>() : Frame.GetSelectedSegments();
        }

        public IEnumerable<IUIFreeFormElementPoint> GetSelectedPoints()
        {
            return Frame == null ? Enumerable.Empty<IUIFreeFormElementPoint>() : Frame.GetSelectedPoints();
        }

        public IEnumerable<IUIFreeFormElementPoint> GetSelectedStartEndPoints()
        {
            // Filters out control points, leaving the selected start and end points.
            return GetSelectedPoints().Where(p => !p.IsControlPoint);
        }

        public void SizeChagned(SCSizeChangedArgs e)
        {
            // A size change only redraws the frame.
            Update();
        }
    }
}
