/*
 * Supplies environment facts to shared code through IApplicationEnvironmentService: folder paths,
 * the running assembly's file version, OS and locale details, and helpers that delete files, start
 * installers and open URLs. Each version query reads FileVersionInfo of the executing assembly on
 * every call. Those strings go through one private formatter that pads missing parts with zeros.
 * Only SetAppCultureInfo changes state, and that state is the calling thread's UI culture.
 */
using System;
using System.Diagnostics;
using System.IO;
using RenveLor.Core.Services;
using RenveLor.Resources;

namespace RenveLor.Wpf.Services {
	public class ApplicationEnvironmentService : IApplicationEnvironmentService {

        /// <summary>バージョン分割要求単位</summary>
        public enum VersionKind
        {
            /// <summary>メジャー</summary>
            Major,

            /// <summary>マイナー</summary>
            Minor,

            /// <summary>ビルド</summary>
            Build,

            /// <summary>リビジョン</summary>
            Revision
        }

        /// <summary>
        /// Separator used to split the FileVersion string into its numeric parts.
        /// </summary>
        private const char delimiter = '.';

	    public string GetSettingFilePath() {
            // Per-user local application data folder plus two fixed subfolders; nothing is created
            // here, so callers must handle a directory that does not exist yet.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Brother",
                "CanvasWorkspace"
            );
	    }
        /// <summary>
        /// 起動コマンドライン引数
        /// </summary>
        /// <returns></returns>
        public string[] GetCommandLineArgs() {
            return Environment.GetCommandLineArgs();
        }
	    public bool IsBetaVersion() {
	        return false;
	    }
		/// <summary>
		/// appのバージョン取得
		/// </summary>
		/// <returns>バージョン渡し</returns>
		public string GetAppVersionString() {
			return getAppVersionString(VersionKind.Build);
		}
		/// <summary>
		/// バージョン指定して、バージョン取得
		/// </summary>
		/// <param name="versionKind">バージョン指定</param>
		/// <returns>バージョン渡し</returns>
		private string getAppVersionString(VersionKind versionKind) {	
			var versionString = FileVersionInfo.GetVersionInfo( System.Reflection.Assembly.GetExecutingAssembly().Location ).FileVersion;
			var arr = versionString.Split(delimiter);
		    var version = getVersionString(arr, versionKind);
		    return version.ToString();
		}

        public uint GetAppVersionForFCM() {
            var v1 = FileVersionInfo.GetVersionInfo( System.Reflection.Assembly.GetExecutingAssembly().Location ).FileMajorPart;
            var v2 = (uint)FileVersionInfo.GetVersionInfo( System.Reflection.Assembly.GetExecutingAssembly().Location ).FileMinorPart;
            // Packs major and minor into one number as major times 100 plus minor, so file version
            // 3.7 gives 307.
            return (uint)(v1 * 100) + v2;
        }

		/// <summary>
		/// バージョン指定して、バージョン文字列取得
		/// </summary>
		/// <param name="versionNumbers">バージョン文字列配列</param>
		/// <param name="target">取得階層</param>
		/// <returns>バージョン文字列</returns>
		private string getVersionString(string[] versionNumbers, VersionKind target) {
			// メジャーは必須
			string versionString = versionNumbers[(int)VersionKind.Major];

			// Major alone is padded to two parts, e.g. "5" becomes "5.0", so the result still
			// parses with System.Version, which needs at least major and minor.
			if(target == VersionKind.Major) {
				/// 0埋め
				versionString = string.Format("{0}.0", versionString);
			} else {
				for(int i = (int)VersionKind.Minor; i <= (int)target; i++ ) {
					// 返却したい階層の分だけ取得する
					string ver = versionNumbers.Length <= i ? "0" : versionNumbers[i];
					versionString = string.Format("{0}.{1}", versionString, ver);
				}
			}

			return versionString;
		}
		/// <summary>
		/// バージョン指定して、バージョンオブジェクト取得
		/// </summary>
		/// <param name="versionNumbers">バージョン文字列配列</param>
		/// <param name="target">取得階層</param>
		/// <returns>バージョンオブジェクト</returns>
		private Version getVersion(string[] versionNumbers, VersionKind target) {
			return new Version(getVersionString(versionNumbers, target));
		}

		public string GetApplicationSettingPath() {
	        return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
		}

		public string GetDefaultExportPath () {
			string defaultExportPath = Environment.GetFolderPath (Environment.SpecialFolder.Personal);

			if (String.IsNullOrEmpty (defaultExportPath)) {
				// When the documents folder is unavailable, fall back to the root of the current
				// directory, e.g. "C:\" for a current directory of "C:\Work".
				defaultExportPath = Path.GetPathRoot (Environment.CurrentDirectory);
			}

			return defaultExportPath;
		}

		/// <summary>
		/// アップデートチェック時一緒に送るプラットフォーム識別子
		/// </summary>
		/// <returns></returns>
		public string GetIdentifierForUpdateCheckURL() {
			return "Win";
		}

		#region アップデート対応
		/// <summary>
		/// ファイルの削除
		/// </summary>
		/// <param name="filePath">削除ファイルパス</param>
		public void RemoveFileIfExists(string filePath) {
			if (File.Exists(filePath)) {
				File.Delete(filePath);
			}
		}
		/// <summary>
		/// パスに存在するインストーラの起動
		/// </summary>
		/// <param name="path">起動させたいプロセスのパス</param>
		public void LaunchInstaller(string path) {
			Process process = null;

			try {
				// Runs the installer with the /SILENT argument; any exception from starting it is
				// caught and dropped, so the caller gets no sign of failure. Close only releases
				// the Process handle and does not stop the installer.
				process = Process.Start(path,"/SILENT");
			} catch {
			} finally {
				if(process != null) {
					process.Close();
				}
			}
		}
		#endregion

		/// <summary>
		/// WebブラウザでURLを開く
		/// </summary>
		/// <param name="url">対象とするURL。</param>
		public void ShowURL(string url){
			// UseShellExecute lets the shell open the URL in the default browser instead of
			// treating it as an executable path.
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
		}

		public string GetPlatform() {
			string platform = "";

			int versionNumber1;
			int versionNumber2;
			string versionString;

			versionNumber1 = Environment.OSVersion.Version.Major;
			versionNumber2 = Environment.OSVersion.Version.Minor;
			versionString = Environment.Is64BitOperatingSystem ? ";x64" : "";
			// Example: OS version 10.0 on a 64-bit system gives "Windows 10.0;x64"; on a 32-bit
			// system the ";x64" suffix is left out.
			platform = string.Format("{0} {1}.{2}{3}", "Windows", versionNumber1, versionNumber2, versionString);

			if (!string.IsNullOrEmpty(platform)) {
				return platform;
			}
			return "";
		}

		public void SetAppCultureInfo(System.Globalization.CultureInfo cultureInfo) {
			// Only the current thread's UI culture changes, so resource lookups on other threads
			// keep their own culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfo;
		}

		public string GetLicenseString() {
			return ContentsLoader.GetLicenseString ();
		}

        public bool IsLocaleMetric() {
            return System.Globalization.RegionInfo.CurrentRegion.IsMetric;
        }
	}
}
