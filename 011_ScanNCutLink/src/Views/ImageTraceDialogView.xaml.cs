/*
 * Code-behind for a WPF dialog that builds its XAML content and, once the window closes, disposes
 * the trace canvas and its view model.
 */
using System;
using Microsoft.Win32;
using System.Windows.Controls;


using RenveLor.Core;
using RenveLor.Core.ViewModels;
using RenveLor.Wpf.Views.CustomControl;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// Interaction logic for ImageTraceDialogView.xaml
    /// </summary>
    public partial class ImageTraceDialogView : BaseDialogWindow
    {
        public ImageTraceDialogView()
        {
            InitializeComponent();
        }

        private void ImageTraceDialogWindow_Closed(object sender, EventArgs e)
        {
            this.imageTraceCanvasView.Dispose();
            (this.DataContext as ImageTraceDialogViewModel).Dispose();
            // Clearing the data context afterwards detaches the window's bindings from the
            // disposed view model.
            this.DataContext = null;
        }
    }
}
