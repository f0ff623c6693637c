/*
 * Logging contract that is initialised with an output flag and then written to asynchronously with
 * event, message, type and optional tracking fields.
 */
using static CYROVIA.LogOutput;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RenveLor.Core.Services
{
    public interface ILogOutputService
    {
        /// <summary>
        /// 初回起動時にロガーを初期化します。
        /// </summary>
        /// <param name="outputFlag">CYROVIA.LogOutput.Type.Console/AppCenter</param>
        void Initialize(uint outputFlag);

        /// <summary>
        /// The last three parameters carry caller attributes, so the calling file, member and line
        /// are filled in by the compiler. Callers leave them out.
        /// </summary>
        Task WriteAsync(Event logEvent, string message, uint type, object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0,
                [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0);
    }
}
