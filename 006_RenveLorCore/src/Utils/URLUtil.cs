/*
 * Builds the URLs the app uses for web pages, help, news, update checks and server API calls. Each
 * method resolves IURLService from CDI and joins one of its base addresses (web view, CW, news or
 * common) with a fixed path, a resource string or a language code. The joining is plain string
 * concatenation, so no separator is added, and whatever the base or path ends with carries into
 * the result. Nothing is cached: every call reads the current base values again.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;

namespace RenveLor.Core.Utils
{
    using RenveLor.Resources.Strings;

    public class URLUtil
    {
        /// <summary>
        /// Endpoint names that the API URL methods below append to the CW base; for example,
        /// GetLogoutURL returns the CW base followed by "Logout".
        /// </summary>
        private static string URIforAuthAccount = "AuthByAccount";
        private static string URIforAuthCode = "AuthByAccessCode";
        private static string URIforAccessaryInfo = "GetAccesaryInfo";
        private static string URIforLogout = "Logout";
        private static string URIforTransfer = "DataTransfer";
        private static string URIforDownloadScanData = "DownloadScanData";
        private static string URIforLatestFirmware = "CheckFirmware";
        private static string URIforDownloadSVGData = "DownloadSVGData";
        private static string URIforDownloadFCMData = "DownloadFCMData";
        private static string URIforDownloadRecipeData = "DownloadRecipeData";


        /// <summary>
        /// Public names for request parameters; this class only declares them and never reads them.
        /// </summary>
        public static string PostParameterDeviceUUID = "DeviceUUID";
        public static string PostParameterUserName = "UserName";
        public static string PostParameterPassword = "Password";
        public static string PostParameterAccessCode = "AccessCode";
        public static string PostParameterUniqueCode = "UniqueCode";
        public static string PostParameterMachineNumber = "MachineNo";
        public static string PostParameterMachineVersion = "MachineVersion";
        public static string PostParameterMachineSpec = "Spec";
        public static string PostParameterMachineGrade = "Grade";
        public static string PostParameterDLAccessKey = "DLAccessKey";

        /// <summary>
        /// Fallback that GetLangCodeForWebView returns when the current language can't be read.
        /// </summary>
        private const string DefaultLangCode = "en";

        /// <summary>
        /// サポートページURL取得
        /// </summary>
        public static string GetSupportURL()
        {
            // The path comes from the string resources rather than from IURLService, unlike the
            // help URLs below.
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_SUPPORT;
        }

        /// <summary>
        /// 品質保証書URL取得
        /// </summary>
        public static string GetQRGURL()
        {
            // IURLService is resolved twice here, once for the base and once for the path, so both
            // parts come from the service.
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForQRG();
        }

        /// <summary>
        /// ヘルプ ラインストーン URL取得
        /// </summary>
        public static string GetHelpRhinestoneURL()
        {
            // Each help URL pairs the web view base with a topic-specific path, and IURLService
            // decides that path for each topic.
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpRhinestone();
        }

        /// <summary>
        /// ヘルプ カットシール URL取得
        /// </summary>
        public static string GetHelpStickerURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpSticker();
        }

        /// <summary>
        /// ヘルプ EIT URL取得
        /// </summary>
        public static string GetHelpEITURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpEIT();
        }

        /// <summary>
        /// ヘルプ ロールフィーダー URL取得
        /// </summary>
        public static string GetHelpRollFeederURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpRollFeeder();
        }

        /// <summary>
        /// ヘルプ パーフォレーション URL取得
        /// </summary>
        public static string GetHelpPerforatingURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpPerforating();
        }

        /// <summary>
        /// ヘルプ プリントトゥカット URL取得
        /// </summary>
        public static string GetHelpPrintToCutURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpPrintToCut();
        }

        /// <summary>
        /// ヘルプ VBK URL取得
        /// </summary>
        public static string GetHelpVBKURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForHelpVBK();
        }


        /// <summary>
        /// 動画チュートリアルURL取得
        /// </summary>
        public static string GetVideoTutorialURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_VIDEO_TUTORIAL;
        }

        /// <summary>
        /// CANVAS on WEB URL取得
        /// </summary>
        public static string GetCanvasTopURL()
        {
            // Returns the web view base itself, with nothing appended.
            return CDI.Resolve<IURLService>().GetURLForWebView();
        }

        /// <summary>
        /// 転送説明 URL取得
        /// </summary>
        public static string GetTransferGuideURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_TRANSFER_GUIDE;
        }

        /// <summary>
        /// ユーザー情報照会URL取得
        /// </summary>
        public static string GetCanvasForgotIdURL()
        {
            // The login screen opens this page and the next three through its Show methods; each
            // one is the web view base plus a resource path.
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_CANVAS_FORGOT_ID;
        }

        /// <summary>
        /// パスワード再設定URL取得
        /// </summary>
        public static string GetCanvasForgotPasswordURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_CANVAS_FORGOT_PASSWORD ;
        }

        /// <summary>
        /// 新規ユーザ登録URL取得
        /// </summary>
        public static string GetCanvasNewAccountURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_CANVAS_NEW_ACCOUNT;
        }

        /// <summary>
        /// 利用規約URL取得
        /// </summary>
        public static string GetTermsConditionsURL()
        {
            return CDI.Resolve<IURLService>().GetURLForWebView() + Resources.URL_CANVAS_TERMS_CONDITIONS;
        }

        /// <summary>
        /// リリースノートURL取得
        /// </summary>
        public static string GetReleaseNoteURL()
        {
            // The language code fills in the file name; for example, the news base plus
            // "releasenote/releasenote_en.html" when the language is "en" or can't be read.
            return string.Format(CDI.Resolve<IURLService>().GetURLForNews() + "releasenote/releasenote_{0}.html", GetLangCodeForWebView());
        }

        /// <summary>
        /// ニュース情報URL取得
        /// </summary>
        public static string GetNewsDataURL()
        {
            // The format string has no placeholders, so the result is simply the news base plus
            // "news/news.json".
            return string.Format(CDI.Resolve<IURLService>().GetURLForNews() + "news/news.json");
        }

        /// <summary>
        /// ニュースURL取得
        /// </summary>
        public static string GetNewsViewURL()
        {
            // Uses whichever news Id NewsDataManager holds as current at call time; for example,
            // Id 12 and language "ja" give the news base plus "news/12/ja.html".
            return string.Format(CDI.Resolve<IURLService>().GetURLForNews() + "news/{0}/{1}.html", NewsDataManager.Instance.CurrentDisplayId, GetLangCodeForWebView());
        }


        /// <summary>
        /// アカウントによる認証URL取得
        /// Androidユーザー名パスワードページ遷移のための認証ツールURL
        /// </summary>
        public static string GetAuthByAccountURL()
        {
            // Account authentication endpoint: the CW base plus the first endpoint name declared
            // at the top of the class.
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforAuthAccount;
        }

        /// <summary>
        /// アクセスコードによる認証URL取得
        /// iOS Androidアクセスコードページ遷移のための認証ツールURL
        /// </summary>
        public static string GetAuthByAccessCodeURL()
        {
            // Access-code authentication endpoint: the same CW base as account authentication,
            // with a different endpoint name.
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforAuthCode;
        }

        /// <summary>
        /// アクセサリ情報取得URL取得
        /// 本体情報照会に使用する本体に紐づくアカウントIDと、アカウント情報を返却するURL
        /// </summary>
        public static string GetAccessaryInfoURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforAccessaryInfo;
        }

        /// <summary>
        /// ログアウトURL取得
        /// アカウントと本体のアカウントIDを削除するURL
        /// </summary>
        public static string GetLogoutURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforLogout;
        }

        /// <summary>
        /// 認証サーバー ルートURL取得
        /// IF通信するために必要なURLを返却する
        /// 
        /// 上記URLの組み立てに使用
        /// </summary>
        public static string GetAuthRootURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW();
        }

        //****************************************************** WEB
        /// <summary>
        /// CANVAS ON WEB データ転送 URL取得
        /// </summary>
        public static string GetTransferURL()
        {
            // The data-transfer and download endpoints that follow differ only in the endpoint
            // name appended to the CW base.
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforTransfer;
        }

        /// <summary>
        /// CANVAS ON WEB CW スキャンデータ取得 URL取得
        /// </summary>
        public static string GetDownloadScanDataURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforDownloadScanData;
        }

        /// <summary>
        /// CANVAS ON WEB ファームウェアデータ取得 URL取得
        /// </summary>
        public static string GetLatestFirmwareURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforLatestFirmware;
        }

        /// <summary>
        /// CANVAS ON WEB CW SVGデータ取得 URL取得
        /// </summary>
        public static string GetDownloadSVGDataURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforDownloadSVGData;
        }

        /// <summary>
        /// CANVAS ON WEB FCMデータ取得 URL取得
        /// </summary>
        public static string GetDownloadFCMDataURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforDownloadFCMData;
        }

        /// <summary>
        /// CANVAS ON WEB CW レシピ情報取得 URL取得
        /// </summary>
        public static string GetDownloadRecipeDataURL()
        {
            return CDI.Resolve<IURLService>().GetURLForCW() + URIforDownloadRecipeData;
        }

        /// <summary>
        /// 取扱説明書のURL取得
        /// </summary>
        public static string GetURLForInstructionManual()
        {
            // Both the web view base and the manual path come from IURLService.
            return CDI.Resolve<IURLService>().GetURLForWebView() + CDI.Resolve<IURLService>().GetURLForInstructionManual();
        }

        //****************************************************** 共通
        /// <summary>
        /// ソフトのバージョンチェックURL取得
        /// </summary>
        public static string GetAppUpdateCheckURL()
        {
            // The update file name is built from a fixed prefix, the identifier reported by
            // IApplicationEnvironmentService and ".xml", placed under the common base's
            // "AppUpgSetting/" folder.
            return CDI.Resolve<IURLService>().GetURLForCommon() + "AppUpgSetting/CanvasWorkspace_" + CDI.Resolve<IApplicationEnvironmentService>().GetIdentifierForUpdateCheckURL() + ".xml";
        }

        /// <summary>
        /// アカウント管理URL取得
        /// </summary>
        public static string GetAccountManagementURL()
        {
            // The language code is the first path segment; for example, the web view base plus
            // "en/Account/Preferences".
            return string.Format(CDI.Resolve<IURLService>().GetURLForWebView() + "{0}/Account/Preferences",
                GetLangCodeForWebView());
        }

        /// <summary>
        /// コンテンツカタログURL取得
        /// </summary>
        public static string GetContentsCatalogURL()
        {
            // Same layout as the account page: the web view base, then the language code, then
            // "/Catalog/Index".
            return string.Format(CDI.Resolve<IURLService>().GetURLForWebView() + "{0}/Catalog/Index", GetLangCodeForWebView());
        }

        /// <summary>
        /// Returns the current language from LanguageManager, or "en" when it is null, empty or
        /// reading it throws.
        /// </summary>
        private static string GetLangCodeForWebView()
        {
            try
            {
                // Any exception here is swallowed, so a failing language lookup never stops a URL
                // from being built.
                var langCode = LanguageManager.GetCurrentLanguage();
                if (string.IsNullOrEmpty(langCode))
                {
                    return DefaultLangCode;
                }

                return langCode;
            }
            catch
            {
                return DefaultLangCode;
            }
        }
    }
}
