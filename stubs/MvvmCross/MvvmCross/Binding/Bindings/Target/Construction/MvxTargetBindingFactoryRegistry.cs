// Stands in for MvvmCross (not served here): custom factories first, then a property, then an event of that name.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly List<Tuple<Type, string, Func<object, IMvxTargetBinding>>> customFactories = new List<Tuple<Type, string, Func<object, IMvxTargetBinding>>>();

        // events of the platform's controls after which a bound property is read back (e.g. "Activated")
        public List<string> ValueChangedEventNames { get; } = new List<string>();

        public void RegisterCustomBindingFactory<TTarget>(string customName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class
        {
            customFactories.Add(Tuple.Create<Type, string, Func<object, IMvxTargetBinding>>(typeof(TTarget), customName, target => creator((TTarget)target)));
        }

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName))
            {
                return false;
            }
            // The stub picks the last registered factory whose type the target is an instance of,
            // whereas MvvmCross's registry walks up from the target's own type, so there the
            // factory for the most derived type wins.
            for (var i = customFactories.Count - 1; i >= 0; i--)
            {
                if (customFactories[i].Item2 == targetName && customFactories[i].Item1.IsInstanceOfType(target))
                {
                    binding = customFactories[i].Item3(target);
                    return binding != null;
                }
            }
            var property = MvxPropertyInfoTargetBinding.FindProperty(target.GetType(), targetName);
            if (property != null)
            {
                binding = new MvxPropertyInfoTargetBinding(target, property, ValueChangedEventNames);
                return true;
            }
            var eventInfo = target.GetType().GetEvent(targetName);
            if (eventInfo != null)
            {
                binding = new MvxEventInfoTargetBinding(target, eventInfo);
                return true;
            }
            return false;
        }
    }
}
