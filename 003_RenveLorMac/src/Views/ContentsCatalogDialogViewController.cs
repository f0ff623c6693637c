/*
 * Shows the contents list page in the shared web view dialog, wired like the account dialog. The
 * differences are the view model's contents URL, its own title and a hidden close button. URL
 * changes reported by the base controller go to the view model's loaded command.
 */
using Foundation;
using WebKit;
using RenveLor.Core.ViewModels;
using AppKit;
using Strings = RenveLor.Resources.Strings.Resources;
using System.Web;

namespace RenveLor.Mac.Views
{
	public partial class ContentsCatalogDialogViewController : WebViewDialogViewController
	{
		public ContentsCatalogDialogViewController() : base() { }

		#region ViewModel

		/// <summary>
		/// Gets or sets the view model.
		/// </summary>
		/// <value>The view model.</value>
		public new ContentsCatalogDialogViewModel ViewModel
		{
			get { return (ContentsCatalogDialogViewModel)base.ViewModel; }
			set { base.ViewModel = value; }
		}

		#endregion

		#region Common Methods

		public override string Title {
			get { return Strings.TITLE_CONTENTS; }
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			// Subscribed after base.ViewDidLoad, so navigations started below are reported to the
			// view model.
			UrlChanged += ViewModel.LoadedCommand.Execute;

			NSUrlRequest req = new NSUrlRequest(new NSUrl(ViewModel.ContentsListUrl));

			// The navigation delegate is built with the view model's auth header pair before
			// LoadRequest, so it is in place for the first navigation.
			this.WebView.NavigationDelegate = new WebViewNavigationDelegate(ViewModel.AuthHeaderKeyAndValue);
			this.WebView.UIDelegate = new WebViewUIDelegate();
			this.WebView.CustomUserAgent = ViewModel.UserAgentValue;

			WebView.LoadRequest(req);
		}

		#endregion

		#region Designer Properties
		/// <summary>
		/// Exported under this key for the nib; true hides the close button, unlike the account
		/// dialog.
		/// </summary>
		[Export ("IsHiddenCloseButton")]
		public bool IsHiddenCloseButton { 
			get { 
				return true;		
			}
		}
		#endregion
		#region Designer Actions
		#endregion
	}
}
