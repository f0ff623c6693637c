/*
 * Sends HTTP GET, form POST, multipart file POST and file-download requests, and turns each
 * outcome into an HttpErrorKind, with the response body for the calls that return strings. A
 * single instance is created on first use and keeps one HttpClient per exact URL string. getClient
 * reuses that client, or calls createClient when the URL is new or the requested timeout differs.
 * createClient applies the current proxy mode, adds no-cache headers and, for URLs under the auth
 * root, adds a custom User-Agent. Changing or clearing the proxy rebuilds every cached client, so
 * later requests use the new setting.
 */
using System;
using System.Net;
using System.Net.Http;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenveLor.Core.Services;
using MvvmCross.Platform.Platform;
using Newtonsoft.Json.Linq;
using System.Runtime.Serialization.Json;
using MvvmCross.Platform;
using Newtonsoft.Json.Serialization;
using CYROVIA;
using RenveLor.Resources.Strings;
using RenveLor.Core.Models;

namespace RenveLor.Core.Utils
{
    /// <summary>
    /// HTTP通信を行うクラス
    /// </summary>
    public class HttpClientService
    {
        /// <summary>
        /// Created on the first read of Instance; the constructor is private, so that getter is the
        /// only way to obtain an object.
        /// </summary>
        private static HttpClientService instance;

        /// <summary>
        /// Timeouts are in seconds: getClient turns the timeout argument into a TimeSpan with
        /// TimeSpan.FromSeconds, so DEFAULT_TIMEOUT gives 20 seconds.
        /// </summary>
        public const int DEFAULT_TIMEOUT = 20;
        public const int DATA_TRANSFER_TIMEOUT = 40;
        public const int DOWNLOAD_TIMEOUT = 120;

        /// <summary>
        /// Cache of clients keyed by the full URL string, so two URLs that differ only in their
        /// query string get separate clients. createClient adds each new client here with Add,
        /// which throws on a duplicate key, so callers remove any existing entry first.
        /// </summary>
        private Dictionary<string, HttpClient> clientList;
        /// <summary>
        /// May be null. When it is, manual proxy setup, file saving in DownloadFile and exception
        /// classification are skipped or fall back.
        /// </summary>
        private IHttpClientService service = null;
        private IApplicationEnvironmentService appService = null;

        public static HttpClientService Instance
        {
            get
            {
                // On first access the services are resolved and the stored proxy setting is copied
                // in. proxyInfo already holds an object here because its field initializer ran
                // during construction.
                if (instance == null)
                {
                    instance = new HttpClientService();
                    instance.service = CDI.Resolve<IHttpClientService>();
                    instance.appService = CDI.Resolve<IApplicationEnvironmentService>();
                    instance.proxyInfo.Mode = ProxySettingManager.Instance.Setting.ProxyType;
                    // Address, port, user and password are read only for manual mode; other modes
                    // keep just the mode.
                    if (instance.proxyInfo.Mode == ProxyMode.PM_MANUAL)
                    {
                        instance.proxyInfo.Address = ProxySettingManager.Instance.Setting.ProxyAddress;
                        instance.proxyInfo.Port = ProxySettingManager.Instance.Setting.ProxyPort;
                        instance.proxyInfo.User = ProxySettingManager.Instance.Setting.ProxyUser;
                        // An empty stored password leaves Password unset; otherwise the stored
                        // value is decrypted, with the user name passed alongside it.
                        if ( !string.IsNullOrEmpty(ProxySettingManager.Instance.Setting.ProxyPassword) )
                        {
                            // 保存されているパスワードを複合化して取得する
                            instance.proxyInfo.Password = CDI.Resolve<IProtectedDataService>().GetDecryptedString(ProtectedDataType.KIND_PROXY_PASSWORD,
                                ProxySettingManager.Instance.Setting.ProxyPassword, ProxySettingManager.Instance.Setting.ProxyUser);
                        }
                    }
                }
                return instance;
            }
        }
        private ProxyInformation proxyInfo = new ProxyInformation();

        private HttpClientService()
        {
            this.clientList = new Dictionary<string, HttpClient>();
        }

        /**
         * @brief プロキシ情報を設定する
         */
        public void SetProxyInformation(ProxyInformation info)
        {
            // The new setting reaches cached clients only through recreateClients, because each
            // HttpClient fixes its handler and proxy when it is built.
            this.proxyInfo = info;
            recreateClients();
        }

        /**
         * @brief プロキシ設定をクリアする
         */
        public void ClearProxyInformation()
        {
            // With proxyInfo null, createClient takes none of its proxy branches, so rebuilt
            // clients keep the handler's default proxy behaviour.
            this.proxyInfo = null;
            recreateClients();
        }

        /// <summary>
        /// 任意URLからHTTPでデータの取得を行う
        /// </summary>
        /// <returns>取得した中身を文字列で返す</returns>
        /// <param name="url">通信するURL</param>
        public async Task<Tuple<HttpErrorKind,string>> GetString(string url, int timeout = DEFAULT_TIMEOUT)
        {
            HttpClient client = getClient(url, timeout);
            var resultKind = HttpErrorKind.HEK_SUCCESS;
            string resultBody = null;
            try
            {
                // If the server answers 417 Expectation Failed, ExpectContinue is turned off on
                // the cached client and the request is sent once more. The change stays on that
                // client for later calls to the same URL until the client is rebuilt.
                var response = await client.GetAsync(url);
                if (response.StatusCode == HttpStatusCode.ExpectationFailed)
                {
                    client.DefaultRequestHeaders.ExpectContinue = false;
                    response = await client.GetAsync(url);
                }
                // The body is read only on success, so any failure returns a null string alongside
                // the error kind.
                resultKind = checkResponse(response);

                if (resultKind == HttpErrorKind.HEK_SUCCESS)
                {
                    resultBody = await response.Content.ReadAsStringAsync();
                }
                else
                {
                    // debug
                    await LogOutputUtil.WriteAsync(CYROVIA.LogOutput.Event.BTASK, "HttpResponseMessage", response.ToString());
                }
            }
            catch (Exception e)
            {
                resultKind = checkException(e);

                // debug
                await LogOutputUtil.WriteAsync(CYROVIA.LogOutput.Event.BTASK, "Exception", e.ToString());
            }

            return new Tuple<HttpErrorKind, string>(resultKind, resultBody);
        }

        /// <summary>
        /// 任意URLへ任意のデータを送信する
        /// </summary>
        /// <param name="url">通信するURL</param>
        /// <param name="data">送信データ</param>
        public async Task<Tuple<HttpErrorKind,string>> PostFormContent(string url, Dictionary<string, string> data, int timeout = DEFAULT_TIMEOUT)
        {
            HttpClient client = getClient(url, timeout);
            string resultBody = "";
            var resultKind = HttpErrorKind.HEK_SUCCESS;
            try
            {
                // Unlike GetString, the body is read whatever the status, so a 404 returns
                // HEK_SERVER together with the server's error body. A thrown exception leaves the
                // body as an empty string.
                var response = await client.PostAsync(url, new FormUrlEncodedContent(data));
                if (response.StatusCode == HttpStatusCode.ExpectationFailed)
                {
                    client.DefaultRequestHeaders.ExpectContinue = false;
                    response = await client.PostAsync(url, new FormUrlEncodedContent(data));
                }
                resultKind = checkResponse(response);
                resultBody = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                // 戻り値を作成
                resultKind = checkException(e);
            }

            return new Tuple<HttpErrorKind, string>(resultKind, resultBody);
        }

        /// <summary>
        /// 任意URLへファイルを送信する
        /// </summary>
        /// <param name="url">通信するURL</param>
        /// <param name="targetFilePath">送信するファイルのパス</param>
        /// <param name="data">送信データ</param>
        public async Task<Tuple<HttpErrorKind,string>> PostMultiPartContent(string url, string targetFilePath, Dictionary<string, string> data, int timeout = DEFAULT_TIMEOUT)
        {
            HttpClient client = getClient(url, timeout);
            string resultBody = "";
            var resultKind = HttpErrorKind.HEK_SUCCESS;
            try
            {
                // The file is read inside the try, so a missing or unreadable file is classified
                // through checkException instead of propagating to the caller.
                MultipartFormDataContent formData = makeMultiPartFormData(targetFilePath, data);
                var response = await client.PostAsync(url, formData);
                if( response.StatusCode == HttpStatusCode.ExpectationFailed )
                {
                    client.DefaultRequestHeaders.ExpectContinue = false;
                    response = await client.PostAsync(url, formData);
                }
                resultBody = await response.Content.ReadAsStringAsync();
                resultKind = checkResponse(response);
                formData = null;
                response = null;
            }
            catch (Exception e)
            {
                // 戻り値を作成
                resultKind = checkException(e);
            }

            return new Tuple<HttpErrorKind, string>(resultKind, resultBody);
        }

        /// <summary>
        /// MultipartFormDataを作成する
        /// </summary>
        /// <returns>The multi part form data.</returns>
        /// <param name="targetFilePath">送信するファイルのパス</param>
        /// <param name="data">送信データ</param>
        private MultipartFormDataContent makeMultiPartFormData(string targetFilePath, Dictionary<string, string> data)
        {
            // Builds one file part named UpFile that carries the raw bytes of the whole file under
            // the file's own name, so a path ending in photo.jpg sends the file name photo.jpg. It
            // then adds one text part per dictionary entry, named by its key.
            MultipartFormDataContent formData = new MultipartFormDataContent();
            var content = new ByteArrayContent(Mvx.Resolve<IFileService>().ReadAllByte(targetFilePath));
            content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
            var filename = "UpFile";
            var filenameg = System.IO.Path.GetFileName(targetFilePath);
            formData.Add(content, filename, filenameg);

            // パラメータ分ループさせて追加する
            foreach (var d in data)
            {
                var dataContent = new StringContent(d.Value);
                formData.Add(dataContent, d.Key);
            }

            return formData;
        }

        /// <summary>
        /// Formats the application name, version and platform as name/version (platform); with App,
        /// 1.2.0 and iOS the result is App/1.2.0 (iOS). Needs appService, which the Instance getter
        /// resolves.
        /// </summary>
        public string makeCanvasUserAgent()
        {
            string titlename = RenveLor.Resources.Strings.Resources.APP_APPLICATION_NAME;
            string version = appService.GetAppVersionString();
            string device = appService.GetPlatform();

            return String.Format("{0}/{1} ({2})", titlename, version, device);
        }

        /// <summary>
        /// 指定したURLからデータをダウンロードしてローカルファイルに保存する
        /// </summary>
        /// <returns>処理の結果（成功 or 各エラー）</returns>
        /// <param name="url">URL</param>
        /// <param name="path">保存先ファイルパス</param>
        public async Task<HttpErrorKind> DownloadFile(string url, string path, int timeout = DEFAULT_TIMEOUT)
        {
            HttpClient client = getClient(url, timeout);
            HttpErrorKind resultKind = HttpErrorKind.HEK_SUCCESS;
            try
            {
                // Without service no request is made, so the result then depends only on whether a
                // file already exists at path.
                if (service != null)
                {
                    Stream stream = await client.GetStreamAsync(url);
                    using (stream)
                    {
                        service.SaveFile(path, stream);
                    }
                }

                // ファイルが保存されていることを確認
                if (!FileIO.FileExistsAsync(path).Result)
                {
                    // This error comes from a file missing after the save, not from any HTTP
                    // status. HTTP failures surface as exceptions from GetStreamAsync and go
                    // through checkException.
                    resultKind = HttpErrorKind.HEK_FAILED_TO_SAVE_DOWNLOADED_FILE;
                }
            }
            catch (Exception e)
            {
                // 戻り値を作成
                resultKind = checkException(e);
            }

            return resultKind;
        }

        private HttpClient getClient(string url, int timeout)
        {
            HttpClient client;
            // Example: a client cached for a URL at 20 seconds, then a call with 40, has Timeout
            // 00:00:20, which is unequal to 00:00:40. The client is removed and rebuilt, which
            // also discards any ExpectContinue change made on it.
            if (!this.clientList.TryGetValue(url, out client))
            {
                client = createClient(url, timeout);
            }
            else if (client.Timeout != TimeSpan.FromSeconds(timeout))
            {
                // タイムアウトが変更されている場合は作り直し
                this.clientList.Remove(url);
                client = createClient(url, timeout);
            }

            return client;
        }

        private HttpClient createClient(string url, TimeSpan timeout)
        {
            HttpClient client = null;
            // This request object is never sent; it only supplies the default proxy that
            // WebRequest chooses for this URL, which the automatic mode uses.
            HttpWebRequest webRequestInfo = (HttpWebRequest)WebRequest.Create(url);
            HttpClientHandler httpClientHandler = new HttpClientHandler();

            // Automatic mode gives the handler that default proxy and the current user's network
            // credentials.
            if (proxyInfo != null && proxyInfo.Mode == ProxyMode.PM_AUTO)
            {
                // 自動設定はクレデンシャルをセットする
                httpClientHandler.UseDefaultCredentials = true;
                httpClientHandler.Proxy = webRequestInfo.Proxy;
                webRequestInfo.Proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
                httpClientHandler.UseProxy = true;
            }
            else if (proxyInfo != null && proxyInfo.Mode == ProxyMode.PM_NONE)
            {
                // プロキシを使用しない
                webRequestInfo.Proxy.Credentials = null;
                // No-proxy mode clears the proxy and disables it on the handler, so requests go
                // direct.
                webRequestInfo.Proxy = null;

                httpClientHandler.Proxy = webRequestInfo.Proxy;
                httpClientHandler.UseDefaultCredentials = false;
                httpClientHandler.UseProxy = false;
            }
            else if (proxyInfo != null && proxyInfo.Mode == ProxyMode.PM_MANUAL && service != null)
            {
                // Manual mode asks the service to turn the stored address, port, user and password
                // into a proxy. If service is null this branch is skipped and the handler defaults
                // apply.
                httpClientHandler.Proxy = service.GetProxyInformation(proxyInfo);
                httpClientHandler.UseProxy = true;
            }

            client = new HttpClient(httpClientHandler);
            client.Timeout = timeout;

            // No-cache headers are set on every client so that intermediaries should not serve
            // stored responses.
            client.DefaultRequestHeaders.Add("Pragma", "no-cache");
            client.DefaultRequestHeaders.Add("Cache-Control", "no-cache");

            // The User-Agent is added only when the URL contains the auth root URL as a substring.
            if (url.Contains(URLUtil.GetAuthRootURL()))
            {
                client.DefaultRequestHeaders.Add("User-Agent", makeCanvasUserAgent());
            }
            // Registering the client here lets getClient reuse it and recreateClients rebuild it.
            this.clientList.Add(url, client);

            return client;
        }

        private HttpClient createClient(string url, int timeout)
        {
            return createClient(url, TimeSpan.FromSeconds(timeout));
        }

        private void recreateClients()
        {
            if (this.clientList.Count > 0)
            {
                // Keys are first copied into a new list because entries are removed and re-added
                // during the loop, which would otherwise invalidate the dictionary enumerator.
                foreach (var key in new List<string>(this.clientList.Keys))
                {
                    HttpClient preClient;
                    if (this.clientList.TryGetValue(key, out preClient))
                    {
                        // 新設定で生成しなおす
                        this.clientList.Remove(key);
                        // Removing the entry before createClient avoids a duplicate-key exception
                        // from its Add, and the old client's timeout is carried over.
                        createClient(key, preClient.Timeout);
                    }
                    else
                    {
                        createClient(key, DEFAULT_TIMEOUT);
                    }
                }
            }
        }

        private HttpErrorKind checkResponse(HttpResponseMessage response)
        {
            HttpErrorKind result = HttpErrorKind.HEK_SUCCESS;
            // Any non-2xx status counts as a failure: 407 maps to HEK_PROXY and everything else,
            // such as 404 or 500, maps to HEK_SERVER.
            if( response.IsSuccessStatusCode == false )
            {
                result = response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired ?
                    HttpErrorKind.HEK_PROXY :
                    HttpErrorKind.HEK_SERVER;
            }

            return result;
        }

        private HttpErrorKind checkException(Exception e)
        {
            // Exception classification is handed to service; without it, every exception counts as
            // HEK_CONNECT_FAILED.
            if (service != null)
            {
                return service.CheckException(e);
            }

            return HttpErrorKind.HEK_CONNECT_FAILED;
        }
    }
}
