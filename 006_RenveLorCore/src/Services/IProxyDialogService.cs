/*
 * Contract that shows a proxy dialog and returns a bool result.
 */
namespace RenveLor.Core.Services
{
    public interface IProxyDialogService
    {
        bool ShowProxyDialog();
    }
}
