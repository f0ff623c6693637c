using Foundation;

namespace RenveLor.Mac.Views
{
	[Register ("WebViewDialogViewController")]
	partial class WebViewDialogViewController
	{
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
