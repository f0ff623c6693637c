// Stands in for MvvmCross's Mac platform (not served here): Mac Setup (presenter, view creator, bindings).
using System.Reflection;
using AppKit;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.Platform;
using MvvmCross.Core.Views;
using MvvmCross.Mac.Views.Binding;
using MvvmCross.Mac.Views.Presenters;
using MvvmCross.Platform;
using MvvmCross.Platforms.Mac.Presenters;
using MvvmCross.Platforms.Mac.Views;

namespace MvvmCross.Mac.Platform
{
    public abstract class MvxMacSetup : MvxSetup
    {
        private INSApplicationDelegate applicationDelegate;
        private NSWindow window;
        private IMvxMacViewPresenter presenter;

        protected MvxMacSetup()
        {
        }

        protected MvxMacSetup(MvxApplicationDelegate applicationDelegate, NSWindow window)
        {
            this.applicationDelegate = applicationDelegate;
            this.window = window;
        }

        public virtual void PlatformInitialize(INSApplicationDelegate applicationDelegate, IMvxMacViewPresenter presenter)
        {
            this.applicationDelegate = applicationDelegate;
            this.presenter = presenter;
        }

        protected virtual IMvxMacViewPresenter CreatePresenter()
        {
            return new MvxMacViewPresenter(applicationDelegate, window);
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            presenter = presenter ?? CreatePresenter();
            Mvx.IoCProvider.RegisterSingleton<IMvxMacViewPresenter>(presenter);
            return presenter;
        }

        protected override MvxViewsContainer CreateViewsContainer(Assembly[] viewAssemblies)
        {
            var container = new MvxMacViewsContainer(viewAssemblies);
            Mvx.IoCProvider.RegisterSingleton<IMvxMacViewCreator>(container);
            return container;
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            new MvxMacBindingBuilder(FillTargetFactories).DoRegistration();
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }
    }
}
