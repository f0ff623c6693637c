/*
 * Provides service URLs. It fetches the common, web-view and news base URLs from a native library
 * on first use and caches each in its own field. The CW URL builds on the cached common one. The
 * help and QRG links come straight from resource strings. serverNo is passed as the URL type to
 * every native call.
 */
using RenveLor.Core.Services;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.Services;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Services
{
	public class URLService : IURLService
	{
		/// <summary>
		/// Each native call writes its URL into the caller's StringBuilder, limited to the given
		/// size.
		/// </summary>
		[DllImport("libCanvasWorkspacelib.dylib")]
		private static extern void GetURL([Out] StringBuilder url, int size, int url_type);
		[DllImport("libCanvasWorkspacelib.dylib")]
		private static extern void GetWebViewURL([Out] StringBuilder url, int size, int url_type);
		[DllImport("libCanvasWorkspacelib.dylib")]
		private static extern void GetNewsURL([Out] StringBuilder url, int size, int url_type);

		/// <summary>
		/// An empty string means not yet fetched.
		/// </summary>
		private string url = "";
		private string webview_url = "";
		private string news_url = "";
		private int serverNo;

		public string GetURLForCommon()
		{
			return getURL();
		}
		public string GetURLForCW()
		{
			return getURL() + "appcon/";
		}

		private string getURL()
		{
			// If the native call returns an empty string, nothing is cached, and the next call
			// asks the native library again.
			if (string.IsNullOrEmpty(url))
			{
				// The capacity of 256 is passed as the size limit, so a longer URL can't fit.
				var ret = new StringBuilder(256);
				GetURL(ret, ret.Capacity, serverNo);
				url = ret.ToString();
			}
			return url;
		}
		public string GetURLForWebView()
		{
			if (string.IsNullOrEmpty(webview_url))
			{
				var ret = new StringBuilder(256);
				GetWebViewURL(ret, ret.Capacity, serverNo);
				webview_url = ret.ToString();
			}
			return webview_url;
		}

		public string GetURLForNews()
		{
			if (string.IsNullOrEmpty(news_url))
			{
				var ret = new StringBuilder(256);
				GetNewsURL(ret, ret.Capacity, serverNo);
				news_url = ret.ToString();
			}
			return news_url;
		}
		/// <summary>
		/// UrlDecode turns percent escapes and '+' into characters, so "a%20b" becomes "a b".
		/// </summary>
		public string DecodeUriString(string encodedUri)
		{
			return HttpUtility.UrlDecode(encodedUri);
		}
		public string GetURLForQRG()
		{
			return Resources.URL_QRG_MAC;
		}
		public string GetURLForHelpRhinestone()
		{
			return Resources.URL_ONLINE_HELP_RHINESTONE_MAC;
		}
		public string GetURLForHelpSticker()
		{
			return Resources.URL_ONLINE_HELP_STICKER_MAC;
		}
		public string GetURLForHelpEIT()
		{
			return Resources.URL_ONLINE_HELP_EIT_MAC;
		}
		public string GetURLForHelpRollFeeder()
		{
			return Resources.URL_ONLINE_HELP_ROLLFEEDER_MAC;
		}
		public string GetURLForHelpPerforating()
		{
			return Resources.URL_ONLINE_HELP_PERFORATING_MAC;
		}
		public string GetURLForHelpPrintToCut()
		{
			return Resources.URL_ONLINE_HELP_PRINTTOCUT_MAC;
		}
		public string GetURLForHelpVBK()
		{
			return Resources.URL_ONLINE_HELP_VBK_MAC;
		}

		public int GetServerNo()
		{
			return serverNo;
		}
	}
}
