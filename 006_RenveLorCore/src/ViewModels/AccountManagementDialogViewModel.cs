/*
 * Prepares what a web view needs to open the account management page: the target URL, a raw
 * Authorization header line and the user agent string, all computed once in the constructor. When
 * the view reports a load through LoadedCommand, RequireGetActivateInfo is raised for other code
 * to read.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using RenveLor.Core.Models;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// Viewmodel
	/// </summary>
	public class AccountManagementDialogViewModel : MvxViewModel
	{
		/// <summary>
		/// Webページをロードが完了したかどうか。
		/// </summary>
		public bool RequireGetActivateInfo { get; set; }

		private IMessageDialogService messageDialogService;

		private IGoogleAnalyticsService gaService;

		/// <summary>
		/// Acc管理URL
		/// </summary>
		public string AccountManagementUrl = "";

		/// <summary>
		/// Auth向けHeader名と値
		/// </summary>
		public string AuthHeaderKeyAndValue = "";

		/// <summary>
		/// ユーザエージェント
		/// </summary>
		public string UserAgentValue = "";

		private PropertyBindableCommand<string> loadedCommand;

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public AccountManagementDialogViewModel()
		{
			this.messageDialogService = CDI.Resolve<IMessageDialogService>();
			this.gaService = CDI.Resolve<IGoogleAnalyticsService>();
			// Initialize
			this.AccountManagementUrl = URLUtil.GetAccountManagementURL();
			// Builds a whole header line ending in CRLF from the access code held when this view
			// model is created; a later change to that code is not reflected here.
			this.AuthHeaderKeyAndValue = string.Format("Authorization: Bearer {0}\r\n", CanvasAccessUtil.AccessCode);
			this.UserAgentValue = HttpClientService.Instance.makeCanvasUserAgent();
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// WebView Loaded event propaty bind.
		/// </summary>
		public PropertyBindableCommand<string> LoadedCommand
		{
			get
			{
				// The loaded URL argument is ignored; any load sets the flag, and nothing in this
				// class clears it.
				return this.loadedCommand ?? (this.loadedCommand = new PropertyBindableCommand<string>((url) =>
				{
					this.RequireGetActivateInfo = true;
				}));

			}
		}

	}
}
