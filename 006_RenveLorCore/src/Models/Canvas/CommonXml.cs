using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace RenveLor.Core.Models.Canvas
{
    /// <summary>
    /// 共通XML
    /// </summary>
    public class CommonXml
    {
        /// <summary>
        /// 成功可否
        /// </summary>
        [XmlElement("Success")]
        public bool Success { get; set; }

        /// <summary>
        /// エラーコード
        /// </summary>
        [XmlElement("ErrorCode")]
        public string ErrorCode { get; set; }
    }

    /// <summary>
    /// 認証結果XML(アカウント指定認証)
    /// </summary>
    [XmlRoot("Result")]
    public class AuthByAccountXml : CommonXml
    {
        /// <summary>
        /// アクセスコード
        /// </summary>
        [XmlElement("AccessCode")]
        public string AccessCode { get; set; }
    }

    /// <summary>
    /// 認証結果XML(コード指定認証)
    /// </summary>
    [XmlRoot("Result")]
    public class AuthByCodeXml : CommonXml
    {
    }

    /// <summary>
    /// 追加機能情報XML
    /// </summary>
    [XmlRoot("Result")]
    public class AccessaryInfoXml : CommonXml
    {
        /// <summary>
        /// 追加機能情報リスト
        /// </summary>
		[XmlElement("AccesaryInfoList")]
		public AccesaryInfoDetails AccesaryInfoList { get; set; }
    }

    /// <summary>
    /// XmlRoot applies only when this type is the document root. When it is nested inside
    /// AccessaryInfoXml, the element name comes from the XmlElement attribute on AccesaryInfoList
    /// instead. Both currently use the same name, so change them together.
    /// </summary>
    [XmlRoot("AccesaryInfoList")]
    public class AccesaryInfoDetails
    {
        /// <summary>
        /// XmlElement on a list makes each AccesaryInfoDetail a direct, repeated child of
        /// AccesaryInfoList with no wrapping element. For example, two AccesaryInfoDetail children
        /// produce a list of two items. Renaming this element stops existing responses from filling
        /// the list.
        /// </summary>
        [XmlElement("AccesaryInfoDetail")]
        public System.Collections.Generic.List<AccesaryInfoDetail> AccesaryDetails { get; set; }
    }

    /// <summary>
    /// 追加機能情報(詳細)
    /// </summary>
    [XmlRoot("AccesaryInfoDetail")]
    public class AccesaryInfoDetail
    {
        /// <summary>
        /// 追加機能名
        /// </summary>
        [XmlElement("RoleName")]
        public string RoleName { get; set; }

        /// <summary>
        /// 追加機能有効可否
        /// </summary>
        [XmlElement("Activated")]
        public bool Activated { get; set; }
    }

    /// <summary>
    /// ログアウトXML
    /// </summary>
    [XmlRoot("Result")]
    public class LogoutXml : CommonXml
    {
    }

    /// <summary>
    /// データ転送XML
    /// </summary>
    [XmlRoot("Result")]
    public class DataTransferXml : CommonXml
    {
        /// <summary>
        /// ユニークコード
        /// </summary>
        [XmlElement("UniqueCode")]
        public string UniqueCode { get; set; }
    }

    /// <summary>
    /// スキャンデータXML
    /// </summary>
    [XmlRoot("Result")]
    public class ScanDataXml : CommonXml
    {
        /// <summary>
        /// スキャンデータ
        /// </summary>
        [XmlElement("ScanData")]
        public string ScanData { get; set; }

        /// <summary>
        /// スキャンデータ画像横ピクセル
        /// </summary>
        [XmlElement("Width")]
        public int Width { get; set; }

        /// <summary>
        /// スキャンデータ画像縦ピクセル
        /// </summary>
        [XmlElement("Height")]
        public int Height { get; set; }

        /// <summary>
        /// スキャンしたdpi
        /// </summary>
        [XmlElement("Dpi")]
        public int Dpi { get; set; }

        /// <summary>
        /// オフセットX
        /// </summary>
        [XmlElement("OffsetX")]
        public int OffsetX { get; set; }

        /// <summary>
        /// オフセットY
        /// </summary>
        [XmlElement("OffsetY")]
        public int OffsetY { get; set; }
    }

    /// <summary>
    /// ファームウェア更新XML
    /// </summary>
    [XmlRoot("Result")]
    public class FirmwareXml : CommonXml
    {
        #region プロパティ

        /// <summary>
        /// バージョン番号
        /// </summary>
        [XmlElement("Version")]
        public string Version { get; set; }

        /// <summary>
        /// ダウンロードURL
        /// </summary>
        [XmlElement("Href")]
        public string Href { get; set; }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        [XmlElement("Size")]
        public string Size { get; set; }

        #endregion
    }

    /// <summary>
    /// SVGデータのXLM
    /// </summary>
    [XmlRoot("Result")]
    public class SvgDataXml : CommonXml
    {
        #region プロパティ

        /// <summary>
        /// Base64エンコードされたSVGのバイナリデータ
        /// </summary>
        [XmlElement("Data")]
        public string Data { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        [XmlElement("FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Content-Type
        /// </summary>
        [XmlElement("ContentType")]
        public string ContentType { get; set; }

        #endregion
    }

    /// <summary>
    /// FCM Dataで使うXLM
    /// </summary>
    [XmlRoot("Result")]
    public class FcmDataXml : CommonXml
    {
        #region プロパティ

        /// <summary>
        /// Base64エンコードされたFCMのバイナリデータ
        /// </summary>
        [XmlElement("Data")]
        public string Data { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        [XmlElement("FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Content-Type
        /// </summary>
        [XmlElement("ContentType")]
        public string ContentType { get; set; }

        #endregion
    }

    /// <summary>
    /// FCMレシピファイルのXLM
    /// </summary>
    [XmlRoot("Result")]
    public class RecipeDataXml : CommonXml
    {
        #region プロパティ

        /// <summary>
        /// Base64エンコードされたFCMレシピのバイナリデータ
        /// </summary>
        [XmlElement("Data")]
        public string Data { get; set; }

        /// <summary>
        /// ファイル名
        /// </summary>
        [XmlElement("FileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Content-Type
        /// </summary>
        [XmlElement("ContentType")]
        public string ContentType { get; set; }

        #endregion
    }

    #region ファームウェアchktool.xml用クラス

    /// <summary>
    /// firmware要素を格納するクラス
    /// </summary>
    public class FirmwareFile
    {
        /// <summary>
        /// ファイルのサイズ
        /// </summary>
        [XmlAttribute("size")]
        public string Size { get; set; }

        /// <summary>
        /// ダウンロードURI
        /// </summary>
        [XmlAttribute("href")]
        public string HRef { get; set; }

        /// <summary>
        /// ファームウェアのバージョン
        /// </summary>
        [XmlAttribute("version")]
        public string Version { get; set; }

        /// <summary>
        /// HRefからファイル名を抜き取る
        /// </summary>
        public string FileName
        {
            // This value is computed on every access. XmlSerializer neither reads nor writes it,
            // because it has no setter.
            get
            {
                // Returns the text after the last '/', so "a/b/fw.bin" gives "fw.bin". A value
                // with no '/' is returned whole, a trailing '/' gives an empty string, and a null
                // HRef gives null. A query string stays attached, so "a/f.bin?x=1" gives
                // "f.bin?x=1".
                return HRef?.Split('/').Last();
            }
        }
    }

    #endregion

    #region アプリのバージョン確認

    /// <summary>
    /// appfile要素を格納するクラス
    /// </summary>
    [XmlRoot("appfiles")]
    public class AppFiles
    {
        /// <summary>
        /// アプリのバージョンチェック情報
        /// </summary>
        [XmlElement("appfile")]
        public List<AppFile> appFiles { get; set; }
    }

    /// <summary>
    /// AppFiles セットアップのproperty
    /// </summary>
    public class AppFile
    {
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        [XmlAttribute("size")]
        public string size { get; set; }

        /// <summary>
        /// ファイルPath
        /// </summary>
        [XmlAttribute("href")]
        public string href { get; set; }

        /// <summary>
        /// 現在バージョン
        /// </summary>
        [XmlAttribute("version")]
        public string version { get; set; }

        /// <summary>
        /// 最低のバージョン
        /// </summary>
        [XmlAttribute("minversion")]
        public string minversion { get; set; }

        /// <summary>
        /// download新バージョンのファイル名を取得する
        /// </summary>
        /// <returns></returns>
        public string GetInstallerFileName()
        {
            // This uses the same splitting rule as FirmwareFile.FileName, but href must be
            // non-null. A null href throws NullReferenceException instead of returning null, and
            // an empty href returns an empty string.
            return href.Split('/').Last();
        }
    }

    #endregion
}
