using MvvmCross.Core.ViewModels;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 汎用的なウィンドウサービス。登録処理後に他のService同様に、窓を出したアプリとして動作可能です。
    /// </summary>
    public interface IGeneralWindowService
    {
        /// <summary>  プレゼンターを用いて子ウィンドウを開く。</summary>
        /// <param name="viewmodel"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="title"></param>
        void Show(MvxViewModel viewmodel, float w, float h, string title = "");

        /// <summary>
        /// 新しいWindowを表示します。WindowTypeを指定してください。
        /// </summary>
        /// <param name="viewmodel"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <param name="title"></param>
        /// <param name="type"></param>
        void Show(MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "");

        /// <summary>
        /// ウィンドウを閉じます。
        /// </summary>
        void Dismiss();
    }
}
