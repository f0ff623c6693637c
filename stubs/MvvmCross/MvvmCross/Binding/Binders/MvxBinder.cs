// Stands in for MvvmCross (not served here): makes a live binding from a target, a target name and a source path.
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Binders
{
    public static class MvxBinder
    {
        public static MvxFullBinding Bind(object dataContext, object target, string targetName, string sourcePath, IMvxValueConverter converter, object converterParameter)
        {
            IMvxTargetBindingFactoryRegistry registry;
            if (!Mvx.IoCProvider.TryResolve(out registry))
            {
                registry = new MvxTargetBindingFactoryRegistry();
            }
            IMvxTargetBinding targetBinding;
            if (!registry.TryCreateBinding(target, targetName, out targetBinding))
            {
                MvxTrace.Warning("Binding target " + targetName + " not found on " + (target == null ? "null" : target.GetType().Name));
                return null;
            }
            return new MvxFullBinding(targetBinding, sourcePath, converter, converterParameter) { DataContext = dataContext };
        }
    }
}
