/*
 * Code-behind for the transfer success dialog; it only loads its XAML layout through the shared
 * dialog base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// TransferSuccessDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class TransferSuccessDialogView : CustomControl.BaseDialogWindow
    {
        public TransferSuccessDialogView()
        {
            InitializeComponent();
        }        
    }
}
