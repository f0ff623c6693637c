/*
 * Main window control: setting its title and closing it.
 */
namespace RenveLor.Core.Services
{
    ///<summary>
    /// 入力に依存しているので、Dockの処理を移行できなかった。
    ///</summary>
    public interface IMainWindowService
    {
        void SetMainWindowTitle(string title);
        void Close();
    }
}
