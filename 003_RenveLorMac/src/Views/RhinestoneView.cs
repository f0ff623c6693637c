/*
 * Provides a WebKit navigation delegate and the macOS views and controllers for the Rhinestone
 * screen. The delegate adds an auth header to main-document navigations and cancels PDF responses
 * so it can download and save them itself. It also turns load errors into message dialogs and
 * reloads the page when the web content process ends. RhinestoneViewController puts a
 * RhinestoneContentViewController inside a scroll view and gives that controller its binding set.
 * SetBindings uses the content controller created in InitializeViews, so InitializeViews must run
 * first.
 */
using System;
using System.Linq;
using RenveLor.Core.Services;
using MvvmCross.Binding.BindingContext;

namespace RenveLor.Mac.Views
{
    #region WebViewNavigationDelegate

    public class WebViewNavigationDelegate : WebKit.WKNavigationDelegate
    {
        /// <summary>
        /// Expected as "Key: Value". DecidePolicy splits it on ':' each time it runs, taking the
        /// first piece untrimmed as the header name and the last piece trimmed as the value.
        /// </summary>
        public string AuthHeaderKeyAndValue;
      
        public WebViewNavigationDelegate(string authHeader)
        {
            AuthHeaderKeyAndValue = authHeader;
        }

        /// <summary>
        /// Specify your authentication header in the Navigation Delegate on request navigation.
        /// </summary>
        /// <param name="webView">Web view.</param>
        /// <param name="navigationAction">Navigation action.</param>
        /// <param name="decisionHandler">Decision handler.</param>
        public override void DecidePolicy(WebKit.WKWebView webView, WebKit.WKNavigationAction navigationAction, Action<WebKit.WKNavigationActionPolicy> decisionHandler)
        {
            Foundation.NSDictionary headers = navigationAction.Request.Headers;

            // For "Authorization: Bearer abc", auth is "Authorization" and authValue is "Bearer
            // abc".
            var auth = AuthHeaderKeyAndValue.Split(':').First();
            var authValue = AuthHeaderKeyAndValue.Split(':').Last().Trim();

            // A request that already has the header is allowed unchanged. The request this method
            // reloads below has the header, so it passes here and is not reloaded again.
            if (headers[auth] != null)
            {
                decisionHandler(WebKit.WKNavigationActionPolicy.Allow);
                return;
            }

            // Headers are changed on a mutable copy of the request and a copy of its header
            // dictionary, not on the request WebKit passed in.
            var request = (Foundation.NSMutableUrlRequest)navigationAction.Request.MutableCopy();
            var temp = new Foundation.NSMutableDictionary(headers, true);

            temp.SetValueForKey(new Foundation.NSString(authValue), new Foundation.NSString(auth));

            request.Headers = temp;

            var url = request.Url.AbsoluteString;
            var mainHref = request.MainDocumentURL.AbsoluteString;

            // Only a request whose URL equals its main document URL is reloaded with the header;
            // other requests get no header. The original navigation is still allowed below.
            if(url.Equals(mainHref))
            {
                webView.LoadRequest(request);
            }

            decisionHandler(WebKit.WKNavigationActionPolicy.Allow);
        }

        /// <summary>
        /// PDF responses are cancelled and downloaded outside the web view; all other responses are
        /// allowed.
        /// </summary>
        public override void DecidePolicy(WebKit.WKWebView webView, WebKit.WKNavigationResponse navigationResponse, Action<WebKit.WKNavigationResponsePolicy> decisionHandler)
        {
            // check we have an HTTP response
            var httpResponse = navigationResponse.Response as Foundation.NSHttpUrlResponse;

            // evaluate if it is pdf or not.
            if (navigationResponse.Response.MimeType.Contains("application/pdf"))
            {
                // Stop Webview from loading pdf on it.
                webView.StopLoading();

                // Cancel the navigation response.
                decisionHandler(WebKit.WKNavigationResponsePolicy.Cancel);

                // Uses the file name suggested by the server's response.
                string filename = httpResponse.SuggestedFilename;

                // Copies the web view's cookies into NSHttpCookieStorage.SharedStorage before the
                // download, so the separate request made by NSData.FromUrl can send the same
                // session cookies.
                webView.Configuration.WebsiteDataStore.HttpCookieStore.GetAllCookies((Foundation.NSHttpCookie[] cookies) =>
                {
                    // Add cookies to the storage
                    foreach (var item in cookies)
                    {
                        Foundation.NSHttpCookieStorage.SharedStorage.SetCookie(item);
                    }

				// Download PDF File
                var pdfData = Core.CDI.Resolve<Core.Services.IIndicatorDialogService>().Show(Resources.Strings.Resources.LABEL_DOWNLOADING, () =>
                {
                    // Request to the server to download Pdf file.
                    return Foundation.NSData.FromUrl(httpResponse.Url);
                });


                // Save Pdf file
                Core.Models.PDFManager.Instance.SelectAndSaveFile(filename, (string filePath) =>
                {
					// If the download returned null or the save fails, this gives false, which is
					// cast to ReturnValue.
					return (Core.Models.ReturnValue)(pdfData?.Save(filePath, atomically: true) ?? false);
				});
                });
            }
            else
            {

                //Allow webview to handle the navigation response
                decisionHandler(WebKit.WKNavigationResponsePolicy.Allow);
            }
        }

        /// <summary>
        /// Errors from committed and from provisional navigations both go to ShowError.
        /// </summary>
        public override void DidFailNavigation(WebKit.WKWebView webView, WebKit.WKNavigation navigation, Foundation.NSError error)
        {
            ShowError(error);
        }

        public override void DidFailProvisionalNavigation(WebKit.WKWebView webView, WebKit.WKNavigation navigation, Foundation.NSError error)
        {
            ShowError(error);
        }

        private void ShowError(Foundation.NSError error)
        {
            var errorCode = (int)error.Code;
            var domain = error.Domain;

            if (domain == "WebKitErrorDomain" && errorCode == 102)
                return;

            // The error code is cast to NSUrlError whatever its domain. Cancellation shows
            // nothing, offline and timeout errors get their own ErrorCode, and every other code is
            // shown as ConnectToServerFailed.
            switch ((Foundation.NSUrlError)errorCode)
            {
                case Foundation.NSUrlError.NotConnectedToInternet:
                    Core.CDI.Resolve<Core.Services.IMessageDialogService>().ShowError(Core.Models.ErrorCode.NotConnectedToInternet);
                    break;

                case Foundation.NSUrlError.TimedOut:
                    Core.CDI.Resolve<Core.Services.IMessageDialogService>().ShowError(Core.Models.ErrorCode.TimedOut);
                    break;

                case Foundation.NSUrlError.Cancelled:
                    break;
                    
                default:
                    Core.CDI.Resolve<Core.Services.IMessageDialogService>().ShowError(Core.Models.ErrorCode.ConnectToServerFailed);
                    break;
            }
        }

        /// <summary>
        /// Reloads the page after the web content process terminates.
        /// </summary>
        public override void ContentProcessDidTerminate(WebKit.WKWebView webView)
        {
            base.ContentProcessDidTerminate(webView);
            webView.Reload();
        }
    }
    #endregion


    /// <summary>
    /// Registered under this Objective-C name so the nib can create it with either constructor.
    /// </summary>
    [Foundation.Register("RhinestoneView")]
    public class RhinestoneView : Base.ViewBase
    {
        public RhinestoneView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Foundation.Export("initWithCoder:")]
        public RhinestoneView(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
           
        }

    }

    [Foundation.Register("RhinestoneViewController")]
    public class RhinestoneViewController : Base.ViewControllerBase
    {  
        /// <summary>
        /// Created in InitializeViews and used by SetBindings; it is null until then.
        /// </summary>
        RhinestoneContentViewController vc;

        public RhinestoneViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Foundation.Export("initWithCoder:")]
        public RhinestoneViewController(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

       public RhinestoneViewController() : base("RhinestoneView", Foundation.NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        protected override void InitializeViews()
        {
            View.BackgroundColor = Utils.ColorUtil.PanelBackgroundColor;
            // Sets a clip view from FlippedClipView.GetFlippedClipView as the scroll view's
            // content view before the document view is assigned.
            scrollView.ContentView = Base.FlippedClipView.GetFlippedClipView(clipView);
            // The content controller gets this controller's view model, so both bind to the same
            // RhinestoneViewModel.
            vc = new RhinestoneContentViewController(ViewModel);
            vc.View.Display();
            // The content controller's view is the scrollable document.
            scrollView.DocumentView = vc.View;
        }

        protected override void SetBindings()
        {
            // One binding set is shared: the content controller adds its bindings to it, and Apply
            // then activates all of them at once.
            var set = this.CreateBindingSet<RhinestoneViewController, Core.ViewModels.RhinestoneViewModel>();
            vc.SetBindings(set);

            set.Apply();
        }

        /// <summary>
        /// Hides the base property with a typed cast; this throws if the loaded view is not a
        /// RhinestoneView.
        /// </summary>
        public new RhinestoneView View
        {
            get { return (RhinestoneView)base.View; }
        }

        /// <summary>
        /// Typed wrapper over the base view model; the getter cast throws for any other view model
        /// type.
        /// </summary>
        public new Core.ViewModels.RhinestoneViewModel ViewModel
        {
            get { return (Core.ViewModels.RhinestoneViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title => TitleRhinestone;

        /// <summary>
        /// Exported so Objective-C code and nib bindings can read the localized title.
        /// </summary>
        [Foundation.Export("TitleRhinestone")]
        public string TitleRhinestone
        {
            get
            {
                return Resources.Strings.Resources.TITLE_RHINESTONE;
            }
        }

        #region Designer Outlets ----

        #pragma warning disable 0169, 0414, 0649, 0108
        [Foundation.Outlet]
        AppKit.NSClipView clipView { get; set; }

        [Foundation.Outlet]
        AppKit.NSScrollView scrollView { get; set; }
        #pragma warning restore 0169, 0414, 0649, 0108

        /// <summary>
        /// Disposes each outlet and sets it to null, so calling this again skips outlets already
        /// released.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (clipView != null) {
                clipView.Dispose ();
                clipView = null;
            }
            if (scrollView != null) {
                scrollView.Dispose ();
                scrollView = null;
            }
        }

        #endregion

    }

	/// <summary>
	/// Registered so Interface Builder content can create this view by name.
	/// </summary>
	[Foundation.Register("RhinestoneContentView")]
    public class RhinestoneContentView : AppKit.NSView
    {
        public RhinestoneContentView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Foundation.Export("initWithCoder:")]
        public RhinestoneContentView(Foundation.NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
          
        }
    }
}
