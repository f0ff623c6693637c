/*
 * Points the shared log writer at a Mac-specific instance that writes into a "Logs" folder under
 * the path returned by the application environment service's GetSettingFilePath; Initialize
 * replaces the static instance, so it must run before logging relies on that folder.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CYROVIA;
using RenveLor.Core.Models;

using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac Studio専用のログ出力
	/// </summary>
	public class CustomLogOutput : LogOutput
	{
		public CustomLogOutput() : base((SystemInfo)null)
		{
		}

		public static void Initialize()
		{
			//Mac専用のログ出力先
			LogOutput.logOutput = new CustomLogOutput();
		}

		/// <summary>
		/// Mac専用のログ出力先取得
		/// </summary>
		/// <returns></returns>
		protected async override Task<string> GetLogFolderPath()
		{
			// The environment service is resolved from the container on every call, so it must be
			// registered before the first log folder lookup, and the lookup runs on a thread-pool
			// task.
			return await Task.Run(() =>
			    {
                    var AppEnvironmentService = CDI.Resolve<IApplicationEnvironmentService>();
                    string appDir = AppEnvironmentService.GetSettingFilePath();
				    return Path.Combine(appDir, "Logs");
			    });
		}
	}
}
