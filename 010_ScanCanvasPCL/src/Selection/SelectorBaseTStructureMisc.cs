/*
 * Adds target tracking to the drag selector. Subclasses fill targets and lastOverlapped.
 * CheckOverlap compares the current rectangle with the overlap from the previous call and returns
 * the objects to select and to deselect. The class also owns a TaskHelper for deferred work and
 * the manager reached through the container's owner chain.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Selection
{
    public interface ISelectionTarget
    {
        /// <summary> 指定矩形と重なっているかどうか </summary>
        bool IsOverlap(Rect rect);

        bool Selected { get; }
    }

    public abstract class SelectorBase<Target> : SelectorBase
        where Target : ISelectionTarget
    {
        /// <summary>
        /// targets must be assigned, as in a subclass's DoStart, before CheckOverlap runs.
        /// </summary>
        protected List<Target> targets;
        protected List<Target> lastOverlapped;
        protected TaskHelper mTask;
        protected IManager manager;

        private bool Control
        {
            get { return Global.InputDevices.Keyboard.Control; }
        }

        internal SelectorBase(ISelectionCanvasContainer container)
            : base(container)
        {
            this.mTask = new TaskHelper();
            this.manager = container.Owner.Owner;
        }

        /// <summary>
        /// 指定矩形と一時選択中のオブジェクトが重なっているかチェックする
        /// </summary>
        protected Tuple<List<Target>, List<Target>> CheckOverlap(Rect rect)
        {
            // Example: the last overlap was {A, B} and the current one is {B, C}. Then
            // selectTargets is {C} and deselectTargets is {A}, while B, which stayed inside, is
            // left alone.
            var overlapped = targets.Where(t => t.IsOverlap(rect)).ToList();

            //再び選択範囲に入ったオブジェクトをリストアップ
            var selectTargets = overlapped.Except(lastOverlapped).ToList();

            //選択範囲から抜けたオブジェクトをリストアップ
            var deselectTargets = lastOverlapped.Except(overlapped).ToList();

            // CtrlキーまたはCommandキー(Mac)が押下されていると、元々選択状態だったオブジェクトは非選択にする。
            List<Target> _selectTargets;
            List<Target> _deselectTargets;
            // With Ctrl, every object that crossed the border in either direction is toggled. In
            // the example, A and C are each selected if unselected and deselected if selected.
            // Without Ctrl, C is selected only if it is unselected, and A is deselected only if it
            // is selected.
            if (Control) {
                _selectTargets = selectTargets.Union(deselectTargets).Where(t => !t.Selected).ToList();
                _deselectTargets = selectTargets.Union(deselectTargets).Where(t => t.Selected).ToList();
            }
            else {
                _selectTargets = selectTargets.Where(t => !t.Selected).ToList();
                _deselectTargets = deselectTargets.Where(t => t.Selected).ToList();
            }

            // Each call diffs against the previous call. Repeating the same rectangle therefore
            // returns two empty lists.
            this.lastOverlapped = overlapped;

            return Tuple.Create(_selectTargets, _deselectTargets);
        }
    }
}
