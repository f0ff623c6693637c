// Stands in for MvvmCross (not served here): ShowViewModel hands a request to the registered presenter.
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelRequest(typeof(TViewModel));
            InvokeOnMainThread(() => Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Show(request));
            return true;
        }
    }
}
