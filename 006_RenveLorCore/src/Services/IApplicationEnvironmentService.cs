using System.Globalization;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// アプリケーション動作環境に関連する処理を行うクラスです。
    /// PlatformCoreに実装クラスが存在し、PlatformSpcificプロジェクトからDI経由で当定義を参照します。
    /// </summary>
    public interface IApplicationEnvironmentService
    {

        /// <summary>
        /// Returns a setting file path, separate from GetApplicationSettingPath, which points at
        /// the Settings.xml file.
        /// </summary>
        string GetSettingFilePath();

        /// <summary>
        /// アプリケーション起動時コマンドライン引数を返します。
        /// </summary>
        string[] GetCommandLineArgs();

        /// <summary>
        ///　当アプリケーションのバージョンを返す
        /// </summary>
        string GetAppVersionString();

        /// <summary>
        /// Returns the application version as an unsigned number for FCM, unlike the text from
        /// GetAppVersionString.
        /// </summary>
        uint GetAppVersionForFCM();

        /// <summary>
        /// True when the running build is a beta version.
        /// </summary>
        bool IsBetaVersion();

        /// <summary>
        /// Get the Path of Application Settings.xml File.
        /// </summary>
        string GetApplicationSettingPath();

        /// <summary>
        /// Get the Default Export Path.
        /// </summary>
        string GetDefaultExportPath();

        /// <summary>
        /// Remove the File if it Exist.
        /// </summary>
        void RemoveFileIfExists(string filePath);

        /// <summary>
        /// ファイルの整合性チェックに失敗した場合に実行される、MSIインストーラファイルの実行を行います。
        /// </summary>
        void LaunchInstaller(string path);

        /// <summary>
        /// 指定したURLをデフォルトのブラウザで表示する
        /// </summary>
        /// <param name="url"></param>
        void ShowURL(string url);

        /// <summary>
        /// UWP 判断に使用します 
        /// </summary>
        string GetPlatform();

        /// <summary>
        /// アプリケーションのカルチャを指定します。
        /// </summary>
        /// <param name="cultureInfo">The culture information.</param>
        void SetAppCultureInfo(CultureInfo cultureInfo);

        /// <summary>
        /// Update 確認の為のURLの identifier を取得する
        /// </summary>
        string GetIdentifierForUpdateCheckURL();

        /// <summary>
        /// Digital License　に使うString を生成する
        /// </summary>
        string GetLicenseString();
        /// <summary>
        /// True when the current locale uses metric measurement units.
        /// </summary>
        bool IsLocaleMetric();
    }
}
