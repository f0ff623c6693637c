/*
 * Box selection of a free form's element points (control points excluded). Unless Control or Shift
 * is held, starting the drag queues deselection of every currently selected point, and each point
 * is wrapped as a SelectionPoint target that overlaps when its coordinate lies inside the
 * rectangle. Each update splits targets into select and deselect sets through CheckOverlap and
 * applies both in one deferred task. Every ChangeSelection call passes the free form's center and
 * angle.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
    public class ElementPointSelector : SelectorBase<ElementPointSelector.SelectionPoint>
    {
        ScanCanvas.Structures.DoublePoint centerPoint;
        double angle;
        public ElementPointSelector(ISelectionCanvasContainer container, IFreeForm freeForm) : base(container)
        {
            // Center and angle are captured once here, so every ChangeSelection call made by this
            // selector uses these values even if the free form changes later.
            centerPoint = freeForm.ObjFrame.GetCenterPoint();
            angle = freeForm.Angle;
        }

        protected override void DoStart()
        {
            if (!Global.InputDevices.Keyboard.Control && !Global.InputDevices.Keyboard.Shift)
            {
                // The deselection is deferred with mTask.LateExecute rather than run inline, and
                // it reads the points' IsSelected state when the task runs.
                mTask.LateExecute(() =>
                {
                    foreach (var item in GetElementPoints().Where(p => p.IsSelected))
                        manager.ElementManager.ChangeSelection(item, false, centerPoint, angle);
                });
            }
            // Targets are built from the same filtered list, so control points can never be
            // box-selected.
            targets = GetElementPoints().Select(point => new SelectionPoint(point)).ToList();
            lastOverlapped = new List<SelectionPoint>();
        }
        protected override void DoUpdate(ScanCanvas.Structures.Rect rect)
        {
            var tasks = CheckOverlap(rect);
            var selectTargets = tasks.Item1;
            var deselectTargets = tasks.Item2;
            // Both loops run in one deferred task, with selections applied before deselections.
            mTask.LateExecute(() =>
            {
                var em = manager.ElementManager;
                foreach (var item in selectTargets)
                    em.ChangeSelection(item.Point, true, centerPoint, angle);
                foreach (var item in deselectTargets)
                    em.ChangeSelection(item.Point, false, centerPoint, angle);
            });
        }
        protected override void DoEnd(ScanCanvas.Structures.Rect rect)
        {
            // When IsStart is false, the free form is read before ClearSelection and then selected
            // and opened for editing again.
            if (!IsStart)
            {
                var freeForm = manager.ElementManager.FreeForm;
                manager.ClearSelection();
                manager.SelectionImpl.SelectAndEdit(freeForm);
            }
        }

        public IEnumerable<IUIFreeFormElementPoint> GetElementPoints()
        {
            return manager.ElementManager.Frame.GetElementPointList().Where(point => !point.IsControlPoint);
        }

        public class SelectionPoint : ISelectionTarget
        {
            public IUIFreeFormElementPoint Point { get; }
            public bool Selected => Point.IsSelected;

            internal SelectionPoint(IUIFreeFormElementPoint point)
            {
                Point = point;
            }

            public bool IsOverlap(ScanCanvas.Structures.Rect rect)
            {
                // Overlap is decided by the point's coordinate alone, using PtInRect.
                return rect.PtInRect(Point.Coordinate);
            }
        }
    }
}
