using System;
using RenveLor.Core.ViewModels;
using ScanCanvas;

namespace RenveLor.Plugin.Wpf.Views
{
    /// <summary>
    /// Interaction logic for FcmPreviewView.xaml: shows the preview of the FCM before it is sent
    /// </summary>
    public partial class FcmPreviewView : RenveLor.Wpf.Views.CustomControl.BaseDialogWindow
    {
        public FcmPreviewView()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            previewImage.Source = ImageUtil.ByteArrayToBitmapImage(Convert.FromBase64String((DataContext as FcmPreviewViewModel).PreviewImageData));
        }
    }
}
