/*
 * Implements the login service by showing a topmost login dialog modally on the UI thread and
 * reporting whether it returned true. ShowUpdateDialog answers from the stored settings without
 * showing anything.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Plugin.Wpf.Views;

namespace RenveLor.Plugin.Wpf.Services
{
    public class LoginService : ILoginService
    {
        public void BringSplashToFront()
        {
        }

        public void CloseSplash()
        {
        }

        public async Task<bool> ShowLogin()
        {
            Dispatcher dp = System.Windows.Application.Current.Dispatcher;

            // On the UI thread the dialog is shown directly. From any other thread, the method
            // re-enters itself through the dispatcher so that the dialog runs on the UI thread.
            if (dp.CheckAccess())
            {
                var dialogResult = false;
                var screenName = new LoginDialogView();
                CDI.Resolve<IGoogleAnalyticsService>().TrackView(screenName.GetType().ToString());
                screenName.Topmost = true;

                try
                {
                    // GetValueOrDefault maps a null dialog result to false.
                    dialogResult = screenName.ShowDialog().GetValueOrDefault();
                }
                catch (Exception ex)
                {
                    // A failure while showing the dialog is logged, with the call blocking until
                    // the entry is written, and the method then returns false.
                    LogOutputUtil
                        .WriteAsync(CYROVIA.LogOutput.Event.SystemError, "Login", ex.ToString())
                        .Wait(); // call this synchronously
                }

                return dialogResult;
            }

            // Invoke runs ShowLogin on the UI thread and hands back its task, which is awaited
            // here for the result.
            return await dp.Invoke(() => this.ShowLogin());
        }

        public void ShowSplash()
        {
        }

        public void ShowNewsDialog()
        {
        }

        public void CloseUpdateDialog()
        {
        }

        public Tuple<bool, bool> ShowUpdateDialog(bool isMondateyUpdate, bool isLatest)
        {
            // The first item is always false, and the second is the stored AlwaysCheckUpdate
            // setting.
            return Tuple.Create(false, ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate);
        }

        public void UpdateSplashStatusLabel(string status)
        {
        }
    }
}
