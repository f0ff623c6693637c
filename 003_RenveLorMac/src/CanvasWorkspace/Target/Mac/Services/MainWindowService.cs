/*
 * Lets shared code quit the whole Mac application and retitle the main window, doing nothing for
 * the title when no main window exists.
 */
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    public class MainWindowService : IMainWindowService
    {
        public void Close()
        {
            AppKit.NSApplication.SharedApplication.Terminate(null);
        }

        public void SetMainWindowTitle(string title)
        {
            if (Utils.WindowManager.MainWindow != null)
                Utils.WindowManager.MainWindow.Title = title;
        }
    }
}
