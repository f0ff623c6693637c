/*
 * Drags a rectangle to select canvas objects. When a drag starts, it takes a snapshot of the
 * targets: the unlocked objects that are selected or visible, from the group being edited or else
 * from the selected layer. On each drag move, it asks the base class which targets entered or left
 * the rectangle. Hidden targets that leave are dropped from tracking. The selection change is
 * queued as a deferred task. When the drag ends with nothing selected, group editing is closed.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Selection
{
    public class NormalSelector : SelectorBase<NormalSelector.SelectionTarget>
    {
        public class SelectionTarget : ISelectionTarget
        {
            public IScanCanvasObject SCObject { get; private set; }

            public bool Selected
            {
                get { return SCObject.Selected; }
            }

            internal SelectionTarget(IScanCanvasObject obj)
            {
                SCObject = obj;
            }

            public bool IsOverlap(Rect rect)
            {
                return SCObject.ObjFrame.RotatedBounds.Rect.IntersectsWith(rect, 0d);
            }
        }

        public NormalSelector(ISelectionCanvasContainer container)
            : base(container)
        {
        }

        protected override void DoStart()
        {
            // Both lists are rebuilt at each drag start, so the overlap history from an earlier
            // drag never carries over.
            targets = GetTargetObjects().Select(obj => new SelectionTarget(obj)).ToList();
            lastOverlapped = new List<SelectionTarget>();
        }

        protected override void DoUpdate(Rect rect)
        {
            var tuple = CheckOverlap(rect);

            var selectTargets = tuple.Item1;
            var deselectTargets = tuple.Item2;

            // A hidden object is a target only because it was selected. Once it leaves the
            // rectangle it is removed from both lists, so it cannot be picked up again during this
            // drag.
            foreach (var deselectTarget in deselectTargets) {
                if (!deselectTarget.SCObject.Visible) {
                    targets.Remove(deselectTarget);
                    lastOverlapped.Remove(deselectTarget);
                }
            }

            // The change is queued on mTask instead of being applied at once. Leaving targets are
            // deselected and entering targets are selected in a single call.
            mTask.LateExecute(() => {
                manager.SCObjectImpl.DeselectAndSelect(
                    deselectTargets.Select(t => t.SCObject),
                    selectTargets.Select(t => t.SCObject));
            });

        }

        protected override void DoEnd(Rect rect)
        {
            // The base End calls this even when the drag never crossed the threshold, so a plain
            // click that leaves nothing selected also ends group editing.
            if (manager.SelectionManager.Items.Count == 0) {
                manager.EditModeManager.EndGroupEditor();
            }
        }

        #region プライベートメソッド

        private IEnumerable<IScanCanvasObject> GetTargetObjects()
        {
            // The group being edited takes priority. Without one, the selected layer supplies the
            // candidates.
            IBaseSCObjectContainer container = manager.EditModeManager.EditMode.Group;
            container = container ?? manager.LayerManager.Selected;
            return container.Items.Items.Where(o => !o.Locked && (o.Selected || o.Visible));
        }

        #endregion

    }
}
