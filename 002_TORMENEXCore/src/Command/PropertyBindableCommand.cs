/*
 * Wraps delegates as an ICommand that also exposes its can-execute result as the Executable
 * property, so a view can bind to that result as well as use the command. The ICommand members go
 * through the virtual CanExecuteWith and ExecuteWith. The base ignores the parameter, and the
 * generic subclass overrides both to pass it on. Nothing is watched automatically:
 * RaiseCanExecuteChanged must be called when the predicate's inputs change, and it raises both
 * CanExecuteChanged and a change of Executable.
 */
namespace TORMENEX.Core.Command
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    /// <summary>
    /// ICommand whose executability is also a bindable property (Executable).
    /// </summary>
    public class PropertyBindableCommand : ICommand, INotifyPropertyChanged
    {
        private readonly Action execute;

        private readonly Func<bool> canExecute;

        public PropertyBindableCommand(Action execute)
            : this(execute, null)
        {
        }

        public PropertyBindableCommand(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool Executable
        {
            get { return this.CanExecute(); }
        }

        public bool CanExecute()
        {
            // Without a predicate the command is always executable.
            return this.canExecute == null || this.canExecute();
        }

        public void Execute()
        {
            this.execute();
        }

        public void RaiseCanExecuteChanged()
        {
            this.CanExecuteChanged?.Invoke(this, EventArgs.Empty);
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Executable)));
        }

        protected virtual bool CanExecuteWith(object parameter)
        {
            return this.CanExecute();
        }

        protected virtual void ExecuteWith(object parameter)
        {
            this.Execute();
        }

        public bool CanExecute(object parameter)
        {
            return this.CanExecuteWith(parameter);
        }

        public void Execute(object parameter)
        {
            this.ExecuteWith(parameter);
        }
    }

    /// <summary>
    /// PropertyBindableCommand taking a parameter; without one it uses default(T).
    /// </summary>
    public class PropertyBindableCommand<T> : PropertyBindableCommand
    {
        private readonly Action<T> execute;

        private readonly Func<T, bool> canExecute;

        public PropertyBindableCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public PropertyBindableCommand(Action<T> execute, Func<T, bool> canExecute)
            : base(() => execute(default(T)), canExecute == null ? (Func<bool>)null : () => canExecute(default(T)))
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter)
        {
            return this.canExecute == null || this.canExecute(parameter);
        }

        public void Execute(T parameter)
        {
            this.execute(parameter);
        }

        protected override bool CanExecuteWith(object parameter)
        {
            // A null parameter becomes default(T), so for a value type such as int it gives 0
            // instead of failing the unboxing cast. A parameter of another type throws
            // InvalidCastException.
            return this.CanExecute(parameter == null ? default(T) : (T)parameter);
        }

        protected override void ExecuteWith(object parameter)
        {
            this.Execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
