/*
 * Stateless helpers for HTTP work: sort exceptions into HttpErrorKind values, save a response
 * stream to a file, set the process-wide TLS protocol, and build a WebProxy from stored proxy
 * settings.
 */
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace RenveLor.Wpf.Services
{
    public class HttpClientService : IHttpClientService
    {
        public HttpErrorKind CheckException(Exception e)
        {
            WebException webEx = null;

            // Types are compared exactly, so subclasses of these exceptions are not unwrapped and
            // end as OtherError. HttpClient reports a timeout as TaskCanceledException, which maps
            // to TimedOut.
            if (e.GetType() == typeof(WebException))
            {
                webEx = (WebException)e;
            }
            else if (e.GetType() == typeof(HttpRequestException))
            {
                var httpEx = (HttpRequestException)e;
                if (httpEx.InnerException != null)
                {
                    if (httpEx.InnerException.GetType() == typeof(WebException))
                    {
                        webEx = (WebException)httpEx.InnerException;
                    }
                    else if (httpEx.InnerException.GetType() == typeof(IOException))
                    {
                        return HttpErrorKind.OtherError;
                    }
                }
            }
            else if (e.GetType() == typeof(TaskCanceledException))
            {
                return HttpErrorKind.TimedOut;
            }

            if (webEx != null)
            {
                // Connection, DNS and TLS handshake failures all count as the service being
                // unreachable.
                if (webEx.Status == WebExceptionStatus.ConnectFailure ||
                    webEx.Status == WebExceptionStatus.NameResolutionFailure ||
                    webEx.Status == WebExceptionStatus.SecureChannelFailure)
                {
                    return HttpErrorKind.ServiceUnreachable;
                }

                if (webEx.Status == WebExceptionStatus.Timeout)
                {
                    return HttpErrorKind.TimedOut;
                }

                // Detect rejection because of required proxy authentication.
                if (webEx.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                {
                    return HttpErrorKind.ProxyAuthentication;
                }

                // A protocol error with HTTP status 407 means the proxy demanded credentials.
                if (webEx.Status == WebExceptionStatus.ProtocolError && ((HttpWebResponse)(webEx.Response)).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    return HttpErrorKind.ProxyAuthentication;
                }
            }
            return HttpErrorKind.OtherError;
        }

        public void SaveFile(string path, Stream readFrom)
        {
            // save at local file the result
            using (var fileStream = File.Open(path, FileMode.Create))
            {
                readFrom.CopyTo(fileStream);
                fileStream.Flush();
                fileStream.Close();
            }
            // The caller's stream is closed here after copying, so callers must not use it
            // afterwards.
            readFrom.Close();
        }

        public void SetSecurityProtocol()
        {
            // Assignment replaces any protocols set before, for every ServicePointManager-based
            // request in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        IWebProxy IHttpClientService.GetProxyInformation (ProxyInformation proxyInfo)
        {
            var url = "http://" + proxyInfo.Address + (proxyInfo.Port == 0 ? "" : ":" + proxyInfo.Port.ToString()) + "/";
            WebProxy proxy;

            try
            {
                proxy = new WebProxy(url);
            }
            catch 
            {
                return null;
            }

            if (!string.IsNullOrEmpty(proxyInfo.User))
            {
                proxy.Credentials = new NetworkCredential(proxyInfo.User, proxyInfo.Password);
            }
            return proxy;
        }
    }
}
