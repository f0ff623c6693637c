/*
 * Supplies the server and web-view addresses used by the app, plus fixed help and manual addresses
 * from resources. The server, web-view and news addresses come from native library calls and are
 * cached in instance fields after the first non-empty result. Each native call takes serverNo to
 * pick a server, and the CW address is built from the common one.
 */
using RenveLor.Core.Services;
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Web;
using RenveLor.Resources.Strings;

namespace RenveLor.Mac.Services
{
	using Resources = RenveLor.Resources.Strings.Resources;
	public class URLService : IURLService
	{

        /// <summary>
        /// Each native function fills the caller's StringBuilder up to the given size, with
        /// url_type selecting the server.
        /// </summary>
        [DllImport("libCanvasWorkspacelib.dylib", EntryPoint = "GetURL")]
        private static extern void GetURL([Out] StringBuilder url, int size, int url_type);

        [DllImport("libCanvasWorkspacelib.dylib", EntryPoint = "GetWebViewURL")]
        private static extern void GetWebViewURL([Out] StringBuilder url, int size, int url_type);

        [DllImport("libCanvasWorkspacelib.dylib", EntryPoint = "GetNewsURL")]
        private static extern void GetNewsURL([Out] StringBuilder url, int size, int url_type);
		/// <summary>
		/// Cached addresses; an empty string means not fetched yet.
		/// </summary>
		string url = "";
		string webview_url = "";
		string news_url = "";
		/// <summary>
		/// Passed to every native call and returned by GetServerNo; nothing in this class assigns
		/// it again.
		/// </summary>
		int serverNo = 0;

		/// <summary>
		/// 共通サーバーのURLを返す
		/// </summary>
		public string GetURLForCommon()
		{
			return getURL();
		}

		/// <summary>
		/// CWサーバーのURLを返す
		/// </summary>
		public string GetURLForCW()
		{
			// "appcon/" is appended directly, with no separator added, so it relies on how the
			// common address ends.
			return getURL() + "appcon/";
		}

		private string getURL()
		{
			// If the native call leaves the buffer empty, nothing is cached and the next call asks
			// the library again.
			if (String.IsNullOrEmpty(url))
			{
                // The 256-character buffer caps the length of the returned address.
                StringBuilder sb = new StringBuilder(256);
                GetURL(sb, sb.Capacity, serverNo);
                url = sb.ToString();
			}
			return url;
		}

		/// <summary>
		/// WebViewのURLを返す
		/// </summary>
		public string GetURLForWebView()
		{
			if (String.IsNullOrEmpty(webview_url))
			{
                StringBuilder sb = new StringBuilder(256);
                GetWebViewURL(sb, sb.Capacity, serverNo);
                webview_url = sb.ToString();
			}
			return webview_url;
		}

		/// <summary>
		/// 新着情報web表示URLを返す
		/// </summary>
		public string GetURLForNews()
		{
			if (String.IsNullOrEmpty(news_url))
			{
                StringBuilder sb = new StringBuilder(256);
                GetNewsURL(sb, sb.Capacity, serverNo);
                news_url = sb.ToString();
			}
			return news_url;
		}

		/// <summary>
		/// エンコードされたURIをデコードして文字列で返す
		/// </summary>
		public string DecodeUriString(string encodedUri)
		{
			// Decodes percent escapes and turns '+' into spaces, so "a%2Fb+c" becomes "a/b c".
			return HttpUtility.UrlDecode(encodedUri);
		}

		/// <summary>
		/// These return fixed Mac-specific resource strings and never go through the native
		/// library.
		/// </summary>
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

		public string GetURLForInstructionManual()
		{
			return Resources.URL_INST_MANUAL;
		}

		public int GetServerNo()
		{
			return serverNo;
		}
	}
}
