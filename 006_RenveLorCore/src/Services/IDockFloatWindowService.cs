/*
 * Opens and closes floating windows tied to a view model. ShowFloatWindow takes height before
 * width, the reverse of the usual order.
 */
using MvvmCross.Core.ViewModels;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 「他ウィンドウ(複数)にまたがる」フローティングウィンドウを操作するクラス。
    /// メインウィンドウとは独立したウィンドウ操作のため、IWindowServiceとは分離しました。
    /// </summary>
    public interface IDockFloatWindowService
    {
        /// <summary>
        /// フローティングウィンドウ内の指定ViewModelに対してフォーカスを当てるのであれば、
        /// ViewModelに対して使用して欲しい。
        /// </summary>
        /// <param name="vm"></param>
        void ShowFloatWindow(MvxViewModel vm, double height, double width);
        void CloseFloatWindow(MvxViewModel vm);
    }
}
