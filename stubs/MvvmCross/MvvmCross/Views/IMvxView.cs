// Stands in for MvvmCross (not served here): a view holding its view model.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Views
{
    public interface IMvxView
    {
        IMvxViewModel ViewModel { get; set; }
    }
}
