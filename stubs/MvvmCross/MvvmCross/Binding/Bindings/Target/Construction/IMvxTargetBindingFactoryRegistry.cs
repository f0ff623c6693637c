// Stands in for MvvmCross (not served here): makes the target binding for a target and a name.
using System;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TTarget>(string customName, Func<TTarget, IMvxTargetBinding> creator) where TTarget : class;
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }
}
