/*
 * Supplies the addresses the app uses for its web view, native API, news and online help, through
 * the IURLService interface. Base addresses live in static fields shared by every instance, while
 * help, quick guide and manual addresses are read from the string resources on each call. It also
 * decodes URL-encoded strings and reports a server number.
 */
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using System.Web;

namespace RenveLor.Wpf.Services
{
    public class URLService : IURLService
    {
        /// <summary>
        /// Shared by all instances; it starts at 0 and is read only through GetServerNo.
        /// </summary>
        private static int ServerNo = 0;
        private static string URLforWebView = "https://workspace.example/";
        private static string URLforNativeAPICommon = "https://api-serv.example/sncnet/";
        private static string URLforNews = "https://support.workspace.example/cwsinfo/";
        /// <summary>
        /// Static initializers run in declaration order, so this must stay below
        /// URLforNativeAPICommon; if moved above it, the common part would still be null and the
        /// result would be just appcon/. As written, it is the common base followed by appcon/.
        /// </summary>
        private static string URLforNativeAPI = URLforNativeAPICommon + "appcon/";

        /// <summary>
        /// API
        /// </summary>
        /// <returns>URL</returns>
        public string GetURLForCommon()
        {
            return URLforNativeAPICommon;
        }

        /// <summary>
        /// API - CW
        /// </summary>
        /// <returns>URL</returns>
        public string GetURLForCW()
        {
            return URLforNativeAPI;
        }

        /// <summary>
        /// CWS
        /// </summary>
        /// <returns>URL</returns>
        public string GetURLForWebView()
        {
            return URLforWebView;
        }

        /// <summary>
        /// News
        /// </summary>
        /// <returns>URL</returns>
        public string GetURLForNews()
        {
            return URLforNews;
        }

        /// <summary>
        /// Decode URI
        /// </summary>
        /// <param name="encodeString"> encoded URI </param>
        /// <returns>decoded URI</returns>
        public string DecodeUriString(string encodeString)
        {
            // UrlDecode turns %XX escapes, read as UTF-8, into characters and '+' into a space, so
            // a%20b+c becomes a b c; a null input gives null.
            return HttpUtility.UrlDecode(encodeString);
        }

        /// <summary>
        /// QRG
        /// </summary>
        /// <returns>URL</returns>
        public string GetURLForQRG()
        {
            // Unlike the getters above, this and the help and manual getters below return resource
            // strings fetched at each call rather than stored fields.
            return Resources.Strings.Resources.URL_QRG;
        }
        /// <summary>
        /// Help rhinestone
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForHelpRhinestone()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_RHINESTONE;
        }
        /// <summary>
        /// Help sticker
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForHelpSticker()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_STICKER;
        }
        /// <summary>
        /// Help eit
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForHelpEIT()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_EIT;
        }
        /// <summary>
        /// Help Roll Feeder
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForHelpRollFeeder()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_ROLLFEEDER;
        }

        /// <summary>
        /// Help perforating
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForHelpPerforating()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_PERFORATING;
        }

        public string GetURLForHelpPrintToCut()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_PRINTTOCUT;
        }

        public string GetURLForHelpVBK()
        {
            return Resources.Strings.Resources.URL_ONLINE_HELP_VBK;
        }


        /// <summary>
        /// URL for Instruction manual download
        /// </summary>
        /// <returns>url</returns>
        public string GetURLForInstructionManual()
        {
            return Resources.Strings.Resources.URL_INST_MANUAL;
        }

        /// <summary>
        /// Returns the shared ServerNo, 0 as set in its initializer.
        /// </summary>
        public int GetServerNo()
        {
            return ServerNo;
        }
    }

}
