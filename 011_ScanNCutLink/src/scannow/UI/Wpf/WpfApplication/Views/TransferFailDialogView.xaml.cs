/*
 * Dialog shown after a failed transfer. Clicking its label logs an analytics event and then opens
 * the transfer guide page outside the application.
 */
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// TransferFailDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class TransferFailDialogView : CustomControl.BaseDialogWindow
    {
        public TransferFailDialogView()
        {
            InitializeComponent();
        }

        private void labelScanCanvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main,
                                            GoogleAnalyticsConsts.GAAction_ViewPortalSite1,
                                            string.Empty, 1);

            // UseShellExecute lets the operating system open the URL with its default handler
            // instead of running it as an executable.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(URLUtil.GetTransferGuideURL()) { UseShellExecute = true });
        }
    }
}
