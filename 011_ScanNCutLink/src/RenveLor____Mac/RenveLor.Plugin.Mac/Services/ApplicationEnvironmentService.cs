/*
 * Supplies macOS answers for the app environment interface: bundle version, OS platform string,
 * command-line arguments, the settings folder path and the locale's measurement system. It also
 * opens files and URLs through the shared workspace. The class holds no instance state; each
 * member reads Foundation, AppKit or the file system when called, and GetSettingFilePath joins the
 * fixed folder-name strings. Several members return fixed values (0, false, an empty string,
 * "Mac") or do nothing on this platform.
 */
using System;
using RenveLor.Mac.Services;
using RenveLor.Core.Services;
using RenveLor.Resources;
using System.Diagnostics;
using System.IO;
using Foundation;
using RenveLor.Mac.Utils;
using ObjCRuntime;
using System.Globalization;

using System.Timers;
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;

using Timer = System.Timers.Timer;
using System.Xml.XPath;


namespace RenveLor.Plugin.Mac.Services
{
    public class ApplicationEnvironmentService : IApplicationEnvironmentService
    {		
	public static string CommandLineSecondValue;	
	
        private static readonly string libraryFolder = "Library";
        private static readonly string companyFolder = "Northwind";
        private static readonly string appFolder = "CanvasWorkspace";

        public ApplicationEnvironmentService()
        {
        }

        /// <summary>
        /// Delegates to GetSettingFilePath, so both members always give the same folder.
        /// </summary>
        public string GetApplicationSettingPath()
        {
            return GetSettingFilePath();
        }

        public uint GetAppVersionForFCM()
        {
            // 使われていない。onPCも意味不明。
            return 0;
        }

        public string GetAppVersionString()
        {
            return NSBundle.MainBundle.InfoDictionary[new NSString("CFBundleShortVersionString")].ToString();
        }

        public string[] GetCommandLineArgs()
        {
            var result = Environment.GetCommandLineArgs();
            // Only the exact case of one extra argument starting with "-psn_0_" is dropped,
            // leaving just the executable path; two or more extra arguments come back unchanged.
            if (result.Length == 2 && result[1].StartsWith("-psn_0_", StringComparison.Ordinal))
            {
                // IDEから起動すると、arg[1]に意味不明な文字列がつくので削除。
                return new string[] { result[0] };
            }
            return result;
        }

        public string GetPlatform()
        {
            return "MacOS " + NSProcessInfo.ProcessInfo.OperatingSystemVersion.ToString();
        }

        public string GetSettingFilePath()
        {
            // Joins the Personal special folder with Library, then the company and app folder
            // names, giving <Personal>/Library/<company>/<app>; the folder is not created here.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), libraryFolder), companyFolder, appFolder);
        }

        public bool IsBetaVersion()
        {
            return false;
        }

        public void LaunchInstaller(string path)
        {
            AppKit.NSWorkspace.SharedWorkspace.OpenFile(path);
        }

        public void RemoveFileIfExists(string filePath)
        {
            // A path that doesn't exist is a no-op; any exception from File.Delete reaches the
            // caller.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public void ShowURL(string url)
        {
            AppKit.NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(url));
        }

        public void SetAppCultureInfo(CultureInfo cultureInfo)
        {
            // WindowsにOSが日本語であろうとアプリ言語を設定する機能あり。
            // Android、iOS、macOSはなし。
        }

        public string GetDefaultExportPath()
        {
            // Returns an empty string rather than null, so callers get no default export folder on
            // Mac.
            return string.Empty;
        }

        public string GetIdentifierForUpdateCheckURL()
        {
            return "Mac";
        }

        public string GetLicenseString()
        {
            return ContentsLoader.GetLicenseStringMac();
        }

        #region ioFB
        public bool IsLocaleMetric()
        {
            return NSLocale.CurrentLocale.UsesMetricSystem;
        }
        #endregion
    }
}
