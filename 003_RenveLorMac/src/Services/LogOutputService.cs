/*
 * Routes application logging to the CYROVIA logger and swaps in a subclass that writes its files
 * under the application's settings folder.
 */
using System;
using RenveLor.Core.Services;
using CYROVIA;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using RenveLor.Core.Models;

namespace RenveLor.Mac.Services
{
    public class LogOutputService : ILogOutputService
    {
        public void Initialize(uint outputFlag)
        {
            // The custom subclass is installed first, so the output flag set next lands on the
            // logger then in use.
            CustomLogOutput.Initialize();
            CYROVIA.LogOutput.GetInstance().OutputFlag = outputFlag;
        }

        public async Task WriteAsync(
            CYROVIA.LogOutput.Event logEvent, 
            string message, 
            uint type,
            object[] objects=null,
            string category = "",
            string action = "",
            string label = "",
            int mainValue = 0,
            int subValue = 0,
            [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            // The compiler fills in the caller file, member and line at the call site, and they
            // are passed on so the log names the code that called WriteAsync rather than this
            // wrapper.
            await LogOutput.GetInstance().WriteAsync(logEvent, message, type, objects, category, action, label, mainValue, subValue,  callerFilePath, callerMethod, callerLineNumber);
        }
    }

    public class CustomLogOutput : CYROVIA.LogOutput
    {
        public static void Initialize()
        {
            logOutput = new CustomLogOutput();
        }

        protected override async Task<string> GetLogFolderPath()
        {
            return await Task.Run(() =>
            {
                // Runs on a pool thread, and logs go into a Logs subfolder of the settings path,
                // for example settings/Logs.
                var service = CDI.Resolve<IApplicationEnvironmentService>();
                return System.IO.Path.Combine(service.GetSettingFilePath(), "Logs");
            });
        }
    }
}
