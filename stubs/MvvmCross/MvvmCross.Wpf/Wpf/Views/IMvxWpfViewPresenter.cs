// Stands in for MvvmCross's WPF platform (not served here): the WPF presenter.
using System.Windows;
using MvvmCross.Core.Views;

namespace MvvmCross.Wpf.Views
{
    public interface IMvxWpfViewPresenter : IMvxViewPresenter
    {
        void Present(FrameworkElement frameworkElement);
    }
}
