/*
 * Routes application logging to the CYROVIA LogOutput instance after swapping in a subclass whose
 * log folder is Logs under the application's settings path. Initialize installs that subclass
 * before it sets OutputFlag through GetInstance.
 */
using System.Threading.Tasks;
using CYROVIA;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class LogOutputService : ILogOutputService
    {
        public void Initialize(uint outputFlag)
        {
            CustomLogOutput.Initialize();
            LogOutput.GetInstance().OutputFlag = outputFlag;
        }

        /// <summary>
        /// The compiler fills the caller-info defaults at each call site of this method, and they
        /// are forwarded unchanged. Logged file, member and line therefore point at the code that
        /// called WriteAsync, not at this wrapper.
        /// </summary>
        public async Task WriteAsync(LogOutput.Event logEvent, string message, uint type, object[] objects = null,
            string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0,
            [System.Runtime.CompilerServices.CallerFilePath] string callerFilePath = "",
            [System.Runtime.CompilerServices.CallerMemberName] string callerMethod = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int callerLineNumber = 0)
        {
            await LogOutput.GetInstance().WriteAsync(logEvent, message, type, objects,
                category, action, label, mainValue, subValue, callerFilePath, callerMethod, callerLineNumber);
        }
    }

    public class CustomLogOutput : LogOutput
    {
        public CustomLogOutput() : base(null)
        {
        }

        public static void Initialize()
        {
            logOutput = new CustomLogOutput();
        }

        protected override async Task<string> GetLogFolderPath()
        {
            // Builds the folder path on a thread-pool task by joining the settings file path from
            // ApplicationEnvironmentService with Logs.
            return await Task.Run(() =>
            {
                var _environmentService = new ApplicationEnvironmentService();
                var _settingPath = _environmentService.GetSettingFilePath();
                return System.IO.Path.Combine(_settingPath, "Logs");
            });
        }
    }
}
