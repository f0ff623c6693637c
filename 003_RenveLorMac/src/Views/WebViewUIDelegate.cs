/*
 * Sends a web view's requests for a new window to the application's URL service instead of opening
 * a window inside the app.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using Foundation;
using WebKit;

namespace RenveLor.Mac.Views
{
    public class WebViewUIDelegate : WKUIDelegate
    {
        public override WKWebView CreateWebView(WKWebView webView, WKWebViewConfiguration configuration, WKNavigationAction navigationAction, WKWindowFeatures windowFeatures)
        {            
            if(navigationAction.TargetFrame == null)
            {
                CDI.Resolve<IApplicationEnvironmentService>().ShowURL(navigationAction.Request.Url.AbsoluteString);
            }           

            // Returning null tells WebKit that no new web view is created.
            return null;
        }
    }
}
