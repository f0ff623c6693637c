using System;
using System.Threading.Tasks;

using Foundation;

#if __UNIFIED__
using CoreGraphics;
using RenveLor.Mac.Views.Windows;
using RenveLor.Plugin.Mac.Views.Windows;
#else
using nfloat = System.Single;
#endif

using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.Utils;

namespace RenveLor.Plugin.Mac.Services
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
            var loginPageViewController = new LoginWindowController();
            return RenveLor.Mac.Utils.WindowManager.RunModalForWindow(loginPageViewController.Window, true) == LoginWindowController.LOGIN_SUCCESS;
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
            return Tuple.Create(false, ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate);
        }

        public void UpdateSplashStatusLabel(string status)
        {
        }
    }
}
