// Stands in for MvvmCross (not served here): binds a plain .NET property of the target; the target's
// change ("<Property>Changed", the platform's control events, INotifyPropertyChanged) goes back to the source.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo property;
        private readonly IEnumerable<string> changeEventNames;
        private readonly List<Action> unsubscribers = new List<Action>();
        private object lastValue;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property, IEnumerable<string> changeEventNames)
            : base(target)
        {
            this.property = property;
            this.changeEventNames = changeEventNames;
        }

        public override Type TargetType
        {
            get { return property.PropertyType; }
        }

        public override void SetValue(object value)
        {
            if (property.CanWrite)
            {
                lastValue = value;
                property.SetValue(Target, value);
            }
        }

        public override void SubscribeToEvents()
        {
            if (!property.CanRead)
            {
                return;
            }
            lastValue = property.GetValue(Target);
            // MvvmCross's plain property binding only writes the target. This stub listens to
            // "<Property>Changed", the registry's control events and INotifyPropertyChanged, so
            // every property binding here sends changes back, and lastValue keeps a value just
            // written by SetValue from echoing back.
            foreach (var name in new[] { property.Name + "Changed" }.Concat(changeEventNames))
            {
                var eventInfo = Target.GetType().GetEvent(name);
                if (eventInfo != null)
                {
                    unsubscribers.Add(Subscribe(Target, eventInfo, OnTargetChanged));
                }
            }
            var notifying = Target as INotifyPropertyChanged;
            if (notifying != null)
            {
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    if (e.PropertyName == property.Name)
                    {
                        OnTargetChanged();
                    }
                };
                notifying.PropertyChanged += handler;
                unsubscribers.Add(() => notifying.PropertyChanged -= handler);
            }
        }

        private void OnTargetChanged()
        {
            var value = property.GetValue(Target);
            if (Equals(value, lastValue))
            {
                return;
            }
            lastValue = value;
            FireValueChanged(value);
        }

        protected override void Dispose(bool isDisposing)
        {
            unsubscribers.ForEach(u => u());
            unsubscribers.Clear();
        }

        // the most derived public instance property of that name (a "new" property hides the base one)
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var found = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
