/*
 * Finds the nearest point to snap to around a canvas position. The constructor keeps only visible
 * free forms, skipping the one the input-path tool is drawing, the one in element editing, and,
 * while a path-fitting form is in element editing, every form sharing its parent. GetSnapPoint
 * collects segment start and end points from forms whose rotated bounds come within range. It adds
 * the edited form's element points, except the dragged one and control points, and returns the
 * in-range candidate with the smallest Manhattan distance, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Structures;
using ScanCanvas.Geometry;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;

namespace ScanCanvas.Selection
{
    public class PointSnapper
    {
        IManager Manager;
        List<IFreeForm> FreeForms;

        public PointSnapper(IManager manager)
        {
            Manager = manager;
            // The candidate forms are fixed at construction, so forms added or hidden afterwards
            // are not seen by this instance.
            FreeForms = GetFreeForms();
        }

        private bool CheckSnappable(IFreeForm f)
        {
            if (f == null) return false;
            if (!f.Visible) return false;
            if (f == Manager.ToolManager.GetTool<ScanCanvas.Tool.ToolInputPath>().FigureCreator.FreeForm) return false;
            if (f == Manager.ElementManager.FreeForm) return false;
            if (Manager.ElementManager.IsActive() && Manager.ElementManager.FreeForm.IsPathFitting && f.Parent == Manager.ElementManager.FreeForm.Parent) return false;
            return true;
        }

        private List<IFreeForm> GetFreeForms()
        {
            return Manager.GetAllObjects<IFreeForm>().Where(CheckSnappable).ToList();
        }

        public SnapInfo GetSnapPoint(double x, double y, double screenRange)
        {
            // While grid snapping is on, point snapping always returns null.
            if (Manager.CanvasManager.IsGridSnap) return null;
            // The range is given in screen units and divided by scale into canvas units: 10 at
            // scale 2 gives 5.
            var range = screenRange / Manager.CanvasManager.Scale;
            // The bounds test only prefilters whole forms; each endpoint is still range-checked
            // below, and the query is lazy until FirstOrDefault runs.
            IEnumerable<SnapInfo> infos = FreeForms.Where(f => CheckInRange(f.ObjFrame.RotatedBounds.Rect, x, y, range)).SelectMany(f =>
                {
                    return f.Figure.ActualFigures.Figures.SelectMany(segs => segs.Items.SelectMany(s => new[] { s.StartPoint, s.EndPoint }))
                        .Select(p => new SnapInfo(f, p));
                });

            var em = Manager.ElementManager;
            if (em.FreeForm != null)
            {
                // If nothing is being dragged, dphash is null and every hash compares unequal, so
                // all non-control element points are kept.
                var dphash = em.DraggingPoint?.GetHashCode();
                infos = em.Frame.GetElementPointList()
                    .Where(p => p.GetHashCode() != dphash && !p.IsControlPoint)
                    .Select<IUIFreeFormElementPoint, SnapInfo>(p => new SnapInfo(em.FreeForm, p.Coordinate))
                    .Union(infos);
            }
            // The range test is a square window with strict bounds, while ordering uses Manhattan
            // distance: with range 5, a point at offset (3,4) passes and scores 7. OrderBy is
            // stable, so on ties the element points placed first by Union win.
            var snapPointList = infos.Where(info => CheckInRange(info.Pt.X, info.Pt.Y, x, y, range)).OrderBy(info => GetDistance(info.Pt.X, info.Pt.Y, x, y));
            return snapPointList.FirstOrDefault();
        }

        private bool CheckInRange(double x1, double y1, double x2, double y2, double range)
        {
            return (Math.Abs(x1 - x2) < range) && (Math.Abs(y1 - y2) < range);
        }

        private bool CheckInRange(ScanCanvas.Structures.Rect rect, double x, double y, double range)
        {
            // Grows a zero-size rectangle at the position by range and tests it against the bounds
            // with zero tolerance.
            return new ScanCanvas.Structures.Rect(x, y, 0, 0).Inflate(range).IntersectsWith(rect, 0);
        }

        private double GetDistance(double x1, double y1, double x2, double y2)
        {
            return Math.Abs(x1 - x2) + Math.Abs(y1 - y2);
        }
    }
}
