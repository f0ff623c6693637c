using RenveLor.Core.Utils;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 通信周りのサービスのインターフェース。HttpClientManagerをラップして使用を想定。
    /// </summary>
    public interface IHttpClientService
    {
        /// <summary>
        /// JEDGE6が対応するアドレスへの通信を許可するために、SecurityProtocolを上書きする必要がある。
        /// </summary>
        void SetSecurityProtocol();

        /// <summary>
        /// Httpの通信でExceptionが起こった時に、生じた通信問題の種類を返す。
        /// System.Netに依存する型を返すのを避ける為、そのまま使えることを期待しなくても良いとしている。
        /// </summary>
        /// <param name="e"></param>
        HttpErrorKind CheckException(Exception e);

        /// <summary>
        /// Proxy情報のインターフェースから、System.NetのIWebProxyを返すメソッド。
        /// 認証に失敗すると、ユーザに通信可能なレベルの権限が無いなので、Nullを返す。
        /// 認証を使っていない場合も、Nullを返してよいこととする。
        /// </summary>
        /// <param name="proxyInfo"></param>
        IWebProxy GetProxyInformation(ProxyInformation proxyInfo);


        /// <summary>
        /// Writes the data read from readFrom into the file at path.
        /// </summary>
        void SaveFile(string path, Stream readFrom);
    }
}
