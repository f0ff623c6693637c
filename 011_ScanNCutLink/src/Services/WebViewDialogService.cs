/*
 * Opens the account-management window modally, owned by the active visible window, and records the
 * view with analytics. It returns the view model's RequireGetActivateInfo and then disposes the
 * view model. The two contents-catalog methods have empty bodies.
 */
using System.Linq;
using System.Windows;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Wpf.Views.Web;

namespace RenveLor.Plugin.Wpf.Services
{
    public class WebViewDialogService : IWebViewDialogService
    {
        public bool ShowAccountManageDialog(AccountManagementDialogViewModel vm)
        {
            var window = new AccountManagementWindow();
            // SingleOrDefault yields null when no window is active and visible, and throws when
            // more than one is.
            window.Owner = Application.Current.Windows.OfType<Window>().SingleOrDefault(w => w.IsActive && w.Visibility == Visibility.Visible);
            window.ShowInTaskbar = false;
            // With no owner found, the window is centred on the screen instead of over its owner.
            window.WindowStartupLocation = (window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen);
            window.DataContext = vm;
            window.ResizeMode = ResizeMode.NoResize;

            window.SourceInitialized += (obj, args) =>
            {
                TORMENEX.Utils.WindowUtil.HideIcon(obj as Window);
            };

            CDI.Resolve<IGoogleAnalyticsService>().TrackView(window.GetType().ToString());
            // Activating on Loaded brings the new window to the front once it appears.
            window.Loaded += (o, e) => { window.Activate(); };

            // ShowDialog blocks until the window closes, so the value read below reflects what
            // happened in the dialog.
            window.ShowDialog();

            var returnValue = vm.RequireGetActivateInfo;
            // The result is copied before Dispose, so it is read from the view model while it is
            // still live.
            vm.Dispose();

            return returnValue;
        }

        public void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel vm)
        {

        }

        public void CloseContentsCatalogDialog()
        {
            
        }
    }
}
