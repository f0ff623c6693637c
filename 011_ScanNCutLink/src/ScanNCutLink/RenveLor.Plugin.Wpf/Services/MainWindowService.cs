/*
 * Closes the main window by shutting down the whole WPF application through
 * Application.Current.Shutdown.
 */
using RenveLor.Core.Services;
using System.Windows;

namespace RenveLor.Plugin.Wpf.Services
{
    public class MainWindowService : IMainWindowService
    {
        public void Close()
        {
            Application.Current.Shutdown();
        }

        public void SetMainWindowTitle(string title)
        {
        }
    }
}
