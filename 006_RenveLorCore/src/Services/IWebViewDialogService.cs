/*
 * Shows account management and returns a bool; opens the contents catalog dialog and closes it
 * with a separate call.
 */
using RenveLor.Core.ViewModels;

namespace RenveLor.Core.Services
{
    public interface IWebViewDialogService
    {
        bool ShowAccountManageDialog(AccountManagementDialogViewModel vm);

        void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel vm);

        void CloseContentsCatalogDialog();
    }
}
