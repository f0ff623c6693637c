/*
 * Handles requests from web content to open a new window. A request with no target frame is passed
 * to the application environment service's ShowURL. No new WKWebView is created, because null is
 * always returned.
 */
using WebKit;
using Foundation;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using MvvmCross.Platform.Platform;
using RenveLor.Mac.Utils;

namespace RenveLor.Mac.Views
{
    public class WebViewUIDelegate : WKUIDelegate
    {
		public override WKWebView CreateWebView (WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
		{
			if (navigationAction.TargetFrame == null)
			{	// to make target=" _blank" work
				CDI.Resolve<IApplicationEnvironmentService>().ShowURL(navigationAction.Request.Url.AbsoluteString);
			}

            return null;
		}
    }
}
