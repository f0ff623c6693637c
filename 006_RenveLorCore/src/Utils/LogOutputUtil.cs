/*
 * Sends formatted log entries to an ILogOutputService, which is resolved from CDI on first use and
 * kept in a static field. Both WriteAsync overloads end in the list-based one. That overload turns
 * the title/message pairs into one text block with CreateMessage and forwards it together with the
 * caller's file, member and line.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using TORMENEX.Core.Model;
using static CYROVIA.LogOutput;
using System;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using System.Runtime.CompilerServices;

namespace RenveLor.Core.Utils
{
    public static class LogOutputUtil
    {
        /// <summary>
        /// Passed to Initialize once, when the service is first resolved.
        /// </summary>
        private static readonly uint outputType = 9;

        private static ILogOutputService logOutputService;
        /// <summary>
        /// Resolves and initializes the service only while the cached field is null; every later
        /// call reuses that same instance.
        /// </summary>
        private static ILogOutputService GetService()
        {
            if (logOutputService == null)
            {
                logOutputService = CDI.Resolve<ILogOutputService>();
                logOutputService.Initialize(outputType);
            }
            return logOutputService;
        }


        #region Write

        public static async Task WriteAsync(Event logEvent, IEnumerable<TitleAndMessage> titleAndMessages, uint type, object[] objects = null,
                                            string category = "", string action = "", string label = "",
                                            int mainValue = 0, int subValue = 0,
                                            [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber]int callerLineNumber = 0)
        {
            await GetService().WriteAsync(logEvent, CreateMessage(titleAndMessages), type, objects, category, action, label, mainValue, subValue, callerFilePath, callerMethod, callerLineNumber);
        }


        public static async Task WriteAsync(Event logEvent, string title, string message, uint type = TypeDebug, object[] objects = null,
                                            string category = "", string action = "", string label = "",
                                            int mainValue = 0, int subValue = 0,
                                            [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber]int callerLineNumber = 0)
        {
            // The caller details are passed on explicitly, so the log records the original caller
            // and not this wrapper method.
            await WriteAsync(logEvent, new List<TitleAndMessage> { new TitleAndMessage(title, message) }, type, objects, category, action, label, mainValue, subValue, callerFilePath, callerMethod, callerLineNumber);
        }

        #endregion


        #region 作成系

        /// <summary>
        /// 出力メッセージ作成
        /// </summary>
        public static string CreateMessage(IEnumerable<TitleAndMessage> titleAndMessages)
        {
            // Example: one pair ("id", "42") gives "---------", "id : 42" and "------------------"
            // on three lines. An empty sequence gives only the two separator lines.
            var message = "---------";
            foreach (var titleAndMessage in titleAndMessages)
            {
                message += Environment.NewLine + string.Format("{0} : {1}", titleAndMessage.Title, titleAndMessage.Message);
            }
            message += Environment.NewLine + "------------------";
            return message;
        }
        #endregion
    }
}
