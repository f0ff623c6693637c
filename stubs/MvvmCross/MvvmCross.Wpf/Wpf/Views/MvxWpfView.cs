// Stands in for MvvmCross's WPF platform (not served here): a UserControl whose view model is its DataContext.
using System.Windows.Controls;
using MvvmCross.Core.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Wpf.Views
{
    public class MvxWpfView : UserControl, IMvxView
    {
        public IMvxViewModel ViewModel
        {
            get { return DataContext as IMvxViewModel; }
            set { DataContext = value; }
        }
    }
}
