/*
 * Code-behind for a dialog window built on BaseDialogWindow; the constructor loads the
 * XAML-defined content through InitializeComponent, which must run before any named element is
 * used.
 */
using System.Windows;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// ImageTraceFileSelectDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class ImageTraceFileSelectDialogView : Views.CustomControl.BaseDialogWindow
    {
        public ImageTraceFileSelectDialogView()
        {
            InitializeComponent();
        }

        private void buttonLocalFile_Click(object sender, RoutedEventArgs e)
        {
        }

        private void buttonCloudFile_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
