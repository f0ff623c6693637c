/*
 * Declares an undo and redo history with CanUndo, CanRedo, Clear, Cancel and a Changed event.
 * Prohibit and Unprohibit form a pair whose flags both default to true.
 */
namespace ScanCanvas
{
    using Structures;


    public interface IHistoryManager : IManagerBase
    {
        bool NeedSelection { get; }
        bool IsEmpty { get; }

        bool CanUndo { get; }
        bool CanRedo { get; }

        void Clear();

        void Prohibit(bool saveContext = true);
        void Unprohibit(bool needPush = true);

        void PushDo();
        void Undo();
        void Redo();
        void Cancel();

        event HistoryChangedEventHandler Changed;
    }
}
