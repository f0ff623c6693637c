/*
 * Base class for mat arrangement strategies. Arrange clears Faileds, runs ArrangeInit and then
 * ArrangeExec, and returns true only when ArrangeExec put nothing into Faileds. Subclasses report
 * placed forms through CallHandler, which raises ProgressedForm.
 */
using System.Collections.Generic;
using ScanCanvas.Misc;
using ScanCanvas.Structures;

namespace ScanCanvas.Arrange
{
    public abstract class Arranger
    {
        public IManager Manager { get; private set; }
        public IMat Target { get; private set; }
        public int CellSize { get; private set; }
        public TaskHelper ExecuteTask { get; private set; }
        /// <summary>
        /// Filled by ArrangeExec and emptied at the start of every Arrange call.
        /// </summary>
        public IList<FreeFormInfoOnMatList> Faileds { get; private set; }
        public event ArrangeProcessedFormEventHandler ProgressedForm;

        public Arranger(IManager manager, IMat target, int cellSize, TaskHelper task)
        {
            this.Manager = manager;
            Target = target;
            CellSize = cellSize;
            Faileds = new List<FreeFormInfoOnMatList>();
            ExecuteTask = task;
        }

        public bool Arrange()
        {
            Faileds.Clear();
            ArrangeInit();
            ArrangeExec();
            return (Faileds.Count == 0);
        }
        protected void CallHandler(int count)
        {
            ProgressedForm?.Invoke(this, new ArrangeProcessedFormEventArgs(count));
        }
        protected virtual void ArrangeInit() { }
        protected abstract void ArrangeExec();
    }
}
