/*
 * Compares the targets hit by the current drag rectangle with those hit on the previous call, and
 * returns which to select and which to deselect. Subclasses must fill targets and lastOverwrapped
 * before the first call.
 */
using ScanCanvas.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Selection
{
    public abstract class SelectorImplementerBase<Target> where Target : ISelectionTarget
    {
        protected List<Target> targets;
        protected List<Target> lastOverwrapped;

        private bool Control
        {
            get { return Global.InputDevices.Keyboard.Control; }
        }

        protected Tuple<List<Target>, List<Target>> CheckOverwrap(double x, double y, double w, double h)
        {
            var overwraps = targets.Where(t => t.IsOverwrap(x, y, w, h)).ToList();
            var newlyOverwrap = overwraps.Except(lastOverwrapped).ToList();
            var newlyExcepted = lastOverwrapped.Except(overwraps).ToList();

            List<Target> selectTargets;
            List<Target> deselectTargets;
            // With Control held, every target that entered or left the rectangle toggles. For
            // example, if selected A and unselected B both enter, A is deselected and B is
            // selected.
            if (Control)
            {
                selectTargets = newlyOverwrap.Union(newlyExcepted).ToList().Where(t => !t.Selected).ToList();
                deselectTargets = newlyOverwrap.Union(newlyExcepted).ToList().Where(t => t.Selected).ToList();
            }
            else
            {
                // Without Control, targets that enter are selected and targets that leave are
                // deselected, each only if not already in that state.
                selectTargets = newlyOverwrap.Where(t => !t.Selected).ToList();
                deselectTargets = newlyExcepted.Where(t => t.Selected).ToList();
            }

            // The current hits are saved so the next call reports only changes.
            lastOverwrapped = overwraps;
            return Tuple.Create(selectTargets, deselectTargets);
        }
    }
}
