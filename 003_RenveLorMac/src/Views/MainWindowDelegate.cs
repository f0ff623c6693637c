/*
 * Window delegate that asks the application manager whether closing may proceed, records the
 * answer in IsClosing, and closes the shared color panel once the window closes.
 */
using AppKit;
using TORMENEX.Core.Model;
using Foundation;
using ObjCRuntime;

namespace RenveLor.Mac.Views
{
    public class MainWindowDelegate : NSWindowDelegate
    {
        public bool IsClosing = false;

        public override bool WindowShouldClose(NSObject sender)
        {
            var result = ApplicationManager.Instance.CanClose();
            IsClosing = result;

            if (IsClosing)
            {
                // A MainWindow that is not currently main is made main before it closes.
                if (sender is MainWindow && (sender as MainWindow).IsMainWindow == false)
                {
                    (sender as MainWindow).MakeMainWindow();
                }
            }
            return result;
        }

        public override void WillClose(NSNotification notification)
        {
            NSColorPanel.SharedColorPanel.Close();
        }
    }
}
