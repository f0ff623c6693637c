/*
 * Runs a drag-rectangle selection over the non-control element points of one free-form object.
 * DoStart may deselect the points already selected and then records every such point, converting
 * its coordinate once with the caller's function. DoUpdate asks the base class which points
 * entered or left the rectangle and hands the matching ChangeSelection calls to mTask. DoEnd
 * clears the manager's selection and selects the free form again for editing. DoStart must run
 * before DoUpdate, because it sets targets and lastOverwrapped.
 */
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
    public class ElementPointSelectorImplementer : SelectorImplementerBase<ElementPointSelectorImplementer.SelectionPoint>
    {
        DoublePoint centerPoint;
        double angle;
        TaskHelper mTask;
        IManager manager;

        public ElementPointSelectorImplementer(IFreeForm freeForm)
        {
            mTask = new TaskHelper();
            // The center point and angle are read once here and passed unchanged to every
            // ChangeSelection call during the drag.
            centerPoint = freeForm.ObjFrame.GetCenterPoint();
            angle = freeForm.Angle;
            manager = freeForm.Manager;
        }

        public IEnumerable<IUIFreeFormElementPoint> GetElementPoints()
        {
            // Control points are filtered out, so handles never become selection targets.
            return manager.ElementManager.Frame.GetElementPointList().Where(point => !point.IsControlPoint);
        }

        public void DoStart(Func<DoublePoint, DoublePoint> convertPoint)
        {
            // With neither Control nor Shift held, the drag starts a new selection, so every
            // selected point is deselected first; a modifier keeps the current selection and adds
            // to it.
            if (!Global.InputDevices.Keyboard.Control && !Global.InputDevices.Keyboard.Shift)
            {
                mTask.LateExecute(() =>
                {
                    foreach (var p in GetElementPoints().Where(p => p.IsSelected))
                    {
                        manager.ElementManager.ChangeSelection(p, false, centerPoint, angle);
                    }
                });
            }

            // Each coordinate is converted once here, and every later rectangle test uses this
            // stored value.
            targets = GetElementPoints()
                .Select(point => new SelectionPoint(convertPoint, point))
                .ToList();

            // An empty list makes the first DoUpdate treat every point inside the rectangle as
            // newly entered.
            lastOverwrapped = new List<SelectionPoint>();
        }

        public void DoUpdate(double x, double y, double w, double h)
        {
            // Item1 holds the points to select and Item2 the points to deselect.
            var overwrapped = CheckOverwrap(x, y, w, h);
            var selectTargets = overwrapped.Item1;
            var deselectTargets = overwrapped.Item2;

            mTask.LateExecute(() =>
            {
                var elementManager = manager.ElementManager;
                foreach (var point in selectTargets)
                {
                    elementManager.ChangeSelection(point.Point, true, centerPoint, angle);
                }

                foreach (var point in deselectTargets)
                {
                    elementManager.ChangeSelection(point.Point, false, centerPoint, angle);
                }
            });
        }

        public void DoEnd()
        {
            // The free form is fetched before ClearSelection, so the same reference is handed to
            // SelectAndEdit.
            var ff = manager.ElementManager.FreeForm;
            manager.ClearSelection();
            manager.SelectionImpl.SelectAndEdit(ff);
        }

        public class SelectionPoint : ISelectionTarget
        {
            public IUIFreeFormElementPoint Point
            {
                get;
                private set;
            }

            public bool Selected
            {
                get { return Point.IsSelected; }
            }

            DoublePoint coord;

            internal SelectionPoint(Func<DoublePoint, DoublePoint> convertPoint, IUIFreeFormElementPoint point)
            {
                Point = point;
                // The converted coordinate is stored, so IsOverwrap only checks whether the point
                // lies inside the rectangle.
                coord = convertPoint(point.Coordinate);
            }

            public bool IsOverwrap(double x, double y, double w, double h)
            {
                return new Rect(x, y, w, h).PtInRect(coord);
            }
        }
    }
}
