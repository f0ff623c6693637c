/*
 * Startup UI: the splash screen, login, news and update dialogs. ShowUpdateDialog returns a pair
 * of flags.
 */
using System;
using System.Threading.Tasks;

namespace RenveLor.Core.Services
{
    public interface ILoginService
    {
        void ShowSplash();
        void CloseSplash();
        Task<bool> ShowLogin();
        void ShowNewsDialog();
        void UpdateSplashStatusLabel(string status);
        void BringSplashToFront();
        Tuple<bool, bool> ShowUpdateDialog(bool isMondateyUpdate, bool isLatest);
        void CloseUpdateDialog();
    }
}
