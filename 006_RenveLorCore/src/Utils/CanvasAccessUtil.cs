/*
 * Handles the app's session with a remote service. At startup it signs in with a stored encrypted
 * access code, or with an ID and password entered by the user, and keeps the granted accessory
 * activations in static flags. It also checks for app and firmware updates and downloads design,
 * cut, scan and recipe data. Every request goes through HttpClientService as a form POST or GET
 * with a per-kind timeout, and XML replies pass through ParseResponse, which turns the success
 * flag or server error code into a CanvasResult. Saved state lives in ApplicationSettingManager:
 * the access code, the last auth date and the activations are encrypted with the device UUID
 * followed by the user name as the key. Most public download and check methods are synchronous:
 * each starts its request on the thread pool, shows an indicator, and returns whatever the
 * background task has written to captured locals by the time Show returns, while the task
 * dismisses the indicator on the main thread when it finishes.
 */
using System;
using CYROVIA;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Services;
using RenveLor.Resources.Strings;
using ResourcesCommon = RenveLor.Resources.Strings.Resources;

namespace RenveLor.Core.Utils
{
    /// <summary>
    /// Craft アクセスユーティリティ
    /// </summary>
    public class CanvasAccessUtil
    {
        #region 定数

        /// <summary>
        /// 認証系通信のタイムアウト（秒）
        /// </summary>
        private const int CONNECTION_TIMEOUT_BY_SECOND_AUTH = 20;

        /// <summary>
        /// データ取得通信のタイムアウト（秒）
        /// </summary>
        private const int CONNECTION_TIMEOUT_BY_SECOND_GETSVG = 40;

        /// <summary>
        /// ファームウェア問い合わせ通信のタイムアウト（秒）
        /// </summary>
        private const int CONNECTION_TIMEOUT_BY_SECOND_FIRM = 120;

        /// <summary>
        /// ファイルダウンロードのタイムアウト（秒）
        /// </summary>
        private const int CONNECTION_TIMEOUT_BY_SECOND_DOWNLOAD = 120;

        /// <summary>
        /// Result of a startup login. AUTH_ERROR means the code or credentials were rejected or the
        /// reply could not be used. NETWORK_ERROR means a request failed in transport, and tryLogin
        /// still treats it as usable when the stored code is recent enough.
        /// </summary>
        public enum CanvasConnectResultTypes
        {
            SUCCESS,
            AUTH_ERROR,
            NETWORK_ERROR
        }

        /// <summary>
        /// Result of checkUpdate, names as they stand. RETRY makes tryUpdate run checkUpdate again,
        /// and ERROR ends the update flow with startup not continuing.
        /// </summary>
        private enum CanvasUpdateResultTypes
        {
            NO_UPDATE,
            MONDATRY_UPDATE,
            ARBITRARY_UPDATE,
            RETRY,
            ERROR
        }

        /// <summary>
        /// Result of one installer download attempt. RETRY makes tryUpdate call downloadInstaller
        /// again, while SUCCESS and CANCEL end that loop.
        /// </summary>
        public enum AppDownloadResult
        {
            SUCCESS,
            RETRY,
            CANCEL
        }
        #endregion

        /// <summary>
        /// ワンタイムキャンバスのシリアルID
        /// </summary>
        public static string OneTimeCanvasID = "";

        /// <summary>
        /// アクセスコード
        /// </summary>
        public static string AccessCode = "";

        /// <summary>
        /// オフラインで起動したか？
        /// </summary>
        public static bool IsOfflineLaunch = false;

        /// <summary>
        /// ラインストーンがアクティベートされているか？
        /// </summary>
        public static bool ActivatedRhinestone = false;

        /// <summary>
        /// EITがアクティベートされているか？
        /// </summary>
        public static bool ActivatedEIT = false;

        /// <summary>
        /// ロールフィーダーがアクティベートされているか？
        /// </summary>
        public static bool ActivatedRollFeeder = false;

        /// <summary>
        /// シールがアクティベートされているか？
        /// </summary>
        public static bool ActivatedSticker = false;

        /// <summary>
        /// スタンプがアクティベートされているか？
        /// </summary>
        public static bool ActivatedStamp = false;

        /// <summary>
        /// 線エンボスがアクティベートされているか？
        /// </summary>
        public static bool ActivatedLineEmbossing = false;

        /// <summary>
        /// 面エンボスがアクティベートされているか？
        /// </summary>
        public static bool ActivatedRegionEmbossing = false;

        /// <summary>
        /// フォイル対応がアクティベートされているか？
        /// </summary>
        public static bool ActivatedFoiling = false;

        /// <summary>
        /// ミシン目対応がアクティベートされているか？
        /// </summary>
        public static bool ActivatedPerforating = false;

        /// <summary>
        /// 印刷裁断レジストレーションマーク生成機能がアクティベートされているか？
        /// </summary>
        public static bool ActivatedPrintToCut = false;

        /// <summary>
        /// SNC OnLine がアクティベートされているか？
        /// </summary>
        public static bool ActivatedScanNCutLink = false;

        /// <summary>
        /// ビニールブレード追加対応がアクティベートされているか？
        /// </summary>
        public static bool ActivatedVinylBlade = false;

        public static bool IsLoginingIn = false;

        /// <summary>
        /// Reply to the ID/password POST, written by sendIdAndPassword and read by
        /// LoginWithIdAndPassword after its indicator returns. Null means no reply has been stored
        /// for the current attempt. A login pass that reaches its end sets it back to null.
        /// </summary>
        private static Tuple<HttpErrorKind, string> resultLoginWithIdAndPassword = null;
        /// <summary>
        /// Reply to the activation query made during interactive login, written by
        /// GetAccessaryInfoWhenLogin. Item3 holds an activation set only when Item1 and Item2 both
        /// report success.
        /// </summary>
        private static Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo> resultGetAccessaryInfo = null;

        #region Authorization

        /// <summary>
        /// 認証処理
        /// </summary>
        public static async Task<bool> Authenticate()
        {
            // This starting value is overwritten straight away by tryLogin's result.
            CanvasConnectResultTypes login_ret = CanvasConnectResultTypes.AUTH_ERROR;
            // Every return path of tryLogin yields SUCCESS or AUTH_ERROR. SUCCESS comes either
            // from the stored access code or from the login dialog.
            login_ret = await tryLogin();
            if(login_ret!=CanvasConnectResultTypes.SUCCESS)
            {
                // Any result other than SUCCESS marks the run as an offline launch; nothing in
                // this method clears the flag again.
                CanvasAccessUtil.IsOfflineLaunch = true;
            }
            // Only when login did not fail and no access code is in memory yet. The interactive
            // login already filled AccessCode through SetAccessCodeFromXml, so this mainly covers
            // the stored-code path, where loginWithAccessCode never sets it.
            if ((login_ret != CanvasConnectResultTypes.AUTH_ERROR) && string.IsNullOrEmpty(AccessCode))
            {
                // The key is the device UUID followed by the stored user name, the same
                // concatenation updateAuthInfo used to encrypt the code; a different user name
                // would not decrypt it.
                AccessCode = CDI.Resolve<IProtectedDataService>().GetDecryptedString(ProtectedDataType.KIND_ACCESS_CODE, ApplicationSettingManager.Instance.Setting.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + ApplicationSettingManager.Instance.Setting.CanvasUser);
                // Reload the in-memory activation flags from settings so they match what
                // loginWithAccessCode may just have saved.
                SetActivateInfo(ApplicationSettingManager.Instance.GetAccessaryActivationInfo(CDI.Resolve<IProtectedDataService>()));
            }
            // The caller learns only whether login was usable, not whether it came from storage or
            // the dialog.
            return login_ret!=CanvasConnectResultTypes.AUTH_ERROR;
        }

        /// <summary>
        /// 情報を取得してCraftに接続を試みます。
        /// </summary>
        /// <returns>接続結果</returns>
        private static async Task<CanvasConnectResultTypes> tryLogin()
        {
            CanvasAccessUtil.CanvasConnectResultTypes result;
            CanvasAccessUtil.CanvasConnectResultTypes login_ret = CanvasAccessUtil.CanvasConnectResultTypes.AUTH_ERROR;
            // The stored code is tried only if one is saved and the last successful auth is within
            // seven days (isWithinLimit). Otherwise the flow goes straight to the login dialog
            // below.
            bool IsConnectSuccess = !string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.AccessCode) && CanvasAccessUtil.isWithinLimit();
            if (IsConnectSuccess)
            {
                // Load the activations saved at the last login before asking the server, so the
                // ActivatedScanNCutLink check below sees the stored value.
                CanvasAccessUtil.SetActivateInfo(ApplicationSettingManager.Instance.GetAccessaryActivationInfo(CDI.Resolve<IProtectedDataService>()));
                // The access-code login runs on the thread pool and writes its result into the
                // captured login_ret. On AUTH_ERROR it also wipes the stored auth, so later
                // launches ask for credentials again.
                Task task = Task.Run(async delegate ()
                {
                    CanvasAccessUtil.CanvasConnectResultTypes canvasConnectResultTypes = await CanvasAccessUtil.loginWithAccessCode();
                    login_ret = canvasConnectResultTypes;
                    if (login_ret == CanvasConnectResultTypes.AUTH_ERROR)
                    {
                        await CanvasAccessUtil.deleteAuthSetting();
                    }
                });
                // With this stored activation set, SUCCESS is returned without waiting. The
                // background login keeps running and may still save new activations or delete the
                // stored auth, but its result is no longer read here.
                if (CanvasAccessUtil.ActivatedScanNCutLink)
                {
                    result = CanvasAccessUtil.CanvasConnectResultTypes.SUCCESS;
                    return result;
                }
                // Block the caller until the background login has finished, so login_ret holds its
                // outcome before the check below.
                task.Wait();
            }
            // NETWORK_ERROR also counts as success here. For example, a code stored three days ago
            // with the server unreachable still lets the user in, and only a rejected code falls
            // through to the dialog.
            if (IsConnectSuccess && login_ret != CanvasConnectResultTypes.AUTH_ERROR)
            {
                result = CanvasAccessUtil.CanvasConnectResultTypes.SUCCESS;
            }
            else
            {
                // Clear stored credentials and activations before the dialog, so nothing from an
                // expired or rejected code stays. The dialog's bool alone then decides the result.
                await CanvasAccessUtil.deleteAuthSetting();
                result = ((await CDI.Resolve<ILoginService>().ShowLogin()) ? CanvasAccessUtil.CanvasConnectResultTypes.SUCCESS : CanvasAccessUtil.CanvasConnectResultTypes.AUTH_ERROR);
            }
            return result;
        }

        /// <summary>
        /// アクセスコードでCraftに接続を試みます。
        /// </summary>
        /// <returns>接続結果</returns>
        private static async Task<CanvasConnectResultTypes> loginWithAccessCode()
        {
            // The same protected-data service decrypts the stored code here and later encrypts the
            // new auth date and activations.
            IProtectedDataService service = CDI.Resolve<IProtectedDataService>();
            // Shows the waiting-for-auth message on the splash screen while the requests below
            // run.
            CDI.Resolve<ILoginService>().UpdateSplashStatusLabel(ResourcesCommon.MESSAGE_WAITING_AUTH);
            // Decrypted with the device UUID plus stored user name; this plain code is sent in the
            // POST and reused for the activation query.
            string accessCode = service.GetDecryptedString(ProtectedDataType.KIND_ACCESS_CODE, ApplicationSettingManager.Instance.Setting.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + ApplicationSettingManager.Instance.Setting.CanvasUser);

            // HTTP通信してXMLを取得
            var task = HttpClientService.Instance.PostFormContent(URLUtil.GetAuthByAccessCodeURL(),
                new Dictionary<string, string>
                {
                    { URLUtil.PostParameterDeviceUUID, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID },
                    { URLUtil.PostParameterUserName, ApplicationSettingManager.Instance.Setting.CanvasUser },
                    { URLUtil.PostParameterAccessCode, accessCode }
                },
                CONNECTION_TIMEOUT_BY_SECOND_AUTH);
            // Item1 is the transport outcome and Item2 the response body, which is parsed only
            // when Item1 is HEK_SUCCESS.
            Tuple<HttpErrorKind, string> ret = await task;

            // 正常にネットワーク接続完了
            if (ret.Item1 == HttpErrorKind.HEK_SUCCESS)
            {
                // 正常にレスポンスを取得
                if (ParseResponse<AuthByCodeXml>(ret.Item2) == CanvasResult.SUCCESS)
                {
                    // The code was accepted; a second request fetches the activations with the
                    // same code, and both must succeed before SUCCESS is returned.
                    var ret_activation = await GetAccessaryInfo(accessCode);
                    // A transport failure on this second request is reported as a network error,
                    // not as rejected credentials.
                    if (ret_activation.Item1 == HttpErrorKind.HEK_SUCCESS)
                    {
                        // Item2 is SUCCESS only when the activation reply parsed and carried the
                        // success flag.
                        if (CanvasResult.SUCCESS == ret_activation.Item2)
                        {
                            // 最後に認証に成功した日時を更新
                            await updateAuthDate(service, ApplicationSettingManager.Instance.Setting.CanvasUser);
                            // Saves the new activations encrypted for the current user; the
                            // in-memory flags follow from settings when Authenticate reloads them.
                            await updateAccessaryInfo(service, ret_activation.Item3, ApplicationSettingManager.Instance.Setting.CanvasUser);
                            return CanvasConnectResultTypes.SUCCESS;
                        }
                        else
                        {
                            // The server answered but refused the activation query, which tryLogin
                            // treats like a rejected code and so deletes the stored auth.
                            return CanvasConnectResultTypes.AUTH_ERROR;
                        }
                    }
                    else
                    {
                        // The activation query did not reach the server or timed out.
                        return CanvasConnectResultTypes.NETWORK_ERROR;
                    }
                }
                else
                {
                    // Non-success here covers both an unparsable reply (ERROR_UNKNOWN) and any
                    // server error code; both count as rejected.
                    return CanvasConnectResultTypes.AUTH_ERROR;
                }
            }
            else
            {
                // The auth POST itself failed in transport.
                return CanvasConnectResultTypes.NETWORK_ERROR;
            }
        }

        /// <summary>
        /// ログインする
        /// </summary>
        /// <param name="id">アカウント名もしくはメールアドレス</param>
        /// <param name="password">パスワード</param>
        /// <param name="isSaveRequested">パスワードを保存するかどうか</param>
        public static async Task<bool> LoginWithIdAndPassword(string id, string password, bool isSaveRequested)
        {
            // sendIdAndPassword is async void and is started without await. It runs up to its
            // first await and returns, after which Show displays the indicator that
            // sendIdAndPassword dismisses once the reply is stored.
            IIndicatorDialogService indicatorService = CDI.Resolve<IIndicatorDialogService>();
            sendIdAndPassword(id, password, isSaveRequested, indicatorService);
            indicatorService.Show(ResourcesCommon.MESSAGE_WAITING_AUTH);

            // No reply stored by the time Show returned; the attempt ends as failed without an
            // error message.
            if (resultLoginWithIdAndPassword == null)
            {
                return false;
            }

            // 戻り値：成功した場合だけ以下の値がセットされる
            bool ret = false;
            // メッセージダイアログ
            IMessageDialogService messageDialogService = CDI.Resolve<IMessageDialogService>();
            // ガナリティクスサービス
            IGoogleAnalyticsService googleAnalyticsService = CDI.Resolve<IGoogleAnalyticsService>();

            // 正常にネットワーク接続完了
            if (resultLoginWithIdAndPassword.Item1 == HttpErrorKind.HEK_SUCCESS)
            {
                // 正常にレスポンスを取得
                CanvasResult result = ParseResponse<AuthByAccountXml>(resultLoginWithIdAndPassword.Item2);
                // The account reply parsed and carried the success flag, so it also holds the
                // access code used below.
                if (result == CanvasResult.SUCCESS)
                {
                    // アクセスコードを取得してみる
                    AuthByAccountXml responseXml = XmlSerializeUtil.LoadFromString<AuthByAccountXml>(resultLoginWithIdAndPassword.Item2);
                    // Same pattern as above for the activation query: fire
                    // GetAccessaryInfoWhenLogin, show the indicator it later dismisses, then read
                    // its stored result.
                    IIndicatorDialogService indicatorService2 = CDI.Resolve<IIndicatorDialogService>();
                    CanvasAccessUtil.GetAccessaryInfoWhenLogin(responseXml.AccessCode, indicatorService2);
                    indicatorService2.Show(ResourcesCommon.MESSAGE_WAITING_AUTH);
                    // The activation reply was not stored by the time the indicator returned, so
                    // login fails silently.
                    if (CanvasAccessUtil.resultGetAccessaryInfo == null)
                    {
                        return false;
                    }
                    else if (CanvasAccessUtil.resultGetAccessaryInfo.Item1 != HttpErrorKind.HEK_SUCCESS)
                    {
                        // Transport failure of the activation query: the mapped app error code is
                        // both shown and sent as an analytics event.
                        messageDialogService.ShowError(CanvasAccessUtil.resultGetAccessaryInfo.Item1.GetAppErrorCode());
                        googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, CanvasAccessUtil.resultGetAccessaryInfo.Item1.GetAppErrorCode().ToString());
                    }
                    else if (CanvasAccessUtil.resultGetAccessaryInfo.Item2 != CanvasResult.SUCCESS)
                    {
                        // The server answered the activation query with a non-success result,
                        // which is reported to the user as E00011.
                        googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00011.ToString());
                        messageDialogService.ShowError(ErrorCode.E00011);
                    }
                    else
                    {


                        // 認証に成功した場合
                        // ログインIDとパスワードを保存するならば
                        if (isSaveRequested)
                        {
                            // Saved login: user name, encrypted access code, activations and auth
                            // date are written, all keyed by device UUID plus id. This auth date
                            // is what isWithinLimit later counts seven days from.
                            var service = CDI.Resolve<IProtectedDataService>();
                            await updateAuthInfo(service, resultLoginWithIdAndPassword.Item2, id);
                            await updateAccessaryInfo(service, CanvasAccessUtil.resultGetAccessaryInfo.Item3, id);
                            await updateAuthDate(service, id);
                        }
                        else
                        {
                            // 認証に成功した場合
                            // ワンタイムキャンバスID
                            CanvasAccessUtil.OneTimeCanvasID = id;
                            // Unsaved login: the id is kept only in OneTimeCanvasID and all stored
                            // user and auth data is wiped, so nothing from an earlier saved login
                            // remains.
                            await CanvasAccessUtil.DeleteAllSetting();
                        }
                        // SetとUpdateで別れている理由は、記憶しない場合は例え失敗したとしても全てリセットして上書きする為
                        CanvasAccessUtil.SetAccessCodeFromXml(resultLoginWithIdAndPassword.Item2);
                        // Both paths set the in-memory access code and activation flags for this
                        // session, whether or not they were persisted.
                        CanvasAccessUtil.SetActivateInfo(CanvasAccessUtil.resultGetAccessaryInfo.Item3);
                        // Persist the remember choice itself, separately from the credentials.
                        await updateSaveAuthInfo(isSaveRequested);
                        // 戻り値にtrue（認証成功）をセット
                        ret = true;
                    }
                }
                else
                {
                    // 正常にレスポンスは取得できたが、認証失敗
                    if (result == CanvasResult.ERROR_UNKNOWN)
                    {
                        // ERROR_UNKNOWN means the reply could not be read as AuthByAccountXml and
                        // maps to E00011; any server error code, such as wrong credentials, maps
                        // to E00001.
                        googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00011.ToString());
                        messageDialogService.ShowError(ErrorCode.E00011);
                    }
                    else
                    {
                        googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00001.ToString());
                        messageDialogService.ShowError(ErrorCode.E00001);
                    }
                }
            }
            else
            {
                // ネットワーク接続できず
                messageDialogService.ShowError(resultLoginWithIdAndPassword.Item1.GetAppErrorCode());
                // The login POST failed in transport; the app error code mapped from the HTTP
                // error kind is shown and logged.
                googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Login, GoogleAnalyticsConsts.GAAction_Error, resultLoginWithIdAndPassword.Item1.GetAppErrorCode().ToString());
            }

            // 関数終了の場合は必ずメンバをnullにする
            CanvasAccessUtil.resultLoginWithIdAndPassword = null;
            // Clear both shared replies so the next attempt cannot read results left over from
            // this one.
            CanvasAccessUtil.resultGetAccessaryInfo = null;

            // True only when the full success branch ran, including setting the session access
            // code and activations.
            return ret;
        }

        /// <summary>
        /// IDとパスワードを送信する
        /// </summary>
        /// <param name="id">アカウント名</param>
        /// <param name="password">パスワード</param>
        /// <param name="isSaveRequested"></param>
        /// <param name="indicatorService"></param>
        private static async void sendIdAndPassword(string id, string password, bool isSaveRequested, IIndicatorDialogService indicatorService)
        {
            // Clear first, so a non-null value seen by the caller belongs to this request and not
            // to an earlier one.
            CanvasAccessUtil.resultLoginWithIdAndPassword = null;

            // HTTP送信の実行
            Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetAuthByAccountURL(),
                new Dictionary<string, string>
                {
                    { URLUtil.PostParameterDeviceUUID, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID },
                    { URLUtil.PostParameterUserName, id },
                    { URLUtil.PostParameterPassword, password },
                },
                CONNECTION_TIMEOUT_BY_SECOND_AUTH);

            // 送信完了を待つ
            CanvasAccessUtil.resultLoginWithIdAndPassword = await task;

            // クローズ
            indicatorService.Dismiss();
        }

        /// <summary>
        /// Runs the activation query for interactive login. Being async void, it cannot be awaited,
        /// so completion is signalled only by dismissing the indicator after the result is stored.
        /// </summary>
        private static async void GetAccessaryInfoWhenLogin(string accessCode, IIndicatorDialogService indicatorService)
        {
            // Cleared before the request for the same reason as in sendIdAndPassword.
            CanvasAccessUtil.resultGetAccessaryInfo = null;

            CanvasAccessUtil.resultGetAccessaryInfo = await CanvasAccessUtil.GetAccessaryInfo(accessCode);

            // クローズ
            indicatorService.Dismiss();
        }

        /// <summary>
        /// Posts device UUID and access code and returns (transport kind, parse result,
        /// activations). Item3 is non-null only when both earlier items report success.
        /// </summary>
        private static async Task<Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo>> GetAccessaryInfo(string accessCode)
        {
            // HTTP送信の実行
            var task = HttpClientService.Instance.PostFormContent(URLUtil.GetAccessaryInfoURL(),
                new Dictionary<string, string>
                {
                    { URLUtil.PostParameterDeviceUUID, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID },
                    { URLUtil.PostParameterAccessCode, accessCode }
                },
                CONNECTION_TIMEOUT_BY_SECOND_AUTH);
            // 送信完了を待つ
            Tuple<HttpErrorKind, string> ret = await task;
            // Transport failure is paired with ERROR_UNKNOWN so callers checking only Item2 also
            // see a failure.
            if (ret.Item1 != HttpErrorKind.HEK_SUCCESS)
            {
                return new Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo>(ret.Item1, CanvasResult.ERROR_UNKNOWN, null);
            }
            // This first deserialization only reads the success flag or error code; the XML is
            // deserialized again below to read the activation list.
            CanvasResult result = ParseResponse<AccessaryInfoXml>(ret.Item2);
            if (result != CanvasResult.SUCCESS)
            {
                // Here Item1 is HEK_SUCCESS but Item2 carries the server's error result, with no
                // activations.
                return new Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo>(ret.Item1, result, null);
            }
            AccessaryActivationInfo activateInfo = null;
            AccessaryInfoXml infoXml = XmlSerializeUtil.LoadFromString<AccessaryInfoXml>(ret.Item2);
            // If the second deserialization yields null, an AccessaryActivationInfo built with its
            // parameterless constructor is returned instead, still reported as success.
            if (infoXml != null)
            {
                activateInfo = new AccessaryActivationInfo(infoXml.AccesaryInfoList);
            }
            else
            {
                activateInfo = new AccessaryActivationInfo();
            }
            return new Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo>(HttpErrorKind.HEK_SUCCESS, CanvasResult.SUCCESS, activateInfo);
        }

        /// <summary>
        /// 初回認証から7日間を過ぎていないかを返す
        /// </summary>
        /// <returns></returns>
        public static bool isWithinLimit()
        {
            // The stored date is decrypted with device UUID plus user and parsed with
            // DateTime.TryParse, matching the DateTime.UtcNow.ToString() written by
            // updateAuthDate. Example: a date of the 1st at 09:00 stays valid up to the 8th at
            // 09:00. An empty setting or an unparsable value gives false.
            DateTime time;
            return !string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.LastAuthDate) &&
                DateTime.TryParse(CDI.Resolve<IProtectedDataService>().GetDecryptedString(ProtectedDataType.KIND_LAST_AUTH_DATE,
                    ApplicationSettingManager.Instance.Setting.LastAuthDate,
                    DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + ApplicationSettingManager.Instance.Setting.CanvasUser),
                out time) && DateTime.UtcNow <= time.AddDays(7);
        }

        /// <summary>
        /// Whole days since the last auth as text. For example, 2.9 days gives "2days " with its
        /// trailing space, and a missing or unparsable date gives "-".
        /// </summary>
        private static string getTermFromLastLogin()
        {
            DateTime time;
            if (!string.IsNullOrEmpty(ApplicationSettingManager.Instance.Setting.LastAuthDate) &&
                DateTime.TryParse(CDI.Resolve<IProtectedDataService>().GetDecryptedString(ProtectedDataType.KIND_LAST_AUTH_DATE,
                    ApplicationSettingManager.Instance.Setting.LastAuthDate,
                    DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + ApplicationSettingManager.Instance.Setting.CanvasUser),
                    out time))
            {
                // Math.Floor drops the partial day before the number is joined with the suffix.
                return (Math.Floor((DateTime.UtcNow - time).TotalDays)) + "days ";
            }
            return "-";
        }

        #endregion

        #region Update
        /// <summary>
        /// アップデート
        /// </summary>
        /// <returns>アプリの起動を続行するかどうか</returns>
        private static async Task<bool> tryUpdate()
        {
            // Startup continues only after NO_UPDATE or when an optional update is declined or
            // fails to download. A mandatory update that is not installed, a successful download
            // that launches the installer, and ERROR all leave this false.
            bool canContinue = false;
            IMessageDialogService messageService = CDI.Resolve<IMessageDialogService>();
            ILoginService loginService = CDI.Resolve<ILoginService>();
            IGoogleAnalyticsService googleAnalyticsService = CDI.Resolve<IGoogleAnalyticsService>();
            Tuple<CanvasUpdateResultTypes, AppFile> retry_item = null;
            CanvasUpdateResultTypes update_ret = CanvasUpdateResultTypes.RETRY;
            // Repeats the version check as long as the user picks Retry in checkUpdate's error
            // dialog.
            while (update_ret == CanvasUpdateResultTypes.RETRY)
            {
                retry_item = await checkUpdate();
                update_ret = retry_item.Item1;
            }
            switch (update_ret)
            {
                case CanvasUpdateResultTypes.ARBITRARY_UPDATE:
                case CanvasUpdateResultTypes.MONDATRY_UPDATE:
                    // Both update kinds ask for confirmation first; confirmUpdateAsync may decline
                    // an optional one without showing anything.
                    if (await confirmUpdateAsync(update_ret))
                    {
                        googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Update);
                        loginService.UpdateSplashStatusLabel(ResourcesCommon.LABEL_WAIT_SOFT_DONLOAD);
                        // Download attempts repeat while the user picks Retry. retry_item.Item2 is
                        // non-null here because checkUpdate returns an update kind only with a
                        // parsed app file.
                        AppDownloadResult download_ret = AppDownloadResult.RETRY;
                        while (download_ret == AppDownloadResult.RETRY)
                        {
                            download_ret = await downloadInstaller(retry_item.Item2);
                        }
                        // Not SUCCESS here means the user cancelled the download.
                        if (download_ret != AppDownloadResult.SUCCESS)
                        {
                            // A mandatory update that was not installed shows E00010 and leaves
                            // canContinue false, so startup stops.
                            if (update_ret == CanvasUpdateResultTypes.MONDATRY_UPDATE)
                            {
                                googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00010.ToString());
                                messageService.ShowError(ErrorCode.E00010);
                            }
                            else
                            {
                                // An optional update that failed to download does not block
                                // startup.
                                canContinue = true;
                            }
                        }
                    }
                    else
                    {
                        // Declining a mandatory update is handled like a failed one: E00010 is
                        // shown and startup stops.
                        if (update_ret == CanvasUpdateResultTypes.MONDATRY_UPDATE)
                        {
                            googleAnalyticsService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00010.ToString());
                            messageService.ShowError(ErrorCode.E00010);
                        }
                        else
                        {
                            // Declining an optional update lets startup continue.
                            canContinue = true;
                        }
                    }
                    break;

                case CanvasUpdateResultTypes.NO_UPDATE:
                    canContinue = true;
                    break;

                // The user cancelled the failed version check, so startup does not continue.
                case CanvasUpdateResultTypes.ERROR:
                    break;
            }
            return canContinue;
        }

        /// <summary>
        /// Returns the update kind with the parsed app file. When no file could be read, it shows a
        /// retry/cancel dialog whose buttons choose the kind.
        /// </summary>
        private static async Task<Tuple<CanvasUpdateResultTypes, AppFile>> checkUpdate()
        {
            var return_val = CanvasUpdateResultTypes.NO_UPDATE;
            var loginService = CDI.Resolve<ILoginService>();
            loginService.UpdateSplashStatusLabel(ResourcesCommon.LABEL_WAIT_CHECK_UPDATE);
            Tuple<HttpErrorKind, AppFile> ret = await checkServerAppVersionWithNoIndicator();

            // A null app file covers both a transport failure and a reply that parseAppFile
            // rejected.
            if (ret.Item2 != null)
            {
                // The minimum-version check comes first, so a version that is both below the
                // minimum and older than the latest counts as mandatory.
                if (VersionUtil.IsMondatoryUpdateAvailable(ret.Item2.minversion))
                {
                    return_val = CanvasUpdateResultTypes.MONDATRY_UPDATE;
                }
                else if (VersionUtil.IsNewerUpdaterAvailable(ret.Item2.version))
                {
                    return_val = CanvasUpdateResultTypes.ARBITRARY_UPDATE;
                }
                else
                {
                    return_val = CanvasUpdateResultTypes.NO_UPDATE;
                }
            }
            else
            {
                // The button delegates write return_val. The value returned is whatever a delegate
                // has set by the time Show returns, otherwise the starting NO_UPDATE.
                var buttons = new List<MessageDialogButton>
                {
                    new MessageDialogButton(ResourcesCommon.BUTTON_TITLE_RETRY, delegate()
                    {
                        return_val = CanvasUpdateResultTypes.RETRY;
                    }, ButtonStyle.Postive),
                    new MessageDialogButton(ResourcesCommon.BUTTON_TITLE_CANCEL, delegate()
                    {
                        return_val = CanvasUpdateResultTypes.ERROR;
                    }, ButtonStyle.Normal),
                };
                var message = new MessageData(MessageDialogType.Error, ResourcesCommon.MESSAGE_TITLE_ERROR, ResourcesCommon.MESSAGE_BODY_E00009, buttons);
                CDI.Resolve<IMessageDialogService>().Show(message);
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00009.ToString());
            }
            // For RETRY and ERROR, Item2 is null, and tryUpdate never uses it in those cases.
            return new Tuple<CanvasUpdateResultTypes, AppFile>(return_val, ret.Item2);

        }

        /// <summary>
        /// サーバのバージョンを確認する（UseIndicatorしないのでその点だけ注意）
        /// </summary>
        /// <returns></returns>
        private static async Task<Tuple<HttpErrorKind, AppFile>> checkServerAppVersionWithNoIndicator()
        {
            // The GET and the parsing run on the thread pool without an indicator; parseAppFile
            // can block there while it writes a log entry.
            return await Task.Run(async delegate ()
            {
                // HTTP送信の実行
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.GetString(URLUtil.GetAppUpdateCheckURL(), CONNECTION_TIMEOUT_BY_SECOND_AUTH);

                // 送信完了を待つ
                var ret = await task;

                // NetWorkエラーチェック
                AppFile appFile = null;
                // Only a successful transfer is parsed; otherwise the app file stays null while
                // the HTTP error kind is kept.
                if (ret.Item1 == HttpErrorKind.HEK_SUCCESS)
                {
                    appFile = parseAppFile(ret.Item2);
                }

                // Callers use Item2 being null to tell that no usable version info came back.
                return new Tuple<HttpErrorKind, AppFile>(ret.Item1, appFile);
            });
        }

        /// <summary>
        /// アップデートの必要性を確認する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private static async Task<bool> confirmUpdateAsync(CanvasUpdateResultTypes type)
        {
            bool ret = false;

            // An optional update is skipped without asking when the user has turned off
            // AlwaysCheckUpdate; a mandatory update always shows the dialog.
            if (CanvasUpdateResultTypes.ARBITRARY_UPDATE == type && !ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate)
            {
                // 今は起動しない
                ret = false;
            }
            else
            {
                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Splash, GoogleAnalyticsConsts.GAAction_ShowUpdate);
                var isMondatory = CanvasUpdateResultTypes.MONDATRY_UPDATE == type;
                // Item1 is the user's accept choice and Item2 the new AlwaysCheckUpdate value,
                // which is saved right away whatever the choice.
                var results = CDI.Resolve<ILoginService>().ShowUpdateDialog(isMondatory, false);
                ret = results.Item1;
                ApplicationSettingManager.Instance.Setting.AlwaysCheckUpdate = results.Item2;
                await ApplicationSettingManager.Instance.SaveSettingAsync();
            }
            return ret;
        }

        private static async Task<AppDownloadResult> downloadInstaller(AppFile appFile)
        {
            // CANCEL stays as the result unless the download succeeds or the user picks Retry.
            AppDownloadResult return_val = AppDownloadResult.CANCEL;
            // The installer is saved in the application settings folder under the file name the
            // app file provides.
            string savePath = Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetApplicationSettingPath(), appFile.GetInstallerFileName());
            var ret = await downloadInstallerWithoutIndicator(appFile.href, savePath);

            // NetWorkエラーチェック
            if (ret == HttpErrorKind.HEK_SUCCESS)
            {
                // インストーラ起動
                CDI.Resolve<IApplicationEnvironmentService>().LaunchInstaller(savePath);
                // The installer has been launched, so tryUpdate treats this as the end of startup.
                return_val = AppDownloadResult.SUCCESS;
            }
            else
            {
                // 保存できない場合、リトライしますか？
                var buttons = new List<MessageDialogButton>
                {
                    new MessageDialogButton(ResourcesCommon.BUTTON_TITLE_RETRY, delegate()
                    {
                        // Like checkUpdate, the value returned is the one set by the chosen button
                        // by the time Show returns.
                        return_val = AppDownloadResult.RETRY;
                    }, ButtonStyle.Postive),
                    new MessageDialogButton(ResourcesCommon.BUTTON_TITLE_CANCEL, delegate()
                    {
                        return_val = AppDownloadResult.CANCEL;
                    }, ButtonStyle.Normal),
                };

                CDI.Resolve<IGoogleAnalyticsService>().TrackEvent(GoogleAnalyticsConsts.GACategory_PC_SoftwareUpdate, GoogleAnalyticsConsts.GAAction_Error, ErrorCode.E00002.ToString());
                // The dialog body is the E00002 message text, which is also sent as an analytics
                // error event.
                CDI.Resolve<IMessageDialogService>().Show(new MessageData(MessageDialogType.Error, ResourcesCommon.MESSAGE_TITLE_ERROR, CanvasWorkspaceError.Instance.GetMessage(ErrorCode.E00002), buttons));
            }

            return return_val;
        }

        /// <summary>
        /// Deletes any earlier file at the target path and then downloads on the thread pool,
        /// returning only the HTTP error kind.
        /// </summary>
        private static async Task<HttpErrorKind> downloadInstallerWithoutIndicator(string url, string savePath)
        {
            return await Task.Run(async delegate ()
            {
                // 存在する場合、削除する
                CDI.Resolve<IApplicationEnvironmentService>().RemoveFileIfExists(savePath);
                return await HttpClientService.Instance.DownloadFile(url, savePath, CONNECTION_TIMEOUT_BY_SECOND_DOWNLOAD);
            });
        }
        #endregion

        #region Check CanvasAccess

        /// <summary>
        /// EIT基板情報確認
        /// </summary>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo> CheckAccessaryInfo(string accessCode)
        {
            // Defaults report success with no activations. The background task overwrites kind and
            // result only on failure, and activationInfo only on success.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            CanvasResult result = CanvasResult.SUCCESS;
            AccessaryActivationInfo activationInfo = null;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // Craft状態詳細チェック
            Task.Run(async delegate ()
            {
                Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo> ret_file = await CanvasAccessUtil.GetAccessaryInfo(accessCode);
                if (ret_file.Item1 == HttpErrorKind.HEK_SUCCESS && ret_file.Item2 == CanvasResult.SUCCESS)
                {
                    activationInfo = ret_file.Item3;
                }
                else
                {
                    kind = ret_file.Item1;
                    result = ret_file.Item2;
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                // The indicator is dismissed through the main-thread dispatcher because this code
                // runs on a thread-pool thread.
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_WAIT);

            // Returns whatever the task had written by the time Show returned.
            return new Tuple<HttpErrorKind, CanvasResult, AccessaryActivationInfo>(kind, result, activationInfo);
        }

        /// <summary>
        /// サーバのバージョンを確認する
        /// </summary>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, AppFile> CheckServerAppVersion()
        {
            // Stays null unless the background task has stored a result before Show returns, so
            // callers must handle a null tuple.
            Tuple<HttpErrorKind, AppFile> result = null;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // HTTP送信と待機を別スレッドにしてダイアログを表示させる
            Task.Run(async delegate ()
            {
                // HTTP送信の実行
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.GetString(URLUtil.GetAppUpdateCheckURL(), CONNECTION_TIMEOUT_BY_SECOND_AUTH);

                // 送信完了を待つ
                var ret = await task;

                // NetWorkエラーチェック
                AppFile appFile = null;
                if (ret.Item1 == HttpErrorKind.HEK_SUCCESS)
                {
                    appFile = parseAppFile(ret.Item2);
                }
                // Same shape as checkServerAppVersionWithNoIndicator, but this one shows an
                // indicator.
                result = new Tuple<HttpErrorKind, AppFile>(ret.Item1, appFile);

                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_CHECKING_UPDATE);

            return result;
        }
        #endregion

        #region CheckSVGData

        /// <summary>
        /// サーバにSVGのデータを要求する
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="deviceUUID"></param>
        /// <param name="downloadAccessKey"></param>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, CanvasResult, string> DownloadSVGData(string accessCode, string deviceUUID, string downloadAccessKey)
        {
            // Defaults are success with an empty SVG string. A transport failure sets both kind
            // and ERROR_UNKNOWN, while a server error leaves kind at HEK_SUCCESS and sets only
            // result.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            CanvasResult result = CanvasResult.SUCCESS;
            string svgStr = "";
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // SVGData取得
            Task.Run(async delegate ()
            {
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetDownloadSVGDataURL(),
                    new Dictionary<string, string>
                    {
                        { URLUtil.PostParameterDeviceUUID, deviceUUID },
                        { URLUtil.PostParameterAccessCode, accessCode },
                        { URLUtil.PostParameterDLAccessKey, downloadAccessKey }
                    },
                    CONNECTION_TIMEOUT_BY_SECOND_GETSVG);

                // The longer data timeout applies here, not the one used for auth requests.
                Tuple<HttpErrorKind, string> ret = await task;
                if (ret.Item1 != HttpErrorKind.HEK_SUCCESS)
                {
                    kind = ret.Item1;
                    result = CanvasResult.ERROR_UNKNOWN;
                }
                else
                {
                    // 正常にレスポンスを取得
                    CanvasResult ret_parse = ParseResponse<SvgDataXml>(ret.Item2);
                    if (ret_parse != CanvasResult.SUCCESS)
                    {
                        result = ret_parse;
                    }
                    else
                    {
                        SvgDataXml svg = XmlSerializeUtil.LoadFromString<SvgDataXml>(ret.Item2);
                        // The SVG text is taken as delivered in the Data element, with no
                        // decoding.
                        svgStr = svg.Data;
                    }
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_WAIT);

            // svgStr is still empty unless the parse succeeded.
            return new Tuple<HttpErrorKind, CanvasResult, string>(kind, result, svgStr);
        }

        #endregion

        #region CheckFCMData

        /// <summary>
        /// サーバにFCMのデータを要求する
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="deviceUUID"></param>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, CanvasResult, byte[]> DownloadFcmData(string accessCode, string deviceUUID)
        {
            // Same default and error rules as DownloadSVGData, with null bytes instead of an empty
            // string.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            CanvasResult result = CanvasResult.SUCCESS;
            byte[] fcmData = null;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // FCMデータ取得
            Task.Run(async delegate ()
            {
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetDownloadFCMDataURL(),
                    new Dictionary<string, string>
                    {
                        { URLUtil.PostParameterDeviceUUID, deviceUUID },
                        { URLUtil.PostParameterAccessCode, accessCode }
                    },
                    CONNECTION_TIMEOUT_BY_SECOND_GETSVG);
                Tuple<HttpErrorKind, string> ret = await task;
                if (ret.Item1 != HttpErrorKind.HEK_SUCCESS)
                {
                    kind = ret.Item1;
                    result = CanvasResult.ERROR_UNKNOWN;
                }
                else
                {
                    // 正常にレスポンスを取得
                    CanvasResult ret_parse = ParseResponse<FcmDataXml>(ret.Item2);
                    if (ret_parse != CanvasResult.SUCCESS)
                    {
                        result = ret_parse;
                    }
                    else
                    {
                        FcmDataXml fcm = XmlSerializeUtil.LoadFromString<FcmDataXml>(ret.Item2);
                        // The Data element holds a Base64 payload after a ";base64," marker, which
                        // GetBinDataFromBase64 strips and decodes.
                        fcmData = GetBinDataFromBase64(fcm.Data);
                    }
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_WAIT);

            // fcmData stays null on any failure path.
            return new Tuple<HttpErrorKind, CanvasResult, byte[]>(kind, result, fcmData);
        }

        #endregion

        #region scan data

        /// <summary>
        /// スキャンデータ取得
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="deviceUUID"></param>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, CanvasResult, ScanData> DownloadScanData(string accessCode, string deviceUUID)
        {
            // Same pattern without a download key; scanData stays null unless the reply parsed
            // successfully.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            CanvasResult result = CanvasResult.SUCCESS;
            ScanData scanData = null;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // スキャンデータ取得
            Task.Run(async delegate ()
            {
                // HTTP送信の実行
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetDownloadScanDataURL(),
                    new Dictionary<string, string>
                    {
                        { URLUtil.PostParameterDeviceUUID, deviceUUID },
                        { URLUtil.PostParameterAccessCode, accessCode }
                    },
                    CONNECTION_TIMEOUT_BY_SECOND_GETSVG);

                // 送信完了を待つ
                Tuple<HttpErrorKind, string> ret = await task;

                // NetWorkエラーチェック
                if (ret.Item1 == HttpErrorKind.HEK_SUCCESS)
                {
                    // 正常にレスポンスを取得
                    CanvasResult ret_parse = ParseResponse<ScanDataXml>(ret.Item2);
                    if (ret_parse != CanvasResult.SUCCESS)
                    {
                        result = ret_parse;
                    }
                    else
                    {
                        ScanDataXml scan = XmlSerializeUtil.LoadFromString<ScanDataXml>(ret.Item2);
                        // Turns the XML model into the app's ScanData object.
                        scanData = ScanData.ConvertFromScanDataXml(scan);
                    }
                }
                else
                {
                    kind = ret.Item1;
                    result = CanvasResult.ERROR_UNKNOWN;
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_WAIT);

            // Callers check Item1 for transport errors and Item2 for server results before using
            // Item3.
            return new Tuple<HttpErrorKind, CanvasResult, ScanData>(kind, result, scanData);
        }

        #endregion

        #region CheckRecipeData

        /// <summary>
        /// 加工データを取得する
        /// </summary>
        /// <param name="accessCode"></param>
        /// <param name="deviceUUID"></param>
        /// <param name="downloadAccessKey"></param>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, CanvasResult, byte[], string> DownloadRecipeData(string accessCode, string deviceUUID, string downloadAccessKey)
        {
            // Returns four items: kind, result, decoded bytes and the file name from the reply,
            // which stays empty on failure.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            CanvasResult result = CanvasResult.SUCCESS;
            byte[] recipeData = null;
            string fileName = "";
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // 加工データ取得
            Task.Run(async delegate ()
            {
                Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetDownloadRecipeDataURL(),
                    new Dictionary<string, string>
                    {
                        { URLUtil.PostParameterDeviceUUID, deviceUUID },
                        { URLUtil.PostParameterAccessCode, accessCode },
                        { URLUtil.PostParameterDLAccessKey, downloadAccessKey }
                    },
                    CONNECTION_TIMEOUT_BY_SECOND_GETSVG);

                Tuple<HttpErrorKind, string> ret = await task;
                if (ret.Item1 != HttpErrorKind.HEK_SUCCESS)
                {
                    kind = ret.Item1;
                    result = CanvasResult.ERROR_UNKNOWN;
                }
                else
                {
                    // 正常にレスポンスを取得
                    CanvasResult ret_parse = ParseResponse<RecipeDataXml>(ret.Item2);
                    if (ret_parse != CanvasResult.SUCCESS)
                    {
                        result = ret_parse;
                    }
                    else
                    {
                        RecipeDataXml rdt = XmlSerializeUtil.LoadFromString<RecipeDataXml>(ret.Item2);
                        recipeData = GetBinDataFromBase64(rdt.Data);
                        // The file name comes from the same reply as the data and is passed back
                        // untouched.
                        fileName = rdt.FileName;
                    }
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_WAIT);

            // Tuple.Create with explicit type arguments builds the same four-item tuple shape as
            // the declared return type.
            return Tuple.Create<HttpErrorKind, CanvasResult, byte[], string>(kind, result, recipeData, fileName);
        }

        /// <summary>
        /// Base64エンコードされた値から実データを返す
        /// </summary>
        /// <param name="base64str"></param>
        /// <returns></returns>
        private static byte[] GetBinDataFromBase64(string base64str)
        {
            // Everything up to and including this marker is dropped before decoding.
            const string START_STRING = ";base64,";
            // Example: for "abc;base64," followed by data, IndexOf returns 3 and adding the marker
            // length 8 gives 11, where the data begins. If the marker is missing, IndexOf is -1
            // and the cut starts at 7.
            int start_index = base64str.IndexOf(START_STRING) + START_STRING.Length;
            string data = base64str.Substring(start_index);
            // Convert.FromBase64String throws FormatException when the remaining text is not valid
            // Base64.
            return Convert.FromBase64String(data);
        }
        #endregion

        #region CheckDownloader

        /// <summary>
        /// アップデーターのダウンロード
        /// </summary>
        /// <param name="url"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public static HttpErrorKind DownloadInstaller(string url, string savePath)
        {
            // Starts as success and is replaced by the download's result only once the background
            // task completes.
            HttpErrorKind result = HttpErrorKind.HEK_SUCCESS;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // インストーラーダウンロード
            Task.Run(async delegate ()
            {
                // 存在する場合、削除する
                CDI.Resolve<IApplicationEnvironmentService>().RemoveFileIfExists(savePath);

                // インストーラーダウンロード
                result = await HttpClientService.Instance.DownloadFile(url, savePath, CONNECTION_TIMEOUT_BY_SECOND_DOWNLOAD);
                // The indicator is dismissed on the main thread after the file is written or the
                // download fails.
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_DOWNLOADING);

            // Read after Show returns; if the task has not finished by then, the starting
            // HEK_SUCCESS is returned.
            return result;
        }
        #endregion

        #region CheckFirmware

        /// <summary>
        /// ファームウェアの可否判定しファイル情報をダウンロードする
        /// </summary>
        /// <returns></returns>
        public static Tuple<HttpErrorKind, FirmwareFile> CheckServerFirmewareVersion(string number, string version, string spec, string grade)
        {
            // Firmware query with machine number, version, spec and grade; firmwareFile stays null
            // unless the query succeeds and the reply has all three fields.
            HttpErrorKind kind = HttpErrorKind.HEK_SUCCESS;
            FirmwareFile firmwareFile = null;
            IIndicatorDialogService indicator = CDI.Resolve<IIndicatorDialogService>();

            // Craft状態詳細チェック
            Task.Run(async delegate ()
            {
                // Each parameter is sent as a form field under the names URLUtil defines.
                Tuple<HttpErrorKind, FirmwareFile> ret_file = await downloadLatestFirmware(new Dictionary<string, string>
                {
                    { URLUtil.PostParameterMachineNumber, number},
                    { URLUtil.PostParameterMachineVersion, version},
                    { URLUtil.PostParameterMachineSpec, spec},
                    { URLUtil.PostParameterMachineGrade, grade}
                });

                // ダウンロード成功
                if (ret_file.Item1 == HttpErrorKind.HEK_SUCCESS)
                {
                    // The file may still be null here even on success; see downloadLatestFirmware.
                    firmwareFile = ret_file.Item2;
                }
                else
                {
                    kind = ret_file.Item1;
                }
                IMvxMainThreadDispatcher eventDispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();
                eventDispatcher.RequestMainThreadAction(() => indicator.Dismiss());
            });

            // インジケーター表示
            indicator.Show(ResourcesCommon.LABEL_CHECKING_UPDATE);

            // Callers must check for a null FirmwareFile as well as the error kind.
            return new Tuple<HttpErrorKind, FirmwareFile>(kind, firmwareFile);
        }
        /// <summary>
        /// ファームウェアの更新可否を問い合わせる
        /// </summary>
        /// <returns></returns>
        private static async Task<Tuple<HttpErrorKind, FirmwareFile>> downloadLatestFirmware(Dictionary<string, string> parameter)
        {
            // HTTP送信の実行
            Task<Tuple<HttpErrorKind, string>> task = HttpClientService.Instance.PostFormContent(URLUtil.GetLatestFirmwareURL(), parameter, CONNECTION_TIMEOUT_BY_SECOND_FIRM);

            // 送信完了を待つ
            Tuple<HttpErrorKind, string> ret = await task;

            // NetWorkエラーチェック
            if (ret.Item1 != HttpErrorKind.HEK_SUCCESS)
            {
                // Transport failure: the error kind is returned with no file.
                return new Tuple<HttpErrorKind, FirmwareFile>(ret.Item1, null);
            }

            // 正常にレスポンスを取得
            if (ParseResponse<FirmwareXml>(ret.Item2) != CanvasResult.SUCCESS)
            {
                // A server error or unparsable reply keeps Item1 as HEK_SUCCESS with a null file,
                // so callers cannot tell it apart from "no firmware" by the kind alone.
                return new Tuple<HttpErrorKind, FirmwareFile>(ret.Item1, null);
            }

            FirmwareFile firmwareFile = null;
            FirmwareXml firmware = XmlSerializeUtil.LoadFromString<FirmwareXml>(ret.Item2);
            if (firmware != null)
            {
                // A file is built only when version, link and size are all present; otherwise the
                // success result carries null.
                if (firmware.Version != null && firmware.Href != null && firmware.Size != null)
                {
                    firmwareFile = new FirmwareFile();
                    firmwareFile.Version = firmware.Version;
                    firmwareFile.HRef = firmware.Href;
                    firmwareFile.Size = firmware.Size;
                }
            }
            // Kind is HEK_SUCCESS on every path that reaches here, with or without a file.
            return new Tuple<HttpErrorKind, FirmwareFile>(HttpErrorKind.HEK_SUCCESS, firmwareFile);
        }
        #endregion
        #region Common

        /// <summary>
        /// パースしたレスポンスから結果を返す
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static CanvasResult ParseResponse<T>(string value) where T : CommonXml
        {
            // The body is deserialized as the given reply type; T must derive from CommonXml so
            // Success and ErrorCode are available.
            T xml = XmlSerializeUtil.LoadFromString<T>(value);

            if (xml == null)
            {
                // An empty or unparsable body counts as ERROR_UNKNOWN, which callers report as a
                // generic error.
                return CanvasResult.ERROR_UNKNOWN;
            }
            else if (xml.Success)
            {
                return CanvasResult.SUCCESS;
            }
            else
            {
                // The error code must be one of the keys in error_codes; the Dictionary indexer
                // throws KeyNotFoundException for any other value, including null.
                return error_codes[xml.ErrorCode];
            }
        }


        /// <summary>
        /// Maps the server's error code strings to CanvasResult values; ParseResponse relies on it
        /// for every failed reply.
        /// </summary>
        private static Dictionary<string, CanvasResult> error_codes = new Dictionary<string, CanvasResult>
        {
            {"E001", CanvasResult.E001_AUTH},
            {"E002", CanvasResult.E002_WRONG_CODE},
            {"E003", CanvasResult.E003_EXPIRED},
            {"E004", CanvasResult.E004_ALREADY_LOGOUT},
            {"E011", CanvasResult.E011_REQUEST_HEADER},
            {"E012", CanvasResult.E012_REQUEST_PARAMETER},
            {"E021", CanvasResult.E021_INVALID_FILE},
            {"E022", CanvasResult.E022_SNCONLINE_NOT_REGISTERED},
            {"E023", CanvasResult.E023_SCANDATA_NOT_EXIST},
            {"E024", CanvasResult.E024_CACHEDATA_NOT_EXIST},
            {"E999", CanvasResult.E999_MAINTENANCE}
        };

        /// <summary>
        /// XMLから情報を取得する
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static AppFile parseAppFile(string data)
        {
            // The reply must hold exactly one app file entry; zero, several or a null entry are
            // logged and rejected.
            AppFiles appFiles = XmlSerializeUtil.LoadFromString<AppFiles>(data);
            if (appFiles == null || appFiles.appFiles == null || appFiles.appFiles.Count != 1 || appFiles.appFiles[0] == null)
            {
                // The log write is awaited synchronously with Wait, so the calling thread blocks
                // until it finishes.
                LogOutputUtil.WriteAsync(LogOutput.Event.Error, "XMLData", data).Wait();
                return null;
            }
            // That single entry carries the versions and download link used by checkUpdate and
            // downloadInstaller.
            return appFiles.appFiles[0];
        }

        /// <summary>
        /// 全ての設定を削除する
        /// </summary>
        public static async Task DeleteAllSetting()
        {
            // Clears the stored user name as well, which deleteAuthSetting keeps; both changes are
            // saved by the save at the end of deleteAuthSetting.
            ApplicationSettingManager.Instance.Setting.CanvasUser = "";
            // The stored user is cleared first, so the save in deleteAuthSetting writes the whole
            // reset at once.
            await deleteAuthSetting();
        }

        /// <summary>
        /// 認証情報のみ削除する
        /// </summary>
        private static async Task deleteAuthSetting()
        {
            // Clearing the access code and last auth date makes isWithinLimit return false, so the
            // next startup goes to the login dialog.
            ApplicationSettingManager.Instance.Setting.AccessCode = "";
            ApplicationSettingManager.Instance.Setting.LastAuthDate = "";

            // 最近使ったファイル
            ApplicationSettingManager.Instance.Setting.RecentFiles.Clear();

            // EIT解除
            ApplicationSettingManager.Instance.Setting.ActivatedEIT = "";

            // フォイル解除
            ApplicationSettingManager.Instance.Setting.ActivatedFoiling = "";
            // The foiling and line embossing activations are cleared together.
            ApplicationSettingManager.Instance.Setting.ActivatedLineEmbossing = "";

            // 領域型エンボス解除
            ApplicationSettingManager.Instance.Setting.ActivatedRegionEmbossing = "";

            // ラインストーン解除
            ApplicationSettingManager.Instance.Setting.ActivatedRhinestone = "";
            // The rhinestone and roll feeder activations are cleared together.
            ApplicationSettingManager.Instance.Setting.ActivatedRollFeeder = "";

            // スタンプ解除
            ApplicationSettingManager.Instance.Setting.ActivatedStamp = "";

            // シール解除
            ApplicationSettingManager.Instance.Setting.ActivatedSticker = "";

            // ミシン目解除
            ApplicationSettingManager.Instance.Setting.ActivatedPerforating = "";

            // 印刷裁断解除
            ApplicationSettingManager.Instance.Setting.ActivatedPrintToCut = "";

            // SNCOnline解除
            ApplicationSettingManager.Instance.Setting.ActivatedScanNCutLink = "";

            // ビニールブレード追加対応解除
            ApplicationSettingManager.Instance.Setting.ActivatedVinylBlade = "";

            // Only stored settings change; the static Activated flags and AccessCode in memory
            // keep their values until set again.
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }

        /// <summary>
        /// 認証日
        /// </summary>
        /// <param name="service"></param>
        /// <param name="user"></param>
        private static async Task updateAuthDate(IProtectedDataService service, string user)
        {
            // Stores the current UTC time as text, encrypted with device UUID plus the given user.
            // That user must match the CanvasUser later used to decrypt it in isWithinLimit.
            ApplicationSettingManager.Instance.Setting.LastAuthDate = service.GetEncryptedString(ProtectedDataType.KIND_LAST_AUTH_DATE, System.DateTime.UtcNow.ToString(), DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + user);
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }

        /// <summary>
        /// 拡張機能
        /// </summary>
        /// <param name="service"></param>
        /// <param name="activateInfo"></param>
        /// <param name="user"></param>
        public static async Task updateAccessaryInfo(IProtectedDataService service, AccessaryActivationInfo activateInfo, string user)
        {
            // Writes the activations into settings encrypted for the given user, then saves; the
            // static flags are not touched.
            ApplicationSettingManager.Instance.SetAccessaryActivationInfo(service, activateInfo, user);
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }

        /// <summary>
        /// 認証情報
        /// </summary>
        /// <param name="service"></param>
        /// <param name="value"></param>
        /// <param name="user"></param>
        private static async Task updateAuthInfo(IProtectedDataService service, string value, string user)
        {
            // ログインIDをセットする
            ApplicationSettingManager.Instance.Setting.CanvasUser = user;

            // アクセスコードを取得する
            var authXml = XmlSerializeUtil.LoadFromString<AuthByAccountXml>(value);

            // 取得したアクセスコードを保存する
            ApplicationSettingManager.Instance.Setting.AccessCode = service.GetEncryptedString(ProtectedDataType.KIND_ACCESS_CODE, authXml.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID + user);
            // The reply body is deserialized again to read the access code, which is encrypted
            // with device UUID plus the user just stored as CanvasUser, so the two stay in step.
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }

        /// <summary>
        /// 認証情報を保存する（値を保持するだけなので認証情報自体を保存するメソッドではない）
        /// </summary>
        /// <param name="isSave"></param>
        private static async Task updateSaveAuthInfo(bool isSave)
        {
            // Records whether the user chose to keep the login; the credentials themselves are
            // saved by updateAuthInfo.
            ApplicationSettingManager.Instance.Setting.SaveAuthInfo = isSave;
            await ApplicationSettingManager.Instance.SaveSettingAsync();
        }


        #endregion

        /// <summary>
        /// Sets the session access code from an account-auth reply; the XML must deserialize to a
        /// non-null AuthByAccountXml, or this throws.
        /// </summary>
        public static void SetAccessCodeFromXml(string xml)
        {
            AuthByAccountXml authXml = XmlSerializeUtil.LoadFromString<AuthByAccountXml>(xml);
            // Only the in-memory code changes here, so on the unsaved login path the code exists
            // only for this session.
            CanvasAccessUtil.AccessCode = authXml.AccessCode;
        }

        /// <summary>
        /// Copies every activation flag from the given set into the static fields; activateInfo
        /// must not be null since each property is read directly.
        /// </summary>
        public static void SetActivateInfo(AccessaryActivationInfo activateInfo)
        {
            // These static flags are what the rest of the session reads; they change only when
            // this method is called again.
            CanvasAccessUtil.ActivatedEIT = activateInfo.EIT;
            CanvasAccessUtil.ActivatedFoiling = activateInfo.Foiling;
            CanvasAccessUtil.ActivatedLineEmbossing = activateInfo.LineEmbossing;
            CanvasAccessUtil.ActivatedRegionEmbossing = activateInfo.RegionEmbossing;
            CanvasAccessUtil.ActivatedRhinestone = activateInfo.Rhinestone;
            CanvasAccessUtil.ActivatedRollFeeder = activateInfo.RollFeeder;
            CanvasAccessUtil.ActivatedStamp = activateInfo.Stamp;
            CanvasAccessUtil.ActivatedSticker = activateInfo.Sticker;
            CanvasAccessUtil.ActivatedPerforating = activateInfo.Perforating;
            CanvasAccessUtil.ActivatedPrintToCut = activateInfo.PrintToCut;
            CanvasAccessUtil.ActivatedScanNCutLink = activateInfo.ScanNCutLink;
            CanvasAccessUtil.ActivatedVinylBlade = activateInfo.VinylBlade;
        }
    }
}
