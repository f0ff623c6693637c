// Stands in for MvvmCross's Mac platform (not served here): the Mac presenter.
using MvvmCross.Core.Views;

namespace MvvmCross.Mac.Views.Presenters
{
    public interface IMvxMacViewPresenter : IMvxViewPresenter
    {
    }
}
