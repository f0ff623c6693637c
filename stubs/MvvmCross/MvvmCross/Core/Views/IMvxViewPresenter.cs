// Stands in for MvvmCross (not served here): shows the view of a requested view model.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Core.Views
{
    public interface IMvxViewPresenter
    {
        void Show(MvxViewModelRequest request);
    }
}
