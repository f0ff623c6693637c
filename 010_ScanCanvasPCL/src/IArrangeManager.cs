/*
 * Describes an arrangement run over a manager within mat bounds that reports through progress and
 * completion events, so handlers should be attached before Execute.
 */
using ScanCanvas.Structures;

namespace ScanCanvas
{
    public interface IArrangeManager
    {
        void Execute(IManager manager, Rect matBounds);
        event ArrangeProgressEventHandler Progress;
        event ArrangeExecuteDoneEventHandler ExecuteDone;
   }
}
