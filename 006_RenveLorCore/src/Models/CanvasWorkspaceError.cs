/*
 * Maps ErrorCode values to message strings and converts error and warning enums from the
 * ScanCanvas library into ErrorCode. One instance is created by the static field initializer, and
 * its private constructor fills the message dictionary once; after that, GetMessage only reads the
 * dictionary. The static GetError overloads translate library codes into ErrorCode values, and
 * callers can then pass these to GetMessage or ConcatErrors. ConcatErrors turns several codes into
 * one text block through the same shared instance, so all message lookups go through a single
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// This class holds the error messages.
    /// </summary>
    public class CanvasWorkspaceError
    {
        /// <summary>
        /// Singleton instance of CanvasWorkspaceError class.
        /// </summary>
        private static CanvasWorkspaceError instance = new CanvasWorkspaceError();

        /// <summary>
        /// Message dictionary.
        /// </summary>
        private Dictionary<ErrorCode, string> error_message_map;

        /// <summary>
        /// Gets singleton instance of CanvasWorkspaceError class.
        /// </summary>
        public static CanvasWorkspaceError Instance
        {
            get
            {
                // Returns the instance built by the static initializer, so it is never null and
                // the dictionary is never rebuilt.
                return instance;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasWorkspaceError"/> class.
        /// </summary>
        private CanvasWorkspaceError()
        {
            // The map must exist before GetMessage runs; because the constructor is private and
            // always calls this, every instance has a filled table.
            this.createErrorInfo();
        }

        /// <summary>
        /// Gets the message string associated with the specified enum.
        /// </summary>
        /// <param name="code">The specified enum which is key of the message dictionary.</param>
        /// <returns>Message string.</returns>
        public string GetMessage(ErrorCode code)
        {
            string message;

            // TryGetValue avoids a KeyNotFoundException for codes that have no Add below. Such
            // codes give an empty string, so callers get text without a try/catch.
            if (!this.error_message_map.TryGetValue(code, out message))
            {
                // The result is the same empty string that the explicit E01004 and Unknown entries
                // hold, so a caller cannot tell an unregistered code from one mapped to "".
                return "";
            }

            return message;
        }

        /// <summary>
        /// Create error message.
        /// </summary>
        private void createErrorInfo()
        {
            // Dictionary.Add throws ArgumentException on a duplicate key, so each code may appear
            // at most once below. A repeated code would make the constructor fail inside the
            // static initializer, and the type could not be used at all.
            this.error_message_map = new Dictionary<ErrorCode, string>();

            this.error_message_map.Add(ErrorCode.E00001, Resources.MESSAGE_BODY_E00001);
            this.error_message_map.Add(ErrorCode.E00002, Resources.MESSAGE_BODY_E00002);
            this.error_message_map.Add(ErrorCode.E00003, Resources.MESSAGE_BODY_E00003);
            this.error_message_map.Add(ErrorCode.E00004, Resources.MESSAGE_BODY_E00004);
            this.error_message_map.Add(ErrorCode.E00005, Resources.MESSAGE_BODY_E00005);
            this.error_message_map.Add(ErrorCode.E00006, Resources.MESSAGE_BODY_E00006);
            this.error_message_map.Add(ErrorCode.E00007, Resources.MESSAGE_BODY_E00007);
            this.error_message_map.Add(ErrorCode.E00008, Resources.MESSAGE_BODY_E00008);
            this.error_message_map.Add(ErrorCode.E00009, Resources.MESSAGE_BODY_E00009);
            this.error_message_map.Add(ErrorCode.E00010, Resources.MESSAGE_BODY_E00010);
            this.error_message_map.Add(ErrorCode.E00011, Resources.MESSAGE_BODY_E00011);
            this.error_message_map.Add(ErrorCode.E00020, Resources.MESSAGE_BODY_E00020);
            this.error_message_map.Add(ErrorCode.E01001, Resources.MESSAGE_BODY_E01001);
            this.error_message_map.Add(ErrorCode.E01002, Resources.MESSAGE_BODY_E01002);
            this.error_message_map.Add(ErrorCode.E01003, Resources.MESSAGE_BODY_E01003);
            // E01004 is registered with an empty string and not with a resource, so GetMessage
            // returns "" for it.
            this.error_message_map.Add(ErrorCode.E01004, "");
            this.error_message_map.Add(ErrorCode.E01005, Resources.MESSAGE_BODY_E01005);
            this.error_message_map.Add(ErrorCode.E01006, Resources.MESSAGE_BODY_E01006);
            this.error_message_map.Add(ErrorCode.E02001, Resources.MESSAGE_BODY_E02001);
            this.error_message_map.Add(ErrorCode.E02002, Resources.MESSAGE_BODY_E02002);
            this.error_message_map.Add(ErrorCode.E02003, Resources.MESSAGE_BODY_E02003);
            this.error_message_map.Add(ErrorCode.E02004, Resources.MESSAGE_BODY_E02004);
            this.error_message_map.Add(ErrorCode.E02005, Resources.MESSAGE_BODY_E02005);
            this.error_message_map.Add(ErrorCode.E02006, Resources.MESSAGE_BODY_E02006);
            this.error_message_map.Add(ErrorCode.E03001, Resources.MESSAGE_BODY_E03001);
            this.error_message_map.Add(ErrorCode.E03002, Resources.MESSAGE_BODY_E03002);
            this.error_message_map.Add(ErrorCode.E03003, Resources.MESSAGE_BODY_E03003);
            this.error_message_map.Add(ErrorCode.E03004, Resources.MESSAGE_BODY_E03004);
            this.error_message_map.Add(ErrorCode.E03005, Resources.MESSAGE_BODY_E03005);
            this.error_message_map.Add(ErrorCode.E03006, Resources.MESSAGE_BODY_E03006);
            this.error_message_map.Add(ErrorCode.E10001, Resources.MESSAGE_BODY_E10001);
            this.error_message_map.Add(ErrorCode.E10002, Resources.MESSAGE_BODY_E10002);
            this.error_message_map.Add(ErrorCode.E10003, Resources.MESSAGE_BODY_E10003);
            this.error_message_map.Add(ErrorCode.E10004, Resources.MESSAGE_BODY_E10004);
            this.error_message_map.Add(ErrorCode.E10005, Resources.MESSAGE_BODY_E10005);
            this.error_message_map.Add(ErrorCode.E10006, Resources.MESSAGE_BODY_E10006);
            this.error_message_map.Add(ErrorCode.E10007, Resources.MESSAGE_BODY_E10007);
            this.error_message_map.Add(ErrorCode.E10008, Resources.MESSAGE_BODY_E10008);
            this.error_message_map.Add(ErrorCode.E10009, Resources.MESSAGE_BODY_E10009);
            this.error_message_map.Add(ErrorCode.E10010, Resources.MESSAGE_BODY_E10010);
            this.error_message_map.Add(ErrorCode.E10100, Resources.MESSAGE_BODY_E10100);
            this.error_message_map.Add(ErrorCode.E10101, Resources.MESSAGE_BODY_E10101);
            this.error_message_map.Add(ErrorCode.E10102, Resources.MESSAGE_BODY_E10102);
            this.error_message_map.Add(ErrorCode.E10103, Resources.MESSAGE_BODY_E10103);
            this.error_message_map.Add(ErrorCode.E10104, Resources.MESSAGE_BODY_E10104);
            this.error_message_map.Add(ErrorCode.E10105, Resources.MESSAGE_BODY_E10105);
            this.error_message_map.Add(ErrorCode.E11001, Resources.MESSAGE_BODY_E11001);
            this.error_message_map.Add(ErrorCode.E11002, Resources.MESSAGE_BODY_E11002);
            this.error_message_map.Add(ErrorCode.E11003, Resources.MESSAGE_BODY_E11003);
            // E11005 takes its text from the resource named for E80005, so both show the same
            // body.
            this.error_message_map.Add(ErrorCode.E11005, Resources.MESSAGE_BODY_E80005);
            this.error_message_map.Add(ErrorCode.E11006, Resources.MESSAGE_BODY_E11006);
            this.error_message_map.Add(ErrorCode.E11008, Resources.MESSAGE_BODY_E11008);
            this.error_message_map.Add(ErrorCode.E11009, Resources.MESSAGE_BODY_E11009);
            this.error_message_map.Add(ErrorCode.E12001, Resources.MESSAGE_BODY_E12001);
            this.error_message_map.Add(ErrorCode.E12002, Resources.MESSAGE_BODY_E12002);
            this.error_message_map.Add(ErrorCode.E12003, Resources.MESSAGE_BODY_E12003);
            this.error_message_map.Add(ErrorCode.E12004, Resources.MESSAGE_BODY_E12004);
            this.error_message_map.Add(ErrorCode.E12006, Resources.MESSAGE_BODY_E12006);
            this.error_message_map.Add(ErrorCode.E12007, Resources.MESSAGE_BODY_E12007);
            this.error_message_map.Add(ErrorCode.E12008, Resources.MESSAGE_BODY_E12008);
            this.error_message_map.Add(ErrorCode.E80001, Resources.MESSAGE_BODY_E80001);
            this.error_message_map.Add(ErrorCode.E80002, Resources.MESSAGE_BODY_E80002);
            this.error_message_map.Add(ErrorCode.E80003, Resources.MESSAGE_BODY_E80003);
            this.error_message_map.Add(ErrorCode.E80004, Resources.MESSAGE_BODY_E80004);
            this.error_message_map.Add(ErrorCode.E90001, Resources.MESSAGE_BODY_E90001);
            this.error_message_map.Add(ErrorCode.E90002, Resources.MESSAGE_BODY_E90002);
            this.error_message_map.Add(ErrorCode.E90003, Resources.MESSAGE_BODY_E90003);
            this.error_message_map.Add(ErrorCode.E90004, Resources.MESSAGE_BODY_E90004);
            this.error_message_map.Add(ErrorCode.E91001, Resources.MESSAGE_BODY_E91001);
            this.error_message_map.Add(ErrorCode.E91002, Resources.MESSAGE_BODY_E91002);
            this.error_message_map.Add(ErrorCode.E91003, Resources.MESSAGE_BODY_E91003);
            this.error_message_map.Add(ErrorCode.E92001, Resources.MESSAGE_BODY_E92001);
            this.error_message_map.Add(ErrorCode.E92002, Resources.MESSAGE_BODY_E92002);
            this.error_message_map.Add(ErrorCode.E92003, Resources.MESSAGE_BODY_E92003);
            this.error_message_map.Add(ErrorCode.E93001, Resources.MESSAGE_BODY_E93001);
            this.error_message_map.Add(ErrorCode.E93003, Resources.MESSAGE_BODY_E93003);
            this.error_message_map.Add(ErrorCode.E94001, Resources.MESSAGE_BODY_E94001);
            this.error_message_map.Add(ErrorCode.E94002, Resources.MESSAGE_BODY_E94002);
            this.error_message_map.Add(ErrorCode.E94003, Resources.MESSAGE_BODY_E94003);
            this.error_message_map.Add(ErrorCode.E94004, Resources.MESSAGE_BODY_E94004);
            this.error_message_map.Add(ErrorCode.E94005, Resources.MESSAGE_BODY_E94005);
            this.error_message_map.Add(ErrorCode.E95001, Resources.MESSAGE_BODY_E95001);
            this.error_message_map.Add(ErrorCode.E95002, Resources.MESSAGE_BODY_E95002);
            this.error_message_map.Add(ErrorCode.E95003, Resources.MESSAGE_BODY_E95003);
            this.error_message_map.Add(ErrorCode.E99901, Resources.MESSAGE_BODY_E99901);
            this.error_message_map.Add(ErrorCode.E99902, Resources.MESSAGE_BODY_E99902);
            // N-prefixed entries cover the values that the warning overload of GetError produces
            // (N10001 to N10006), so converted fcmx warnings always have text here.
            this.error_message_map.Add(ErrorCode.N00001, Resources.MESSAGE_BODY_N00001);
            this.error_message_map.Add(ErrorCode.N10001, Resources.MESSAGE_BODY_N10001);
            this.error_message_map.Add(ErrorCode.N10002, Resources.MESSAGE_BODY_N10002);
            this.error_message_map.Add(ErrorCode.N10003, Resources.MESSAGE_BODY_N10003);
            this.error_message_map.Add(ErrorCode.N10004, Resources.MESSAGE_BODY_N10004);
            this.error_message_map.Add(ErrorCode.N10005, Resources.MESSAGE_BODY_N10005);
            this.error_message_map.Add(ErrorCode.N10006, Resources.MESSAGE_BODY_N10006);
            this.error_message_map.Add(ErrorCode.N10011, Resources.MESSAGE_BODY_N10011);
            this.error_message_map.Add(ErrorCode.N10013, Resources.MESSAGE_BODY_N10013);
            this.error_message_map.Add(ErrorCode.N10100, Resources.MESSAGE_BODY_N10100);
            this.error_message_map.Add(ErrorCode.N11001, Resources.MESSAGE_BODY_N11001);
            this.error_message_map.Add(ErrorCode.N11002, Resources.MESSAGE_BODY_N11002);
            this.error_message_map.Add(ErrorCode.N12001, Resources.MESSAGE_BODY_N12001);
            this.error_message_map.Add(ErrorCode.N93001, Resources.MESSAGE_BODY_N93001);
            // F-prefixed codes follow the same pattern: each has its own resource body.
            this.error_message_map.Add(ErrorCode.F1024, Resources.MESSAGE_BODY_F1024);
            this.error_message_map.Add(ErrorCode.F1025, Resources.MESSAGE_BODY_F1025);
            this.error_message_map.Add(ErrorCode.F1026, Resources.MESSAGE_BODY_F1026);
            this.error_message_map.Add(ErrorCode.F1027, Resources.MESSAGE_BODY_F1027);
            this.error_message_map.Add(ErrorCode.F1028, Resources.MESSAGE_BODY_F1028);
            this.error_message_map.Add(ErrorCode.F1029, Resources.MESSAGE_BODY_F1029);
            this.error_message_map.Add(ErrorCode.F1030, Resources.MESSAGE_BODY_F1030);
            this.error_message_map.Add(ErrorCode.F1031, Resources.MESSAGE_BODY_F1031);
            this.error_message_map.Add(ErrorCode.F1032, Resources.MESSAGE_BODY_F1032);
            this.error_message_map.Add(ErrorCode.F1033, Resources.MESSAGE_BODY_F1033);
            this.error_message_map.Add(ErrorCode.F1034, Resources.MESSAGE_BODY_F1034);
            this.error_message_map.Add(ErrorCode.F1035, Resources.MESSAGE_BODY_F1035);
            this.error_message_map.Add(ErrorCode.FileUnknownError, Resources.MESSAGE_BODY_FileUnknownError);
            this.error_message_map.Add(ErrorCode.FileWriteError, Resources.MESSAGE_BODY_FileWriteError);
            this.error_message_map.Add(ErrorCode.NetworkError, Resources.MESSAGE_BODY_NetworkError);
            this.error_message_map.Add(ErrorCode.Canvas_ServerError, Resources.MESSAGE_BODY_Canvas_ServerError);
            this.error_message_map.Add(ErrorCode.Error_InternetConnection, Resources.MESSAGE_BODY_Error_InternetConnection);
            this.error_message_map.Add(ErrorCode.Error_NetworkError, Resources.MESSAGE_BODY_Error_NetworkError);
            this.error_message_map.Add(ErrorCode.FactoryValueSaveFailedByNoAuth, Resources.MESSAGE_BODY_FactoryValueSaveFailedByNoAuth);
            this.error_message_map.Add(ErrorCode.ProxyNeedInput, Resources.MESSAGE_BODY_ProxyNeedInput);
            this.error_message_map.Add(ErrorCode.ProxyOutOfRange, Resources.MESSAGE_BODY_ProxyOutOfRange);
            this.error_message_map.Add(ErrorCode.PC_INVALID_NETWORK_SETTING, Resources.MESSAGE_BODY_PC_INVALID_NETWORK_SETTING);
            this.error_message_map.Add(ErrorCode.PC_INVALID_NETWORK_SETTING_PORT, Resources.MESSAGE_BODY_PC_INVALID_NETWORK_SETTING_PORT);
            this.error_message_map.Add(ErrorCode.N10064, Resources.MESSAGE_BODY_N10064);
            this.error_message_map.Add(ErrorCode.N10065, Resources.MESSAGE_BODY_N10065);
            this.error_message_map.Add(ErrorCode.N10066, Resources.MESSAGE_BODY_N10066);
            this.error_message_map.Add(ErrorCode.ERR_AlreadyBooted, Resources.MESSAGE_BODY_ERR_AlreadyBooted);
            this.error_message_map.Add(ErrorCode.ERR_OutOfMemory, Resources.MESSAGE_BODY_ERR_OutOfMemory);
            this.error_message_map.Add(ErrorCode.ERR_UnexpectedProblem, Resources.MESSAGE_BODY_ERR_UnexpectedProblem);
            // Unknown maps to "", so every GetError fallback that returns Unknown adds no visible
            // text. ConcatErrors can then remove it only when it sits at the start or end of the
            // list.
            this.error_message_map.Add(ErrorCode.Unknown, "");
        }

        /// <summary>
        /// Gets the error enum associated with the specified ScanCanvas error enum.
        /// </summary>
        /// <param name="error">ScanCanvas error enum.</param>
        /// <returns>Error enum where value assumed defined error.</returns>
        public static ErrorCode GetError(ScanCanvas.Figure.FreeFormRhinestoneError error)
        {
            // Maps each rhinestone error to the ErrorCode of the same name. E94005 is in the
            // message table but is never produced here.
            switch (error)
            {
                case ScanCanvas.Figure.FreeFormRhinestoneError.E94001:
                    {
                        return ErrorCode.E94001;
                    }

                case ScanCanvas.Figure.FreeFormRhinestoneError.E94002:
                    {
                        return ErrorCode.E94002;
                    }

                case ScanCanvas.Figure.FreeFormRhinestoneError.E94003:
                    {
                        return ErrorCode.E94003;
                    }

                case ScanCanvas.Figure.FreeFormRhinestoneError.E94004:
                    {
                        return ErrorCode.E94004;
                    }

                // Unknown and any value not listed, including values added to the library enum
                // later, become ErrorCode.Unknown, whose message is empty.
                case ScanCanvas.Figure.FreeFormRhinestoneError.Unknown:
                default:
                    {
                        return ErrorCode.Unknown;
                    }
            }
        }

        /// <summary>
        /// Gets the error enum associated with the specified ScanCanvas error enum.
        /// </summary>
        /// <param name="error">ScanCanvas error enum.</param>
        /// <returns>Error enum where value assumed defined error.</returns>
        public static ErrorCode GetError(ScanCanvas.Figure.FreeFormCombinerError error)
        {
            // Maps combiner errors to ErrorCode. The input has one more member than the output, so
            // two inputs share a result.
            switch (error)
            {
                case ScanCanvas.Figure.FreeFormCombinerError.E92001:
                    {
                        return ErrorCode.E92001;
                    }

                case ScanCanvas.Figure.FreeFormCombinerError.E92002:
                    {
                        return ErrorCode.E92002;
                    }

                // E92004 has no ErrorCode of its own in the table and is folded into E92003, so
                // both produce the E92003 message.
                case ScanCanvas.Figure.FreeFormCombinerError.E92003:
                case ScanCanvas.Figure.FreeFormCombinerError.E92004:
                    {
                        return ErrorCode.E92003;
                    }

                // Unlisted values fall back to Unknown, which GetMessage turns into "".
                case ScanCanvas.Figure.FreeFormCombinerError.Unknown:
                default:
                    {
                        return ErrorCode.Unknown;
                    }
            }
        }

        /// <summary>
        /// Gets the error enum associated with the specified ScanCanvas warning enum.
        /// </summary>
        /// <param name="warning">ScanCanvas warning enum.</param>
        /// <returns>Error enum where value assumed errors in warning area.</returns>
        public static ErrorCode GetError(ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode warning)
        {
            // Warnings are shifted onto N codes: W00001 becomes N10001, and W01001 to W01005
            // become N10002 to N10006. For example, W01003 returns N10004.
            switch (warning)
            {
                // Warning codes:
                // W000XX: Generic Warnings
                // W010XX: fcmx warnings
                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W00001:
                    {
                        return ErrorCode.N10001;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W01001:
                    {
                        return ErrorCode.N10002;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W01002:
                    {
                        return ErrorCode.N10003;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W01003:
                    {
                        return ErrorCode.N10004;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W01004:
                    {
                        return ErrorCode.N10005;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.W01005:
                    {
                        return ErrorCode.N10006;
                    }

                // Any other warning value gives Unknown, so it produces no message text.
                case ScanCanvas.Fcmx.FcmExportReturnValue.WarningCode.Unknown:
                default:
                    {
                        return ErrorCode.Unknown;
                    }
            }
        }

        /// <summary>
        /// Gets the error enum associated with the specified ScanCanvas error enum.
        /// </summary>
        /// <param name="error">ScanCanvas error enum.</param>
        /// <returns>Error enum where value assumed errors in warning area.</returns>
        public static ErrorCode GetError(ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode error)
        {
            // E10001 to E10004 map to ErrorCode values of the same name. The remaining cases do
            // not keep their names.
            switch (error)
            {
                // Error codes
                // E100XX: fcmx errors
                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E10001:
                    {
                        return ErrorCode.E10001;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E10002:
                    {
                        return ErrorCode.E10002;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E10003:
                    {
                        return ErrorCode.E10003;
                    }

                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E10004:
                    {
                        return ErrorCode.E10004;
                    }

                // The library's E10005 is reported as E95003 and not as E10005.
                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.E10005:
                    {
                        return ErrorCode.E95003;
                    }

                // Unlike the other overloads, the fallback here is a real code: Unknown and any
                // unlisted value become E10005, which has its own message, so an unexpected export
                // error still shows text.
                case ScanCanvas.Fcmx.FcmExportReturnValue.ErrorCode.Unknown:
                default:
                    {
                        return ErrorCode.E10005;
                    }
            }
        }

        /// <summary>
        /// Concatenate the error.
        /// </summary>
        /// <param name="errors">Specified error list.</param>
        /// <returns>Concatenated error string.</returns>
        public static string ConcatErrors(IEnumerable<ErrorCode> errors)
        {
            // Select is lazy; the lookups run when string.Join enumerates the results. A null list
            // throws ArgumentNullException from Select, and an empty list gives "".
            IEnumerable<string> messages = errors.Select(Instance.GetMessage);
            // Trim removes only leading and trailing white space. [Unknown, E00001] gives just the
            // E00001 text, but [E00001, Unknown, E00002] keeps an empty line between the two
            // messages.
            return string.Join(Environment.NewLine, messages).Trim();
        }
    }
}
