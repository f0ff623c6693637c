// Stands in for MvvmCross (not served here): command over an Action and an optional Func<bool>.
using System;
using MvvmCross.Commands;

namespace MvvmCross.Core.ViewModels
{
    public class MvxCommand : IMvxCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Handlers are held strongly and raised on the calling thread, while MvvmCross's commands
        /// keep CanExecuteChanged handlers through weak references.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute()
        {
            return canExecute == null || canExecute();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecute();
        }

        public void Execute()
        {
            if (CanExecute())
            {
                execute();
            }
        }

        public void Execute(object parameter)
        {
            Execute();
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
