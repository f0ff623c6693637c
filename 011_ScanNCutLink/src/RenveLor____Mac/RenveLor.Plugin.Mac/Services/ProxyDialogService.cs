/*
 * Shows the proxy setting window modally and returns true only when the modal response is OK. When
 * the application's main window is a RenveLor MainWindow, the proxy window is first attached above
 * it as a child.
 */
using AppKit;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;

namespace RenveLor.Plugin.Mac.Services
{
    public class ProxyDialogService : IProxyDialogService
    {
        public ProxyDialogService()
        {
        }

        public bool ShowProxyDialog()
        {
            var controller = new RenveLor.Mac.Views.Windows.ProxySettingWindowController();
            // AppKit releases the window itself when it closes.
            controller.Window.ReleasedWhenClosed = true;

            // Any other main window, or none at all, counts as a test run, and the proxy window is
            // then shown unattached.
            bool isRunningTest = (NSApplication.SharedApplication.MainWindow is RenveLor.Mac.Views.MainWindow == false);
            var targetWindow = isRunningTest ? null : NSApplication.SharedApplication.MainWindow;
            if (targetWindow != null)
            {
                targetWindow.AddChildWindow(controller.Window, NSWindowOrderingMode.Above);
            }

            return WindowManager.RunModalForWindow(window: controller.Window) == NSApplication.NSModalResponseOK;
        }
    }
}
