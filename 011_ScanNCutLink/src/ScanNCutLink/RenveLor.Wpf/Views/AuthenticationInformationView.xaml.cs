/*
 * Code-behind for a dialog window built on BaseDialogWindow; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// AuthenticationInformationView.xaml の相互作用ロジック
    /// </summary>
    public partial class AuthenticationInformationView : Views.CustomControl.BaseDialogWindow
    {
        public AuthenticationInformationView()
        {
            InitializeComponent();
        }
    }
}
