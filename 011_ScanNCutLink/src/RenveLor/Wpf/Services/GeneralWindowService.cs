/*
 * Opens a view model in a new WPF window, owned by the currently active application window and
 * centered on it. Each Show call overwrites the one stored window, so Dismiss closes only the most
 * recently opened window.
 */
using System.Windows;
using RenveLor.Core.Services;
using RenveLor.Wpf.Views;
using MvvmCross.Core.ViewModels;
using System.Windows.Controls;
using System;
using System.Linq;

namespace RenveLor.Wpf.Services
{
    public class GeneralWindowService : IGeneralWindowService
    {
        private Window window;
        public void Dismiss()
        {
            // Does nothing if Show has never been called.
            window?.Close();
        }

        public void Show(MvxViewModel viewmodel, float w, float h, string title = "")
        {
            // Defaults to a resizable window that does not block the caller.
            Show(viewmodel, WindowTypes.Modeless, w, h, title);
        }

        public void Show(MvxViewModel viewmodel,WindowTypes type, float w, float h, string title = "")
        {
            window = new Window();
            window.Title = title;
            // The owner stays null when no window is active.
            window.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(v => v.IsActive);
            window.Width = w;
            window.Height = h;
            // The view model itself becomes the content, so WPF renders it through a matching data
            // template.
            window.Content = viewmodel;
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            switch (type)
            {
                case WindowTypes.Modeless:
                    window.ResizeMode = ResizeMode.CanResize;
                    window.Show();
                    break;
                case WindowTypes.Modal:
                    window.ResizeMode=ResizeMode.CanResize;
                    // Blocks until the dialog closes.
                    window.ShowDialog();
                    break;
                case WindowTypes.Modeless_NoResize:
                    window.ResizeMode = ResizeMode.NoResize;
                    window.Show();
                    break;
                case WindowTypes.Modal_NoResize:
                    window.ResizeMode = ResizeMode.NoResize;
                    window.ShowDialog();
                    break;
                default:
                    // An unrecognized type leaves the window created and stored but never shown.
                    break;
            }
        }

        private void Win_Closing(object sender, EventArgs e)
        {
        }
    }
}
