/*
 * Decides whether the main window may close by asking ApplicationManager, and stores the answer in
 * IsClosing. It logs a quit event to Google Analytics on every close attempt, whether or not the
 * close is allowed. After the window closes, the shared color panel is closed as well.
 */
using AppKit;
using TORMENEX.Core.Model;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using Foundation;

namespace RenveLor.Mac.Views
{
    public class MainWindowDelegate : NSWindowDelegate
	{
        public bool IsClosing;
		public override bool WindowShouldClose(NSObject sender)
		{
            var result = ApplicationManager.Instance.CanClose();
            IsClosing = result;
            // When closing is allowed and the window is not currently main, it is made main before
            // the close goes ahead.
            if (IsClosing && sender is MainWindow && !((MainWindow)sender).IsMainWindow)
            {
                ((MainWindow)sender).MakeMainWindow();
            }
			//GA
			CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(
				GoogleAnalyticsConsts.GACategory_PC_Main, 
				GoogleAnalyticsConsts.GAAction_Quit,
				"", 
				1);
			
			return result;
		}

		public override void WillClose(NSNotification notification)
		{
			NSColorPanel.SharedColorPanel.Close();
		}
	}
}
