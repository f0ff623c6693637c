using System.Windows;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// Interaction logic for MessageMultiLineDialogView.xaml
    /// </summary>
    public partial class MessageMultiLineDialogView : Window
    {
        public MessageMultiLineDialogView()
        {
            InitializeComponent();
        }
    }
}
