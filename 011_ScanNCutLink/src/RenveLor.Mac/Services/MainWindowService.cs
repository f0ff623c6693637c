/*
 * Adapts main-window requests to AppKit: closing terminates the whole application, and a title
 * change is applied only when the window manager currently holds a main window.
 */
using AppKit;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;
using Foundation;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// macOS向けメインウィンドウ管理サービス
	/// </summary>
	public class MainWindowService : IMainWindowService
	{
		/// <summary>
		/// メインウィンドウを閉じる
		/// </summary>
		public void Close()
        {
			NSApplication.SharedApplication.Terminate(null);
        }

		/// <summary>
		/// メインウィンドウのタイトルを設定
		/// </summary>
		public void SetMainWindowTitle(string title)
		{
			if (WindowManager.MainWindow != null)
			{
				WindowManager.MainWindow.Title = title;
			}
		}
	}
}
