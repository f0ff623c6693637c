using System.Windows;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AboutDialogView.xaml
    /// </summary>
    public partial class AboutDialogView : Window
    {
        public AboutDialogView()
        {
            InitializeComponent();
        }
    }
}
