/*
 * Code-behind for the license dialog; the constructor only loads the XAML layout, and the dialog
 * behaviour comes from the shared base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// LicenseDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseDialogView : CustomControl.BaseDialogWindow
    {
        public LicenseDialogView()
        {
            InitializeComponent();
        }   
    }
}
