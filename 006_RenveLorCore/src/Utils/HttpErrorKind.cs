/*
 * Outcome kinds for HTTP requests, and NewsDataManager uses a response only on HEK_SUCCESS. Values
 * run from 0 for HEK_SUCCESS to 8 for HEK_UNKNOWN, and every later name is an alias of one of
 * these.
 */
namespace RenveLor.Core.Utils
{
    /// <summary>
    /// HTTP通信の結果
    /// </summary>
    public enum HttpErrorKind
    {
        HEK_SUCCESS,
        HEK_CONNECT_FAILED,
        HEK_NO_NETWORK,
        HEK_PROXY,
        HEK_PROXY_AUTHENTIFICATION,
        HEK_SERVER,
        HEK_TIMOUT,
        HEK_FAILED_TO_SAVE_DOWNLOADED_FILE,
        HEK_UNKNOWN,

        Success = HEK_SUCCESS,
        /// <summary>
        /// None also equals HEK_SUCCESS, so None means success here.
        /// </summary>
        None = HEK_SUCCESS,
        ConnectionError = HEK_CONNECT_FAILED,
        ServiceUnreachable = HEK_CONNECT_FAILED,
        NetworkError = HEK_NO_NETWORK,
        VPNConnection = HEK_NO_NETWORK,
        ProxyError = HEK_PROXY,
        ProxyAuthentication = HEK_PROXY_AUTHENTIFICATION,
        ProxyAuth = HEK_PROXY_AUTHENTIFICATION,
        IncorrectStatus = HEK_SERVER,
        Timeout = HEK_TIMOUT,
        TimedOut = HEK_TIMOUT,
        OtherError = HEK_UNKNOWN,
        UnknownError = HEK_UNKNOWN,
    }
}
