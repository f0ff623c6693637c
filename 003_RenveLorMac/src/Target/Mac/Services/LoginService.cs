/*
 * Opens the Mac login, news and update windows; the splash members have empty bodies and do
 * nothing. ShowLogin runs the login window modally and reports success by comparing the modal
 * result with LOGIN_SUCCESS. ShowUpdateDialog reads the user's choices back from its view model
 * once ShowWindow returns.
 */
using System;
using System.Threading.Tasks;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views;
using RenveLor.Mac.Views.Windows;
using RenveLor.Plugin.Mac.Views.Windows;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// The Mac program's login service: the login window as the plugin's, and the program's news and update dialogs
    /// </summary>
    public class LoginService : DialogServiceBase, ILoginService
    {
        public void BringSplashToFront()
        {
        }

        public void CloseSplash()
        {
        }

        public async Task<bool> ShowLogin()
        {
            var loginPageViewController = new LoginWindowController();
            // The body has no await, so it runs synchronously and returns an already completed
            // task. The result is true only when the modal response equals
            // LoginWindowController.LOGIN_SUCCESS.
            return WindowManager.RunModalForWindow(loginPageViewController.Window, true) == LoginWindowController.LOGIN_SUCCESS;
        }

        public void ShowSplash()
        {
        }

        public void ShowNewsDialog()
        {
            ShowWindow(new GeneralDialogController(new NewsDialogViewController(new NewsDialogViewModel())).Window);
        }

        public void CloseUpdateDialog()
        {
            Dismiss();
        }

        public Tuple<bool, bool> ShowUpdateDialog(bool isMondateyUpdate, bool isLatest)
        {
            var vm = new UpdateDialogViewModel(isMondateyUpdate, this, isLatest);
            ShowWindow(new GeneralDialogController(new UpdateDialogViewController(vm)).Window);
            // Item1 is NeedUpdate and Item2 is AlwaysCheckUpdate, both read from the view model
            // after ShowWindow returns.
            return Tuple.Create(vm.NeedUpdate, vm.AlwaysCheckUpdate);
        }

        public void UpdateSplashStatusLabel(string status)
        {
        }
    }
}
