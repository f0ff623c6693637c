namespace RenveLor.Core.Services
{
    /// <summary>
    /// ページ（第１階層ViewModelに対応）間の遷移を管理するサービスinterface<br/>
    /// 指定したPageへjumpするような使い方も可能。
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// 引数のnextPageで指定されたページへ遷移します。<br/>
        /// </summary>
        /// <param name="nextPage">遷移先のページ名</param>
        void MoveTo(Pages nextPage);
    }
}
