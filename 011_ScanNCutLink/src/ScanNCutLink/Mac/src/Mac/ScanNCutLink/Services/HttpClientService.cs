/*
 * Provides macOS networking helpers: classifying HTTP failures into HttpErrorKind values, building
 * a WebProxy from stored proxy settings, writing a stream to disk and setting TLS options.
 * CheckException unwraps a WebException, directly or inside an HttpRequestException, and maps its
 * Status to connection, network, proxy-authentication or generic status errors.
 * SetSecurityProtocol changes ServicePointManager globals, so it affects later requests across the
 * process, not only those made through this class.
 */
using System;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using System.Net;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace RenveLor.Mac.Services
{
    public class HttpClientService : IHttpClientService
    {
        public HttpClientService()
        {
        }

        /// <summary>
        /// HttpClientのExceptionをチェックして、Networkエラーの種類を返します
        /// </summary>
        /// <param name="e">Exception</param>
        /// <returns>Networkエラーの種類</returns>
        public HttpErrorKind CheckException(Exception e)
        {
            WebException webEx = null;

            // Type checks use exact equality, so a subclass of WebException, HttpRequestException
            // or TaskCanceledException skips its branch and ends as IncorrectStatus.
            if (e.GetType() == typeof(WebException))
            {
                webEx = (WebException)e;
            }
            else if (e.GetType() == typeof(HttpRequestException))
            {
                HttpRequestException httpEx = (HttpRequestException)e;
                // Without an inner exception HttpRequestError is never examined and the result is
                // IncorrectStatus; otherwise an inner WebException wins over IOException, which
                // wins over HttpRequestError.
                if (httpEx.InnerException != null)
                {
                    if (httpEx.InnerException.GetType() == typeof(WebException))
                    {
                        webEx = (WebException)httpEx.InnerException;
                    }
                    else if (httpEx.InnerException.GetType() == typeof(IOException))
                    {
                        return HttpErrorKind.IncorrectStatus;
                    }
                    else if (httpEx.HttpRequestError == HttpRequestError.ConnectionError || httpEx.HttpRequestError == HttpRequestError.NameResolutionError)
                    {
                        //.NET では接続できないとき SocketException (Network 疎通 エラー)
                        return HttpErrorKind.ConnectionError;
                    }
                }
            }
            else if (e.GetType() == typeof(TaskCanceledException))
            {
                //TaskのCancelによりHTTPRequestをキャンセルされたとき (Network error)
                return HttpErrorKind.NetworkError;
            }

            if (webEx != null)
            {
                // Example: a DNS failure gives NameResolutionFailure and maps to ConnectionError,
                // while a ProtocolError whose status is 500 matches no branch and falls through to
                // IncorrectStatus.
                if (webEx.Status == WebExceptionStatus.ConnectFailure ||
                    webEx.Status == WebExceptionStatus.NameResolutionFailure ||
                    webEx.Status == WebExceptionStatus.SecureChannelFailure)
                {
                    //Network 疎通 エラー
                    return HttpErrorKind.ConnectionError;
                }
                else if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    //Connection timeout (Network error)
                    return HttpErrorKind.NetworkError;
                }
                else if (webEx.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                {
                    //Proxy認証に失敗する場合 (Proxy error) Windowsと違い，MacのネットワークのProxyのパスワードが設定失敗時，ProxyNameResolutionFailureになる。
                    return HttpErrorKind.ProxyAuth;
                }
                else if (webEx.Status == WebExceptionStatus.ProtocolError && ((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired) // mac専用
                {
                    //Proxy認証エラー (HTTPコード407 ) CMT.Connect Error: 3
                    return HttpErrorKind.ProxyAuth;
                }
            }

            //その他のHTTPエラー
            return HttpErrorKind.IncorrectStatus;
        }

        /// <summary>
        /// WebProxy作成
        /// </summary>
        /// <param name="proxyInfo">ProxyInformation</param>
        /// <returns>設定情報のあるIWebProxy</returns>
        public IWebProxy GetProxyInformation(ProxyInformation proxyInfo)
        {
            // With Port 8080 the URL is the scheme, the address, ":8080" and a trailing slash;
            // Port 0 omits the port part.
            string proxyUrl = "http://" + proxyInfo.Address + (proxyInfo.Port == 0 ? "" : ":" + proxyInfo.Port.ToString()) + "/";
            WebProxy proxy;

            // If the WebProxy constructor throws, for example on a malformed address, the
            // exception is swallowed and null is returned, so callers must handle a null proxy.
            try
            {
                proxy = new WebProxy(proxyUrl);
            }
            catch
            {
                return null;
            }

            // Credentials are attached only when a user name is given; the password is passed as
            // is, even if empty.
            if (!string.IsNullOrEmpty(proxyInfo.User))
            {
                //Proxy認証情報
                proxy.Credentials = new NetworkCredential(proxyInfo.User, proxyInfo.Password);
            }

            return proxy;
        }

        /// <summary>
        /// ローカルにファイルを保存
        /// </summary>
        /// <param name="path">ファイルパス</param>
        /// <param name="readFrom">ストリーム</param>
        public void SaveFile(string path, Stream readFrom)
        {
            // FileMode.Create overwrites any existing file at path; copying starts at the stream's
            // current position.
            using (Stream file = File.Open(path, FileMode.Create))
            {
                readFrom.CopyTo(file);
                file.Flush();
                file.Close();
            }

            // The caller's stream is closed here, so it cannot be read again after SaveFile
            // returns.
            readFrom.Close();
        }

        /// <summary>
        /// セキュリティプロトコルタイプを設定
        /// </summary>
        public void SetSecurityProtocol()
        {
            // The callback accepts a server certificate only when no SSL policy errors were
            // reported; a name mismatch or untrusted chain makes it return false and fails the
            // connection.
            ServicePointManager.ServerCertificateValidationCallback = delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicy) {
                return sslPolicy == SslPolicyErrors.None;
            };

            // Assigning replaces the whole protocol set, leaving TLS 1.2 as the only enabled
            // version.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
    }
}
