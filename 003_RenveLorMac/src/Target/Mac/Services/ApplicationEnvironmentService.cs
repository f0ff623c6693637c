/*
 * Answers the shared code's environment questions on macOS: version numbers from the main bundle's
 * Info dictionary, a settings folder path under the user's Library, a platform string and the
 * locale's units. It hands over a file path that code elsewhere stores in a static field, clearing
 * it on the first read. It also opens files and URLs through the shared workspace.
 */
using System;
using System.Diagnostics;
using System.IO;
using RenveLor.Core;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Resources;


namespace RenveLor.Mac.Services
{
    public class ApplicationEnvironmentService : IApplicationEnvironmentService
    {
        private static readonly string libraryFolder = "Library";
        private static readonly string companyFolder = "Rendatix";
        private static readonly string appFolder = "CanvasWorkspace";        
        
        /// <summary>
        /// Written from outside this class; GetCommandLineArgs reads it once and then sets it to
        /// null, so a later call returns an empty path until it is filled again.
        /// </summary>
        public static String CommandLineSecondValue;
        
        public string GetApplicationSettingPath()
        {
            return GetSettingFilePath();
        }

        public uint GetAppVersionForFCM()
        {
			// Example: "3.7" gives 3*100+7 = 307. "3.7.2" also gives 307 because parts after the
			// second are ignored, and "3" gives 300. A part that is not a plain number makes
			// uint.Parse throw.
			var version = GetAppVersionString().Split(".", StringSplitOptions.None);
            if (version.Length < 2)
                return uint.Parse(version[0])*100;
            else
                return uint.Parse(version[0])*100 + uint.Parse(version[1]);
        }

        public string GetAppVersionString()
        {
            return Foundation.NSBundle.MainBundle.InfoDictionary["CFBundleShortVersionString"].ToString();
        }

        public string[] GetCommandLineArgs()
        {
            // Index 0 is left null; callers get the path in index 1, which is the empty string
            // rather than null when no path is pending.
            String[] op = new string[2];

            // アプリ起動直後はまだMacNSApplicationDelegateに文字列が存在しない
            // ドックからのアプリ起動の場合FS_OPEN_FILE_PATHを設定しておく
            // ダブルクリックで起動の場合はMacNSApplicationDelegateより取得する
            if (!String.IsNullOrEmpty(CommandLineSecondValue))
            {
                op[1] = CommandLineSecondValue;
                CommandLineSecondValue = null;
            }
            else
            {
                op[1] = "";
            } 

            return op;
        }

        public string GetPlatform()
        {
            return @"MacOS " + Foundation.NSProcessInfo.ProcessInfo.OperatingSystemVersion.ToString();
        }

        public string GetSettingFilePath()
        {
            // The Personal special folder is joined with Library and then the company and app
            // folder names; the path is only built here and no folder is created.
            return Path.Combine(
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), libraryFolder),
                companyFolder,
                appFolder);            
        }

        public bool IsBetaVersion()
        {
            return false;
        }

        public void LaunchInstaller(string path)
        {
            AppKit.NSWorkspace.SharedWorkspace.OpenFile(path);
        }

        public string GetDefaultExportPath()
        {
            return string.Empty;
        }

        public string GetIdentifierForUpdateCheckURL()
        {
			return "Mac";
        }
        
        /// <summary>
        /// Delete file if exists (to prepare for the Save and Save as)
        /// </summary>
        /// <param name="filePath"></param>
        public void RemoveFileIfExists(string filePath)
        {
            // Only an existing file is removed, so a path that does not exist yet passes quietly;
            // a file that cannot be deleted still makes Delete throw to the caller.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
        }

        public void ShowURL(string url)
        {
            try
            {
                AppKit.NSWorkspace.SharedWorkspace.OpenUrl(new Foundation.NSUrl(url));
            }
            catch
            {
                // Any exception from building the URL or opening it is swallowed here and shown to
                // the user as a network error dialog instead of reaching the caller.
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.NetworkError, GoogleAnalyticsConsts.GACategory_PC_Main);
            }
        }

        public void SetAppCultureInfo(System.Globalization.CultureInfo cultureInfo)
        {
        }

		public string GetLicenseString(){
			return ContentsLoader.GetLicenseStringMac();
		}

        public bool IsLocaleMetric()
        {
            return Foundation.NSLocale.CurrentLocale.UsesMetricSystem;
        }
    }
}
