// Plain stand-in for Xamarin.Mac's WebKit (macOS only): a web view keeps the request it was asked to load, asks
// its navigation delegate as WebKit does, fetches the page over HTTP with the request's headers for the response's
// type and keeps its text (the host prints it), and renders nothing;
// the host's "link" follows a link of the page as a click does.
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using AppKit;
using CoreGraphics;
using Foundation;

namespace WebKit
{
    public enum WKNavigationActionPolicy : long
    {
        Cancel = 0,
        Allow = 1,
    }

    public enum WKNavigationResponsePolicy : long
    {
        Cancel = 0,
        Allow = 1,
    }

    public class WKNavigation : NSObject
    {
    }

    public class WKFrameInfo : NSObject
    {
        public bool MainFrame { get; set; } = true;
    }

    public class WKNavigationAction : NSObject
    {
        public NSUrlRequest Request { get; set; }

        public WKFrameInfo TargetFrame { get; set; }

        public WKFrameInfo SourceFrame { get; set; }
    }

    public class WKNavigationResponse : NSObject
    {
        public NSUrlResponse Response { get; set; }

        public bool IsForMainFrame { get; set; } = true;
    }

    public class WKWindowFeatures : NSObject
    {
    }

    public class WKHttpCookieStore : NSObject
    {
        public void GetAllCookies(Action<NSHttpCookie[]> completionHandler)
        {
            // this store is the shared NSHttpCookieStorage, whereas WKWebView keeps its own cookie
            // store apart from it.
            completionHandler(NSHttpCookieStorage.SharedStorage.Cookies);
        }

        public void SetCookie(NSHttpCookie cookie, Action completionHandler)
        {
            NSHttpCookieStorage.SharedStorage.SetCookie(cookie);
            completionHandler?.Invoke();
        }
    }

    public class WKWebsiteDataStore : NSObject
    {
        public static WKWebsiteDataStore DefaultDataStore { get; } = new WKWebsiteDataStore();

        public WKHttpCookieStore HttpCookieStore { get; } = new WKHttpCookieStore();
    }

    public class WKWebViewConfiguration : NSObject
    {
        public WKWebsiteDataStore WebsiteDataStore { get; set; } = WKWebsiteDataStore.DefaultDataStore;
    }

    public interface IWKNavigationDelegate
    {
    }

    public interface IWKUIDelegate
    {
    }

    public class WKNavigationDelegate : NSObject, IWKNavigationDelegate
    {
        public WKNavigationDelegate()
        {
        }

        public WKNavigationDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual void DecidePolicy(WKWebView webView, WKNavigationAction navigationAction, Action<WKNavigationActionPolicy> decisionHandler)
        {
            decisionHandler(WKNavigationActionPolicy.Allow);
        }

        public virtual void DecidePolicy(WKWebView webView, WKNavigationResponse navigationResponse, Action<WKNavigationResponsePolicy> decisionHandler)
        {
            decisionHandler(WKNavigationResponsePolicy.Allow);
        }

        public virtual void DidStartProvisionalNavigation(WKWebView webView, WKNavigation navigation)
        {
        }

        public virtual void DidFinishNavigation(WKWebView webView, WKNavigation navigation)
        {
        }

        public virtual void DidFailNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
        }

        public virtual void DidFailProvisionalNavigation(WKWebView webView, WKNavigation navigation, NSError error)
        {
        }

        public virtual void ContentProcessDidTerminate(WKWebView webView)
        {
        }
    }

    public class WKUIDelegate : NSObject, IWKUIDelegate
    {
        public WKUIDelegate()
        {
        }

        public WKUIDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures) => null;
    }

    public class WKWebView : NSView
    {
        private static readonly HttpClient client = new HttpClient();
        private NSUrl url;
        private int loads;

        public WKWebView()
        {
        }

        public WKWebView(CGRect frame, WKWebViewConfiguration configuration) : base(frame)
        {
            Configuration = configuration ?? new WKWebViewConfiguration();
        }

        public WKWebView(IntPtr handle) : base(handle)
        {
        }

        public WKWebView(NSCoder coder) : base(coder)
        {
        }

        public WKWebViewConfiguration Configuration { get; } = new WKWebViewConfiguration();

        public IWKNavigationDelegate NavigationDelegate { get; set; }

        /// <summary>
        /// the stub never calls this delegate, so CreateWebView is never asked for new windows.
        /// </summary>
        public IWKUIDelegate UIDelegate { get; set; }

        public string CustomUserAgent { get; set; }

        public NSUrlRequest Request { get; private set; }

        public bool IsLoading { get; private set; }

        public string Title { get; private set; }

        // the text of the page as it would show (the host prints it)
        internal string Text { get; private set; }

        [Export("URL")]
        public NSUrl Url
        {
            get { return url; }
            private set
            {
                WillChangeValue("URL");
                url = value;
                DidChangeValue("URL");
            }
        }

        /// <summary>
        /// everything runs synchronously, the fetch included, so all delegate calls happen before
        /// this returns; WKWebView starts the load and returns at once.
        /// </summary>
        public WKNavigation LoadRequest(NSUrlRequest request)
        {
            var navigation = new WKNavigation();
            var navigationDelegate = NavigationDelegate as WKNavigationDelegate;
            var allowed = true;
            var load = ++loads;
            // the delegate sees the request as WebKit hands it over, with the main document's URL; a load it starts meanwhile replaces this one
            var action = (NSUrlRequest)request.MutableCopy();
            action.MainDocumentURL = action.MainDocumentURL ?? request.Url;
            navigationDelegate?.DecidePolicy(this, new WKNavigationAction { Request = action, TargetFrame = new WKFrameInfo() }, policy => allowed = policy == WKNavigationActionPolicy.Allow);
            if (!allowed || load != loads)
            {
                return navigation;
            }
            Request = request;
            NSApplicationHost.Report.Opened("page", request.Url?.AbsoluteString);
            Url = request.Url;
            IsLoading = true;
            navigationDelegate?.DidStartProvisionalNavigation(this, navigation);
            NSHttpUrlResponse response;
            try
            {
                response = Fetch(request);
            }
            catch (Exception)
            {
                IsLoading = false;
                // every exception from the fetch, from an unknown host to a timeout, is reported
                // as NotConnectedToInternet, where WebKit passes the specific error.
                navigationDelegate?.DidFailProvisionalNavigation(this, navigation, new NSError(new NSString("NSURLErrorDomain"), (nint)(long)NSUrlError.NotConnectedToInternet));
                return navigation;
            }
            var accepted = true;
            navigationDelegate?.DecidePolicy(this, new WKNavigationResponse { Response = response }, policy => accepted = policy == WKNavigationResponsePolicy.Allow);
            IsLoading = false;
            if (accepted)
            {
                navigationDelegate?.DidFinishNavigation(this, navigation);
            }
            return navigation;
        }

        private NSHttpUrlResponse Fetch(NSUrlRequest request)
        {
            if (request.Url == null || request.Url.IsFileUrl)
            {
                // file and null URLs read nothing and get a made-up 200 text/html response.
                return new NSHttpUrlResponse { Url = request.Url, MimeType = "text/html", StatusCode = 200 };
            }
            // cookies from NSHttpCookieStorage are not sent, and HttpClient follows redirects
            // unseen by the delegate, which WebKit asks about each server redirect.
            using (var message = new HttpRequestMessage(new HttpMethod(request.HttpMethod ?? "GET"), request.Url.AbsoluteString))
            {
                foreach (var header in request.Headers ?? new NSDictionary())
                {
                    message.Headers.TryAddWithoutValidation(header.Key.ToString(), header.Value?.ToString());
                }
                if (CustomUserAgent != null)
                {
                    message.Headers.TryAddWithoutValidation("User-Agent", CustomUserAgent);
                }
                using (var answer = client.SendAsync(message).Result)
                {
                    var disposition = answer.Content.Headers.ContentDisposition;
                    var body = answer.Content.ReadAsStringAsync().Result;
                    var start = body.IndexOf("<title>", StringComparison.OrdinalIgnoreCase);
                    var end = body.IndexOf("</title>", StringComparison.OrdinalIgnoreCase);
                    Title = start >= 0 && end > start ? body.Substring(start + 7, end - start - 7) : null;
                    Text = answer.Content.Headers.ContentType?.MediaType == "text/html" ? Regex.Replace(Regex.Replace(body.Substring(Math.Max(0, body.IndexOf("<body", StringComparison.OrdinalIgnoreCase))), "<[^>]*>", " "), "\\s+", " ").Trim() : null;
                    return new NSHttpUrlResponse
                    {
                        Url = new NSUrl(answer.RequestMessage.RequestUri.AbsoluteUri),
                        MimeType = answer.Content.Headers.ContentType?.MediaType,
                        SuggestedFilename = disposition?.FileNameStar ?? disposition?.FileName?.Trim('"') ?? System.IO.Path.GetFileName(answer.RequestMessage.RequestUri.LocalPath),
                        StatusCode = (int)answer.StatusCode,
                    };
                }
            }
        }

        // a click on a link of the page (the host's "link"): the web view goes to its address, taken relative to the page's
        internal WKNavigation FollowLink(string href)
        {
            return LoadRequest(new NSUrlRequest(new NSUrl(url == null ? href : new Uri(new Uri(url.AbsoluteString), href).ToString())));
        }

        public WKNavigation Reload()
        {
            return Request == null ? null : LoadRequest(Request);
        }

        public void StopLoading()
        {
            // nothing runs in the background to stop; only the flag is cleared.
            IsLoading = false;
        }

        public WKNavigation LoadHtmlString(string htmlString, NSUrl baseUrl)
        {
            // the HTML is neither parsed nor rendered and no navigation delegate call is made.
            Url = baseUrl;
            return new WKNavigation();
        }

        public void EvaluateJavaScript(string javascript, Action<NSObject, NSError> completionHandler)
        {
            // the script never runs: the handler gets a null result and a null error, unlike
            // WebKit.
            completionHandler?.Invoke(null, null);
        }
    }
}
