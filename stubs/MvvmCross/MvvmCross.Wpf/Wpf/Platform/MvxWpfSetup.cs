// Stands in for MvvmCross's WPF platform (not served here): Setup over the UI thread's Dispatcher and a presenter.
using System.Windows.Threading;
using MvvmCross.Core.Platform;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Wpf.Views;

namespace MvvmCross.Wpf.Platform
{
    public abstract class MvxWpfSetup : MvxSetup
    {
        private readonly Dispatcher uiThreadDispatcher;
        private readonly IMvxWpfViewPresenter presenter;

        protected MvxWpfSetup(Dispatcher uiThreadDispatcher, IMvxWpfViewPresenter presenter)
        {
            this.uiThreadDispatcher = uiThreadDispatcher;
            this.presenter = presenter;
        }

        protected override MvxMainThreadDispatcher CreateMainThreadDispatcher()
        {
            return new MvxMainThreadDispatcher(new DispatcherSynchronizationContext(uiThreadDispatcher));
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxWpfViewPresenter>(presenter);
            return presenter;
        }
    }
}
