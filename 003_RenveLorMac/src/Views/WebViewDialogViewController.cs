/*
 * Base controller for dialogs that host a WKWebView from the WebViewDialogView nib. SetBindings
 * starts key-value observation of the web view's URL. ObserveValue turns each new URL into a
 * decoded string and raises UrlChanged. When the view first enters a window, the controller hooks
 * the window's close event. Closing then detaches the web view's delegates and stops the URL
 * observation.
 */
using System;
using Foundation;
using WebKit;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Base;
using System.Web;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Views
{
	public partial class WebViewDialogViewController : ViewControllerBase
	{
		#region Public Events
		public delegate void UrlChangedDelegate(string url);
		public event UrlChangedDelegate UrlChanged;
		#endregion

		#region Computed Properties
		public virtual WKWebView WebView { 
			get { 
				return this.webView;
			}
		}
		#endregion

		#region Constructors

		public WebViewDialogViewController(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public WebViewDialogViewController(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Subclasses that call base() load this same nib from the main bundle; the protected
		/// constructor lets them name another nib.
		/// </summary>
		public WebViewDialogViewController()
			: base ("WebViewDialogView", NSBundle.MainBundle)
		{
			Initialize ();
		}

		protected WebViewDialogViewController(string viewName)
			: base(viewName, NSBundle.MainBundle)
		{
			Initialize();
		}

		void Initialize()
		{
		}
	
		#endregion

		#region UIViewController
		protected override void InitializeViews ()
		{
			// View.Window is only available after the view is in a window, so the close hook waits
			// for the view's one-shot event.
			View.DidMoveToWindow += () => {
				View.Window.WillClose += Window_WillClose;
			};
		}

		void Window_WillClose (object sender, EventArgs e)
		{
			// Runs when the window closes, including through CloseWindow, and undoes what
			// ViewDidLoad and SetBindings attached.
			WebView.NavigationDelegate = null;
			WebView.UIDelegate = null;
			WebView.RemoveObserver (this, new NSString ("URL"));
		}
		#endregion

		#region Unsafe Methods
		protected unsafe override void SetBindings()
		{
			// The New option makes the change dictionary carry ChangeNewKey, which ObserveValue
			// reads.
			WebView.AddObserver(this, new NSString ("URL"), NSKeyValueObservingOptions.New, IntPtr.Zero);
		}

		public override void ObserveValue (NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
		{
			if (keyPath == "URL") {
				// The cast yields null when the new value is not an NSUrl, and then no event is
				// raised.
				var destUrl = change [NSObject.ChangeNewKey] as NSUrl;
				if (destUrl != null) {
					// UrlDecode turns escapes such as "%20" into a space, and "+" also into a
					// space, before subscribers see the address.
					UrlChanged?.Invoke(HttpUtility.UrlDecode (destUrl.AbsoluteString));
				}
			}
		}
		#endregion

		#region Public methodds
		#endregion

		#region SubView

		/// <summary>
		/// Gets the view.
		/// </summary>
		/// <value>The view.</value>
		public new WebViewDialogView View
		{
			get { return (WebViewDialogView)base.View; }
		}

		#endregion

		#region Designer Properties
		[Export("TitleClose")]
		public string TitleClose {
			get { return Strings.BUTTON_TITLE_CLOSE; }
		}
		#endregion
		#region Designer Actions
		#endregion

		#region Designer Action
		[Action ("CloseWindow:")]
		void CloseWindow (NSObject sender)
		{
			// Closing the window raises WillClose, which triggers the cleanup in Window_WillClose.
			View.Window.Close ();
		}
		#endregion

	}
}
