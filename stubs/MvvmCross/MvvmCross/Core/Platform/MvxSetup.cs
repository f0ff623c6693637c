// Stands in for MvvmCross (not served here): the start-up sequence a platform Setup runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MvvmCross.Base;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.Platform
{
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            var ioc = Mvx.IoCProvider;
            var trace = CreateDebugTrace();
            if (trace != null)
            {
                ioc.RegisterSingleton<IMvxTrace>(trace);
            }
            var dispatcher = CreateMainThreadDispatcher();
            ioc.RegisterSingleton<IMvxMainThreadDispatcher>(dispatcher);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(dispatcher);

            InitializeFirstChance();

            ioc.RegisterSingleton<MvxViewsContainer>(CreateViewsContainer(GetViewAssemblies()));
            ioc.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());

            // A bootstrap action that throws ends Initialize here, while MvvmCross's bootstrap
            // runner logs a warning and goes on with the next action.
            foreach (var bootstrapType in GetType().Assembly.CreatableTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
            {
                ((IMvxBootstrapAction)Activator.CreateInstance(bootstrapType)).Run();
            }

            var app = CreateApp();
            ioc.RegisterSingleton<IMvxApplication>(app);
            app.Initialize();

            InitializeLastChance();
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected virtual IMvxTrace CreateDebugTrace()
        {
            return null;
        }

        protected virtual MvxMainThreadDispatcher CreateMainThreadDispatcher()
        {
            return new MvxMainThreadDispatcher(SynchronizationContext.Current);
        }

        protected virtual MvxViewsContainer CreateViewsContainer(Assembly[] viewAssemblies)
        {
            return new MvxViewsContainer(viewAssemblies);
        }

        // the Setup's assembly and those it references that are built on MvvmCross
        protected virtual Assembly[] GetViewAssemblies()
        {
            // MvvmCross's default returns only the Setup's own assembly, while this stub also adds
            // referenced assemblies that are built on MvvmCross.
            var own = GetType().Assembly;
            var referenced = own.GetReferencedAssemblies()
                .Select(Assembly.Load)
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name.StartsWith("MvvmCross", StringComparison.Ordinal)));
            return new[] { own }.Concat(referenced).ToArray();
        }

        protected virtual void InitializeFirstChance()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }
    }
}
