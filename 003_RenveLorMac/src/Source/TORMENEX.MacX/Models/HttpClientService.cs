/*
 * Maps network exceptions to HttpErrorKind values, builds an optional authenticating web proxy
 * from stored settings, copies a download stream to a file, and sets TLS rules. The methods share
 * no instance state. SetSecurityProtocol changes static ServicePointManager settings, which apply
 * to every later connection in the process.
 */
using System;
using RenveLor.Core.Services;
using System.Net.Http;
using System.Net;
using System.Net.Security;
using RenveLor.Mac.EncryptDecript;
using RenveLor.Core.Utils;
using System.Threading.Tasks;
using System.IO;
using RenveLor.Core.Managers;

namespace RenveLor.Mac.Services
{
    public class HttpClientService : IHttpClientService
    {
        public HttpClientService()
        {
        }

        /// <summary>
        /// Each check compares the exact type, so a subclass of WebException, HttpRequestException
        /// or TaskCanceledException is not recognised and yields UnknownError.
        /// </summary>
        public HttpErrorKind CheckException(Exception e)
        {
            WebException webException = null;

            if (e.GetType() == typeof(WebException))
            {
                webException = (WebException)e;
            }
            else if (e.GetType() == typeof(HttpRequestException))
            {
                var httpRequestException = (HttpRequestException)e;
                // An HttpRequestException with no inner exception, or with an inner exception of
                // another type, leaves webException null and ends in UnknownError.
                if (httpRequestException.InnerException != null)
                {
                    if (httpRequestException.InnerException.GetType() == typeof(WebException))
                    {
                        webException = (WebException)httpRequestException.InnerException;
                    }
                    else if (httpRequestException.InnerException.GetType() == typeof(IOException))
                    {
                        return HttpErrorKind.UnknownError;
                    }
                }
            }
            else if (e.GetType() == typeof(TaskCanceledException))
            {
                return HttpErrorKind.Timeout;
            }

            if (webException != null)
            {
                switch (webException.Status)
                {
                    // Failing to reach or resolve the host, or to set up TLS, is reported as
                    // VPNConnection.
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.NameResolutionFailure:
                    case WebExceptionStatus.SecureChannelFailure:
                        return HttpErrorKind.VPNConnection;

                    case WebExceptionStatus.Timeout:
                        return HttpErrorKind.Timeout;

                    case WebExceptionStatus.ProxyNameResolutionFailure:
                        return HttpErrorKind.ProxyError;

                    // A protocol error counts as a proxy error only for status 407; any other HTTP
                    // status falls through to UnknownError.
                    case WebExceptionStatus.ProtocolError:
                        if (((HttpWebResponse)webException.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                        {
                            return HttpErrorKind.ProxyError;
                        }
                        break;

                    default:
                        break;
                }
            }

            return HttpErrorKind.UnknownError;
        }

        public IWebProxy GetProxyInformation(ProxyInformation proxyInfo)
        {
            //Address string
            var address = "http://" + proxyInfo.Address +
                            (proxyInfo.Port == 0 ? "" : ":" + proxyInfo.Port.ToString()) + "/";

            WebProxy webProxy;

            try
            {
                webProxy = new WebProxy(address);
            }
            catch
            {
                return null;
            }
            if (!string.IsNullOrEmpty(proxyInfo.User))
            {
                //認証情報がある場合のみ設定
                webProxy.Credentials = new NetworkCredential(proxyInfo.User, proxyInfo.Password);
            }
            return webProxy;
        }

        public void SaveFile(string path, Stream readFrom)
        {
            // FileMode.Create replaces any existing file at path.
            using (System.IO.Stream streamToWriteTo = System.IO.File.Open(path, System.IO.FileMode.Create))
            {

                readFrom.CopyTo(streamToWriteTo);
                streamToWriteTo.Flush();
                streamToWriteTo.Close();
            }
            // The caller's source stream is closed as well, so it cannot be reused after this
            // call.
            readFrom.Close();
        }

        public void SetSecurityProtocol()
        {
            // The callback accepts a server certificate only when validation reported no policy
            // errors.
            ServicePointManager.ServerCertificateValidationCallback =
            (sender, certificate, chain, sslPolicy) => { return sslPolicy == SslPolicyErrors.None; };
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; // プロトコル設定、TLS1.2
        }
    }
}
