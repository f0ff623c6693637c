/*
 * Shows web-view dialogs. The account-management dialog goes through the base ShowWindow, and its
 * view model's flag is read after that call returns. The contents-catalog dialog opens as a
 * floating window, and its reference is kept so it can be closed later.
 */
using AppKit;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Windows;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.Core.ViewModels;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// ダイアログを表示（WKWebView系）
	/// </summary>
	public class WebViewDialogService : DialogServiceBase, IWebViewDialogService
	{
		/// <summary>
		/// Most recently shown catalog window; it is null until the first show, and closing does
		/// nothing while it is null.
		/// </summary>
		private NSWindow contentsCatalogWindow;

		/// <summary>
		/// コンテンツカタログダイアログを閉じる
		/// </summary>
		public void CloseContentsCatalogDialog()
		{
			this.contentsCatalogWindow?.Close();
		}

		/// <summary>
		/// アカウント管理ダイアログを表示
		/// </summary>
		/// <param name="vm"></param>
		/// <returns>true:アクティベートが必要 / false：アクティベート不要</returns>
		public bool ShowAccountManageDialog(AccountManagementDialogViewModel vm)
		{
			base.ShowWindow(vm);

			var result = vm.RequireGetActivateInfo;

			// The flag is read before disposing, and callers must not reuse vm after this call.
			vm.Dispose();

			return result;
		}

		/// <summary>
		/// コンテンツカタログダイアログを表示
		/// </summary>
		/// <param name="vm">Vm.</param>
		public void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel vm)
		{
			var c = new FloatDialogController(ViewUtil.CreateViewController(vm));

			DialogServiceBase.AdjustWindowFrame(c.Window, MainWindow);

			this.contentsCatalogWindow = c.Window;
			this.contentsCatalogWindow.ReleasedWhenClosed = true;

			// These handlers run in subscription order: the view model's closing command runs
			// first, then the window is removed from WindowManager.
			this.contentsCatalogWindow.WillClose += (sender, e) => vm.ClosingWindowCommand.Execute();
			this.contentsCatalogWindow.WillClose += (sender, e) => WindowManager.Remove(this.contentsCatalogWindow, false);

			// Records a screen view under the full type name of the catalog's content controller.
			CDI.Resolve<IGoogleAnalyticsService>().TrackView(this.contentsCatalogWindow.ContentViewController.GetType().ToString());

			c.ShowWindow(null);
		}
	}
}
