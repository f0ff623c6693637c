/*
 * Base for services that show a WPF window as a modal dialog bound to a view model. ShowWindow
 * stores the window in a field so that Dismiss can later close it. It then sets ownership,
 * placement and icon, optionally records a view, and blocks in ShowDialog until the window closes.
 */
using System.Linq;
using System.Windows;
using TORMENEX.Utils;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Core;
using RenveLor.Core;
using RenveLor.Core.Models;

namespace RenveLor.Wpf.Services
{
    public class WindowServiceBase : MvxMainThreadDispatchingObject, IWindowService
    {
        protected Window window;

        public void Dismiss()
        {
            // Does nothing if no window has been shown yet.
            window?.Close();
        }
        
        protected void ShowWindow(Window window, MvxViewModel viewModel, bool isTrackView = true)
        {
            this.window = window;
            window.Topmost = true;
            
            // The owner is the one active visible window; if there is none the owner is null, and
            // if there is more than one SingleOrDefault throws InvalidOperationException.
            window.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive && w.Visibility == Visibility.Visible);
            
            window.ShowInTaskbar = false;
            window.WindowStartupLocation = window.Owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            window.ResizeMode = ResizeMode.NoResize;
            window.DataContext = viewModel;
            // Handlers are attached before ShowDialog because that call blocks and raises these
            // events while the window opens.
            window.SourceInitialized += (obj, args) =>  WindowUtil.HideIcon(obj as Window);
            if (isTrackView)
            {
                // Reports the window's full type name as the tracked view.
                CDI.Resolve<IGoogleAnalyticsService>().TrackView(window.GetType().ToString());
            }

            window.Loaded += (o, e) =>
            {
                window.Activate();
            };
            
            window.ShowDialog();
        }
    }
}
