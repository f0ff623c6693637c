/*
 * Adds an authorization header to web view navigations, downloads PDF responses instead of showing
 * them, and maps navigation failures to error dialogs. The header string given to the constructor
 * is split into a key and value that DecidePolicy adds to requests lacking it. A PDF response
 * cancels the navigation, copies the web view's cookies into the shared cookie storage, fetches
 * the file on a background task while a progress indicator shows, and then asks PDFManager for a
 * save location. When the web content process dies, the page is reloaded.
 */
using System;
using WebKit;
using MvvmCross.Platform.Platform;
using Foundation;
using Security;
using System.Net.Http;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using System.Threading.Tasks;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Services;
using System.Linq;

namespace RenveLor.Mac.Views
{
    public class WebViewNavigationDelegate : WKNavigationDelegate
    {
        public string AuthHeaderKeyAndValue;

        public WebViewNavigationDelegate(string authHeader)
        {
            AuthHeaderKeyAndValue = authHeader;
        }

        public override void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            var headers = navigationAction.Request.Headers;
            // The key is the text before the first colon and the value is the trimmed text after
            // the last one, so "Authorization: Bearer abc" gives key "Authorization" and value
            // "Bearer abc".
            string key = AuthHeaderKeyAndValue.Split(':').First();
            string value = AuthHeaderKeyAndValue.Split(':').Last().Trim();

            // A request that already has the header passes unchanged, which also keeps the
            // reloaded request from being re-issued again.
            if (headers[key] != null)
            {
                decisionHandler(WKNavigationActionPolicy.Allow);
                return;
            }
            var newRequest = (NSMutableUrlRequest)navigationAction.Request.MutableCopy();
            var dic = new NSMutableDictionary(headers, true);
            dic.SetValueForKey(new NSString(value), new NSString(key));
            newRequest.Headers = dic;
            var url1 = newRequest.Url.AbsoluteString;
            var url2 = newRequest.MainDocumentURL.AbsoluteString;
            // Only a request whose URL equals its main document URL is reloaded with the header.
            // Other frames' requests go on without it, and the original action is still allowed
            // afterwards.
            if (url1.Equals(url2))
            {
                webView.LoadRequest(newRequest);
            }

            decisionHandler(WKNavigationActionPolicy.Allow);
        }


        public override void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {

            var httpResponse = navigationResponse.Response as NSHttpUrlResponse;

            // Any response whose MIME type contains "application/pdf" is cancelled rather than
            // rendered.
            if (navigationResponse.Response.MimeType.Contains("application/pdf"))
            {
                webView.StopLoading();
                decisionHandler(WKNavigationResponsePolicy.Cancel);
                var fileName = httpResponse.SuggestedFilename;
                // The rest of the download runs inside this callback, after the cookies have been
                // copied.
                webView.Configuration.WebsiteDataStore.HttpCookieStore.GetAllCookies((cookies) =>
                {
                    foreach (var cookie in cookies)
                    {
                        NSHttpCookieStorage.SharedStorage.SetCookie(cookie);
                    }
                var indicator = CDI.Resolve<IIndicatorDialogService>();
                NSData pdfData = null;
                Task.Run(() =>
                {
                    pdfData = NSData.FromUrl(httpResponse.Url);
                    InvokeOnMainThread(indicator.Dismiss);
                });
                indicator.Show(Resources.Strings.Resources.LABEL_DOWNLOADING);
                // The save callback writes whatever pdfData holds when it runs, and returns false
                // while that is still null.
                PDFManager.Instance.SelectAndSaveFile(fileName, (filePath) =>
                {
                    return pdfData?.Save(filePath, true) ?? false;
                });
                });
            }
            else
            {
                decisionHandler(WKNavigationResponsePolicy.Allow);
            }
        }

        public override void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
            ShowError(error);
        }

        public override void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
            ShowError(error);
        }

        void ShowError(NSError error)
        {
            // A WebKitErrorDomain error with code 102 returns without showing a dialog.
            if (error.Domain == "WebKitErrorDomain" && error.Code == 102)
            {
                return;
            }

            // A timeout shows the server error, no connection shows the internet error, a
            // cancellation shows nothing, and any other code shows the general network error.
            switch ((NSUrlError)error.Code)
            {
                case NSUrlError.TimedOut:
                    {
                        CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.Canvas_ServerError);
                        break;
                    }
                case NSUrlError.NotConnectedToInternet:
                    {
                        CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.Error_InternetConnection);
                        break;
                    }
                case NSUrlError.Cancelled:
                    {
                        break;
                    }
                default:
                    {   // Bad connection etc.
                        CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.Error_NetworkError);
                        break;
                    }
            }
        }

		public override void ContentProcessDidTerminate(WKWebView webView)
		{
			base.ContentProcessDidTerminate(webView);

			// Reloading after the base call brings the page back in a new content process.
			webView.Reload();
		}
    }
}
