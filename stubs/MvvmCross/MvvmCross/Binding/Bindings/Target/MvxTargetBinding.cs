// Stands in for MvvmCross (not served here): base of target bindings, also of custom ones.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target
{
    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; private set; }

        public abstract Type TargetType { get; }

        /// <summary>
        /// Nothing in the stub reads this, and MvxFullBinding sends target changes back whatever
        /// the mode, whereas MvvmCross leaves a OneWay binding's source alone.
        /// </summary>
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public abstract void SetValue(object value);

        public virtual void SubscribeToEvents()
        {
        }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }

        // adds a handler of any delegate type that calls action; returns what removes it
        protected static Action Subscribe(object target, EventInfo eventInfo, Action action)
        {
            var parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var handler = Expression.Lambda(eventInfo.EventHandlerType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
            eventInfo.AddEventHandler(target, handler);
            return () => eventInfo.RemoveEventHandler(target, handler);
        }
    }
}
