// Stands in for MvvmCross's Mac platform (not served here): creates the view controller of a view model.
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Platforms.Mac.Views
{
    public interface IMvxMacViewCreator
    {
        IMvxMacView CreateView(MvxViewModelRequest request);
    }
}
