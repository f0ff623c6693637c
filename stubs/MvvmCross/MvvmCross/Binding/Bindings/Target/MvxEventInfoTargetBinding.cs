// Stands in for MvvmCross (not served here): binds a command to an event of the target (e.g. "Activated"):
// the event executes the command when it can execute.
using System;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxEventInfoTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo eventInfo;
        private ICommand command;
        private Action unsubscribe;

        public MvxEventInfoTargetBinding(object target, EventInfo eventInfo)
            : base(target)
        {
            this.eventInfo = eventInfo;
        }

        public override Type TargetType
        {
            get { return typeof(ICommand); }
        }

        public override void SetValue(object value)
        {
            command = value as ICommand;
        }

        public override void SubscribeToEvents()
        {
            unsubscribe = Subscribe(Target, eventInfo, OnEvent);
        }

        private void OnEvent()
        {
            if (command != null && command.CanExecute(null))
            {
                command.Execute(null);
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            unsubscribe?.Invoke();
            unsubscribe = null;
        }
    }
}
