/*
 * Shows the proxy dialog modally over the active window, logs the view with analytics and reports
 * whether the dialog closed with a true result.
 */
using System.Linq;
using System.Windows;
using RenveLor.Core.Services;
using RenveLor.Wpf.Views;
using RenveLor.Core;
using RenveLor.Core.Models;

namespace RenveLor.Wpf.Services
{
    public class ProxyDialogService : IProxyDialogService
    {
        public bool ShowProxyDialog()
        {
            var view = new ProxyDialogView();

            // Track View
            CDI.Resolve<IGoogleAnalyticsService>().TrackView(view.GetType().ToString());

            // SingleOrDefault throws if more than one window reports IsActive. With no active
            // window the owner is null and the dialog centers on the screen.
            view.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive);
            view.WindowStartupLocation = view.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            view.Loaded += (o, e) =>
            {
                view.Activate();
            };
            view.Topmost = true;

            // A DialogResult left null, as when the window is closed without setting it, becomes
            // false.
            return view.ShowDialog().GetValueOrDefault();
        }
    }
}
