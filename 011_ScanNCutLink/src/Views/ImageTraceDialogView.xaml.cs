using System;
using Microsoft.Win32;
using System.Windows.Controls;

using Craft.Logging;
using Craft.ViewModels.Utils;

using RenveLor.Core;
using RenveLor.Core.ViewModels;
using RenveLor.Wpf.ViewModels;
using RenveLor.Wpf.Views.CustomControl;
using RenveLor.Resources.Dictionaries;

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
            this.DataContext = null;
        }
    }
}
