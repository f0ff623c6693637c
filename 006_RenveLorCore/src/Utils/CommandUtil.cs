/*
 * Reads the process command line into shared static state: which command to run, an optional
 * two-letter language, a file path or plugin version argument, and a list of message codes.
 * ParseCommand must run first, because SetLanguage reads Language, ErrorList and WarningList read
 * the parsed codes, and SendGoogleAnalytics reads the command, codes and raw argument array that
 * it fills. Codes are sorted into errors or warnings by the first letter of their enum name and
 * turned into titled messages through CanvasWorkspaceError.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using RenveLor.Core.Models;
using RenveLor.Core.Services;

namespace RenveLor.Core.Utils
{
    using Resources = RenveLor.Resources.Strings.Resources;

    public class CommandUtil
    {
        /// <summary>
        /// Raw arguments from the environment service; parsing starts at index 1, so element 0 is
        /// never read as an option.
        /// </summary>
        private static string[] commandList;

        public static CommandType CommandType;
        public static string Language;
        public static string InputFilePath;
        public static string PluginVersion;
        /// <summary>
        /// ParseCommand does not reset this, so codes from an earlier call stay until a new
        /// -message argument replaces them.
        /// </summary>
        static IList<ErrorCode> MessageID;

        public static IEnumerable<MessageData> ErrorList
        {
            get
            {
                // Returns null rather than an empty sequence when no codes were ever parsed; the
                // query is lazy, so GetMessageData runs again on each enumeration.
                return MessageID == null ? null : MessageID.Select(GetMessageData).Where(msg => msg.Type == MessageDialogType.Error);
            }
        }
        public static IEnumerable<MessageData> WarningList
        {
            get
            {
                return MessageID == null ? null : MessageID.Select(GetMessageData).Where(msg => msg.Type == MessageDialogType.Warning);
            }
        }
        static MessageData GetMessageData(ErrorCode code)
        {
            // Classification goes by the enum member name: E00003 becomes an Error, while any name
            // not starting with "E", such as Unknown, becomes a Warning.
            return code.ToString().StartsWith("E")
                ? new MessageData(MessageDialogType.Error, Resources.MESSAGE_TITLE_ERROR, CanvasWorkspaceError.Instance.GetMessage(code))
                : new MessageData(MessageDialogType.Warning, Resources.MESSAGE_TITLE_WARN, CanvasWorkspaceError.Instance.GetMessage(code));
        }

        /// <summary>
        /// Lazy iterator; parts that fail Enum.TryParse are dropped without notice, so "E00003,xyz"
        /// yields only E00003.
        /// </summary>
        static IEnumerable<ErrorCode> ParseErrorCode(string str)
        {
            foreach (var e in str.Split(','))
            {
                ErrorCode code;
                if (Enum.TryParse(e, out code))
                {
                    yield return code;
                }
            }
        }

        /// <summary>
        /// Parse CommandLine Arguments
        /// </summary>
        /// <returns>true:succeed to parse command argument. false:failed to parse command argument.</returns>
        public static bool ParseCommand()
        {
            //コマンドライン引数の取得
            commandList = CDI.Resolve<IApplicationEnvironmentService>().GetCommandLineArgs();
            // Defaults are restored on every call, so Login remains the result when the arguments
            // hold only -lang or a message list.
            CommandType = CommandType.Login;
            Language = string.Empty;
            InputFilePath = string.Empty;
            PluginVersion = string.Empty;

            // No command
            if (commandList.Length == 1)
            {
                // With nothing but element 0, the command becomes Install rather than Login.
                CommandType = CommandType.Install;
                return true;
            }

            // Parse each parameter
            for (var i = 1; i < commandList.Length; i++)
            {
                CommandType commandType;
                // The first character of the argument is cut off and the rest is matched
                // case-insensitively against CommandType names, so "-Export" and "/export" both
                // give Export.
                if (Enum.TryParse(commandList[i].Substring(1), true, out commandType))
                {
                    switch (commandType)
                    {
                        case CommandType.Export:
                        case CommandType.Transfer:
                        case CommandType.Transferusb:
                        case CommandType.Open:
                        case CommandType.FcmPreview:
                        case CommandType.CutWithError:
                            // These commands need a following file path; without one, the parse
                            // fails. The i++ consumes the path, and if several commands appear,
                            // the last one wins.
                            if (commandList.Length <= i + 1)
                            {
                                return false;
                            }
                            CommandType = commandType;
                            InputFilePath = commandList[i + 1];
                            i++;
                            break;
                        case CommandType.Imagetrace:
                            if (commandList.Length <= i + 1)
                            {
                                return false;
                            }
                            CommandType = commandType;
                            InputFilePath = commandList[i + 1];
                            i++;
                            // Imagetrace and Update record the command but return false, so the
                            // caller sees a failed parse and the remaining arguments are never
                            // read.
                            return false; // Display None.
                        case CommandType.Update:
                            CommandType = commandType;
                            return false; // Display None.
                        case CommandType.Message:
                            if (commandList.Length <= i + 1)
                            {
                                return false;
                            }
                            MessageID = ParseErrorCode(commandList[i + 1]).ToList();
                            // With no valid code in the next argument, MessageID becomes an empty
                            // list and continue leaves i unchanged, so that argument is parsed
                            // next as an option of its own.
                            if (MessageID.Count <= 0)
                            {
                                continue;
                            }
                            i++;
                            break;
                        case CommandType.About:
                            if (commandList.Length <= i + 1)
                            {
                                return false;
                            }
                            CommandType = commandType;
                            PluginVersion = commandList[i + 1];
                            i++;
                            break;
                        default:
                            CommandType = commandType;
                            break;
                    }
                }
                else if (commandList[i] == "-lang")
                {
                    // "-lang" is matched exactly and only its first two characters are kept, so
                    // "en-US" becomes "en"; a missing or one-character value is ignored, and the
                    // next argument is parsed as an option.
                    if (commandList.Length > i + 1 && commandList[i + 1].Length >= 2)
                    {
                        Language = commandList[i + 1].Substring(0, 2);
                        i++;
                    }
                }
                else
                {
                    return false;
                }
            }
            // Message is used only when no other command was given: "-message E00003" alone gives
            // Message, while "-open f -message E00003" keeps Open with the codes still stored.
            if (CommandType == CommandType.Login)
            {
                if (MessageID?.Count > 0)
                {
                    CommandType = CommandType.Message;
                }
            }
            return true;
        }

        /// <summary>
        /// Set Language
        /// </summary>
        public static void SetLanguage()
        {
            // Set to reserved language.
            if (LanguageManager.LanguageList.Contains(Language))
            {
                // The culture is applied both to the resource strings and, through the environment
                // service, to the application.
                var cultureInfo = new CultureInfo(Language);
                Resources.Culture = cultureInfo;
                CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(cultureInfo);
                return;
            }

            // Set to English if System language is not reserved language. 
            if (!LanguageManager.LanguageList.Contains(CultureInfo.CurrentCulture.TwoLetterISOLanguageName))
            {
                // Reached when Language is empty or not in the list and the system language is
                // also not listed; when the system language is listed, cultures are left
                // untouched.
                var cultureInfo = new CultureInfo("en");
                Resources.Culture = cultureInfo;
                CDI.Resolve<IApplicationEnvironmentService>().SetAppCultureInfo(cultureInfo);
            }
        }

        /// <summary>
        /// Google Analyticsの送信
        /// </summary>
        public static void SendGoogleAnalytics()
        {
            // Every call sends a Called event, then extra events for message codes and a given
            // language.
            var analytics = CDI.Resolve<IGoogleAnalyticsService>();
            var commandCategory = GoogleAnalyticsConsts.GetCommandTypeCategory(CommandType);
            analytics.TrackEvent(commandCategory, GoogleAnalyticsConsts.GAAction_Called, "", 1);  // コマンド実行
            // CommandType is Message only after at least one code was parsed, so MessageID is not
            // null here.
            if (CommandType == CommandType.Message)
                analytics.TrackEvent(commandCategory, GoogleAnalyticsConsts.GAAction_Argument, string.Join(",", MessageID), 1);
            if (Language != "")
                analytics.TrackEvent(commandCategory, GoogleAnalyticsConsts.GAAction_Lang, Language, 1);  // 言語指定 

            //common:args
            if (commandCategory == GoogleAnalyticsConsts.GACategory_Common && commandList.Length > 1)
            {
                // For the common category, every raw argument after element 0 is sent joined with
                // commas.
                analytics.TrackEvent(commandCategory, GoogleAnalyticsConsts.GAAction_Argument, string.Join(",", commandList.Skip(1)), 1);  // コマンド引数　
            }
        }
    }
}
