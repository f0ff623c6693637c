/*
 * Shows the account management web page in the shared web view dialog. On load it points the web
 * view at the view model's account URL and sets the view model's user agent. It gives the
 * navigation delegate the view model's auth header pair. Each URL change the base controller
 * reports goes to the view model's loaded command.
 */
using Foundation;
using WebKit;
using RenveLor.Core.ViewModels;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Views
{
	public partial class AccountManagementDialogViewController : WebViewDialogViewController
	{
		public AccountManagementDialogViewController() : base() { }

		#region ViewModel

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public new AccountManagementDialogViewModel ViewModel
		{
			get { return (AccountManagementDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		#endregion

		#region Common Methods

		public override string Title {
			get { return Strings.TITLE_ACCOUNT; }
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// The base controller raises UrlChanged with the already URL-decoded address, which
			// becomes the argument of the loaded command.
			UrlChanged += ViewModel.LoadedCommand.Execute;

			NSUrlRequest req = new NSUrlRequest(new NSUrl(ViewModel.AccountManagementUrl));

			this.WebView.NavigationDelegate = new WebViewNavigationDelegate(ViewModel.AuthHeaderKeyAndValue);
			this.WebView.UIDelegate = new WebViewUIDelegate();
			this.WebView.CustomUserAgent = ViewModel.UserAgentValue;

			// The delegates and user agent are assigned first, so the initial request already uses
			// them.
			WebView.LoadRequest(req);
		}

		#endregion

		#region Designer Properties
		/// <summary>
		/// Exported under this key for the nib; false leaves the close button visible in this
		/// dialog.
		/// </summary>
		[Export ("IsHiddenCloseButton")]
		public bool IsHiddenCloseButton { 
			get { 
				return false;		
			}
		}
		#endregion
		#region Designer Actions
		#endregion
	}
}
