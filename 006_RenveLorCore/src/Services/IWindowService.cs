/*
 * Window service contract with only a parameterless Dismiss call.
 */
namespace RenveLor.Core.Services
{
    /// <summary>
    /// ViewModelに対応するウィンドウを表示/閉じるサービス
    /// </summary>
    public interface IWindowService
    {
        void Dismiss();
    }
}
