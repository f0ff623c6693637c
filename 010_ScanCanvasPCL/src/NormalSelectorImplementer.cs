/*
 * Runs a drag-rectangle selection over canvas objects, taken from the group being edited or, when
 * there is none, from the selected layer. DoStart keeps each unlocked object that is selected or
 * visible, with its bounds converted into rectangle space. DoUpdate gets the select and deselect
 * lists from the base class, stops tracking invisible objects once they are deselected, and hands
 * one combined DeselectAndSelect call to mTask. DoEnd leaves group editing when nothing ends up
 * selected.
 */
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Selection
{
    public class NormalSelectorImplementer : SelectorImplementerBase<NormalSelectorImplementer.SelectionTarget>
    {
        TaskHelper mTask;
        IManager manager;

        public NormalSelectorImplementer(IManager manager)
        {
            mTask = new TaskHelper();
            this.manager = manager;
        }

        IEnumerable<IScanCanvasObject> GetTargetObjects()
        {
            // When EditMode.Group is null, the selected layer supplies the items. Invisible
            // objects are still included while selected, so the rectangle can deselect them.
            return (manager.EditModeManager.EditMode.Group ?? manager.LayerManager.Selected)
                .Items.Items.Where(o => !o.Locked && (o.Selected || o.Visible));
        }

        public void DoStart(Func<DoublePoint, DoublePoint> convertPoint)
        {
            targets = GetTargetObjects()
                .Select(obj => new SelectionTarget(convertPoint, obj))
                .ToList();

            lastOverwrapped = new List<SelectionTarget>();
        }

        public void DoUpdate(double x, double y, double w, double h)
        {
            var overwrapped = CheckOverwrap(x, y, w, h);
            var selectTargets = overwrapped.Item1;
            var deselectTargets = overwrapped.Item2;

            // An invisible object is a target only because it was selected. Once it is deselected
            // it is dropped, so later rectangles cannot select it again. With Control held, a
            // deselected target can be one the rectangle just touched, which is why it is also
            // removed from lastOverwrapped.
            foreach (var target in deselectTargets)
            {
                if (!target.SCObject.Visible)
                {
                    targets.Remove(target);
                    lastOverwrapped.Remove(target);
                }
            }

            //Selectableのonoff
            mTask.LateExecute(() =>
            {
                // Deselection and selection go through one call. The Select projections are
                // enumerated only when the queued action runs.
                manager.SCObjectImpl.DeselectAndSelect(
                    deselectTargets.Select(t => t.SCObject),
                    selectTargets.Select(t => t.SCObject)
                );
            });
        }

        public void DoEnd()
        {
            //最後にグループエディタ終了
            if (manager.SelectionManager.Items.Count == 0)
            {
                manager.EditModeManager.EndGroupEditor();
            }
        }

        public class SelectionTarget : ISelectionTarget
        {
            public IScanCanvasObject SCObject
            {
                get;
                private set;
            }

            public bool Selected
            {
                get { return SCObject.Selected; }
            }

            Rect Bounds;

            /// <summary>
            /// Widths or heights of zero or less become 0.001, so a flat object still has area to
            /// intersect. For example, a vertical line whose corners both convert to X = 10 gets a
            /// width of 0.001 instead of 0.
            /// </summary>
            double CheckZero(double value)
            {
                if (value <= 0)
                {
                    return 0.001;
                }
                else
                {
                    return value;
                }
            }

            internal SelectionTarget(Func<DoublePoint, DoublePoint> convertPoint, IScanCanvasObject obj)
            {
                SCObject = obj;
                // Only two corners of the rotated bounding rectangle are converted. If
                // convertPoint swapped their order, the differences would be negative and
                // CheckZero would shrink the size to 0.001.
                var rect = obj.ObjFrame.RotatedBounds.Rect;
                var topLeft = convertPoint(rect.TopLeft);
                var bottomRight = convertPoint(rect.BottomRight);
                Bounds = new Rect(topLeft.X, topLeft.Y, CheckZero(bottomRight.X - topLeft.X), CheckZero(bottomRight.Y - topLeft.Y));
            }

            public bool IsOverwrap(double x, double y, double w, double h)
            {
                return Bounds.IntersectsWith(new Rect(x, y, w, h), 0);
            }
        }
    }
}
