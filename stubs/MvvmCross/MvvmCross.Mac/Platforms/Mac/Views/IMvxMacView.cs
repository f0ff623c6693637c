// Stands in for MvvmCross's Mac platform (not served here): a Mac view and the request it was made for.
using MvvmCross.Core.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Mac.Views
{
    public interface IMvxMacView : IMvxView
    {
        MvxViewModelRequest Request { get; set; }
    }
}
