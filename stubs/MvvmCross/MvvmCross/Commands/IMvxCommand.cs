// Stands in for MvvmCross (not served here): command interface.
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
        bool CanExecute();
        void Execute();
        void RaiseCanExecuteChanged();
    }
}
