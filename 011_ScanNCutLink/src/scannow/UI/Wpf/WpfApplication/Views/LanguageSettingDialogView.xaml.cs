/*
 * Code-behind for the language setting dialog; it only loads its XAML layout, on top of the shared
 * dialog window base class.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// LanguageSettingDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class LanguageSettingDialogView : CustomControl.BaseDialogWindow
    {
        public LanguageSettingDialogView()
        {
            InitializeComponent();
        }     
    }
}
