/*
 * Hosts a WKWebView dialog and reports every change of the page URL through UrlChanged.
 * SetBindings registers this controller as a key-value observer of the web view's URL.
 * ObserveValue decodes each new URL and raises the event. When the window closes, Window_WillClose
 * clears the web view's delegates and removes the observer. That close hook is attached only after
 * the view reaches a window, through the view's one-shot DidMoveToWindow event, because
 * View.Window is not set before then.
 */
using System;
using RenveLor.Mac.Views.Base;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Core.Constants;
using RenveLor.Mac.Services;
using Foundation;
using AppKit;
using MvvmCross.Platform;
using MvvmCross.Platform.WeakSubscription;
using RenveLor.Core.Managers;
using RenveLor.Resources.Strings;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Enums;
using MvvmCross.Binding.BindingContext;
using RenveLor.Core.UserTicket;
using MvvmCross.Core.ViewModels;
using WebKit;
using System.Web;
using RenveLor.Core.DataControllers;
using Strings = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Mac.Views
{
	[Register("WebViewDialogViewController")]
	public class WebViewDialogViewController : ViewControllerBase
	{
	    public delegate void UrlChangedDelegate(string url);

        public event UrlChangedDelegate UrlChanged;

	    public virtual WKWebView WebView
	    {
	        get
	        {
                return webView;
	        }
	    }

		#region Constructors

		public WebViewDialogViewController(IntPtr handle) : base(handle)
		{
			this.Initialize ();
		}

		[Export("initWithCoder:")]
		public WebViewDialogViewController(NSCoder coder) : base(coder)
		{
			this.Initialize ();
		}

		public WebViewDialogViewController() : base("WebViewDialogView", NSBundle.MainBundle)
		{
			this.Initialize ();
		}

		/// <summary>
		/// Lets subclasses load a different nib while keeping this controller's logic.
		/// </summary>
		protected WebViewDialogViewController (string viewName) : base (viewName, NSBundle.MainBundle)
		{
			this.Initialize();
		}

		void Initialize ()
		{
		}

		#region Life Cycle
		#endregion

		#region Initialization
		protected override void InitializeViews ()
		{
		    // View.Window is still unset at this point, so the subscription waits until the view
		    // is in a window.
		    View.DidMoveToWindow += () => {
		        View.Window.WillClose += Window_WillClose;
		    };

		}

		[Export("TitleClose")]
		public string TitleClose
		{
			get
			{
				return Strings.BUTTON_TITLE_CLOSE;
			} 
		}
		#endregion

		#endregion

		/// <summary>
		/// Clears both delegates and removes the URL observer added in SetBindings, so the web view
		/// keeps no references back to them once the window is gone.
		/// </summary>
		private void Window_WillClose(object sender, EventArgs e)
		{
		    WebView.NavigationDelegate = null;
		    WebView.UIDelegate = null;
		    WebView.RemoveObserver(this, new NSString("URL"));
		}

		[Action ("CloseWindow:")]
		private void CloseWindow(NSObject sender)
		{
			this.View.Window.Close();
		} 
        
	    protected override void SetBindings()
	    {
            WebView.AddObserver(this, new NSString("URL"), NSKeyValueObservingOptions.New, IntPtr.Zero);           
	    }

	    public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
	    {
            if((string)keyPath == "URL")
            {
                // Because the observer was added with the New option, the new value arrives under
                // ChangeNewKey; a null or non-URL value raises nothing.
                var newUrl = change[NSObject.ChangeNewKey] as NSUrl;

                if (newUrl != null)
                {
                    // The URL is percent-decoded before handlers see it; for example, a %20 in the
                    // absolute string reaches them as a plain space.
                    UrlChanged?.Invoke(HttpUtility.UrlDecode(newUrl.AbsoluteString));
                }
            }
	    }

	    public new WebViewDialogView View
		{
			get { return (WebViewDialogView)base.View; }
		}

		[Outlet]
		WebKit.WKWebView webView { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (webView != null) {
				webView.Dispose ();
				webView = null;
			}
		}
	}
}
