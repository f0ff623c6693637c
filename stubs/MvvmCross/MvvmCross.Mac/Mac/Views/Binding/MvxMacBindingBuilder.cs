// Stands in for MvvmCross's Mac platform (not served here): registers the binding targets of Mac views:
// their plain properties and events; a bound property is read back after "Activated" (buttons, check boxes,
// pop-ups) or "Changed" (text fields); then the Setup's custom factories.
using System;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;

namespace MvvmCross.Mac.Views.Binding
{
    public class MvxMacBindingBuilder
    {
        private readonly Action<IMvxTargetBindingFactoryRegistry> fillTargetFactories;

        public MvxMacBindingBuilder(Action<IMvxTargetBindingFactoryRegistry> fillTargetFactories)
        {
            this.fillTargetFactories = fillTargetFactories;
        }

        public void DoRegistration()
        {
            var registry = new MvxTargetBindingFactoryRegistry();
            registry.ValueChangedEventNames.Add("Activated");
            registry.ValueChangedEventNames.Add("Changed");
            fillTargetFactories(registry);
            Mvx.IoCProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
        }
    }
}
