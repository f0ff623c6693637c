/*
 * Writes structured log entries to a file in a Logs folder under the application data folder, and
 * drops any entry whose output type is not in a bit mask. The constructor starts a background
 * task. That task first loads or creates the settings file that defines the mask, then creates the
 * log file with a header built from SystemInfo. WriteAsync waits for that task and recreates the
 * file if it has gone. It then formats the entry with caller details and optional object dumps,
 * and appends it through WriteLog under a one-slot semaphore so concurrent entries do not
 * interleave. GetInstance hands out a shared instance kept in a static field.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using PCLStorage;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CYROVIA
{
    public class LogOutput
    {
        /// <summary>
        /// Holds the instance GetInstance returns; it is set on the first call and reused after
        /// that.
        /// </summary>
        protected static LogOutput logOutput;
        private string logFilePath;
        public string LogFilePath
        {
            get { return logFilePath; }
        }

        /// <summary>
        /// Runs UpdateOutputFlag and then CreateLogFile; WriteAsync awaits it so no entry is
        /// written before the mask and the file exist.
        /// </summary>
        protected Task InitializeTask;
        private SystemInfo systemInfo;
        /// <summary>
        /// Each output type is a single bit so types can be combined; for example TypeDebug |
        /// TypeCritical is 10 and lets both kinds through.
        /// </summary>
        public const uint TypeMethodTrace = 1;
        public const uint TypeDebug = 2;
        public const uint TypeAnalysis = 4;
        public const uint TypeCritical = 8;
        /// <summary>
        /// One-slot async lock around the file check, the recreation and the append in WriteAsync.
        /// </summary>
        private SemaphoreSlim sem = new SemaphoreSlim(1);

        protected LogOutput(SystemInfo sysInfo = null)
        {
            // Set before the initialize task starts so that, when no settings file exists,
            // UpdateOutputFlag saves Critical-only as the default.
            OutputFlag = TypeCritical;
            systemInfo = sysInfo ?? SystemInfo.GetSystemInfo();

            try
            {
                // The order matters: the mask is loaded before the log file is created, and both
                // finish before WriteAsync writes.
                InitializeTask = Task.Run(async () =>
                {
                    await UpdateOutputFlag();
                    await CreateLogFile();
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Names the file from the local time in yyyyMMddHHmmss form plus .log and creates the
        /// folder if needed. It then writes a header with the time in RFC 1123 form, followed by
        /// the platform and user sections from systemInfo.
        /// </summary>
        private async Task CreateLogFile()
        {
            DateTime dateTime = DateTime.Now;
            string filename = dateTime.ToString("yyyyMMddHHmmss") + ".log";
            string dir = await GetLogFolderPath();
            if (!(await FileIO.FolderExistsAsync(dir)))
                await FileIO.CreateFolderAsync(dir);
            logFilePath = Path.Combine(dir, filename);

            Stream stream = await FileIO.CreateAsync(logFilePath);

            await Task.Run(() => {
                // Disposing the writer also closes the stream returned by FileIO.CreateAsync.
                using (StreamWriter writer = new StreamWriter(stream, Encoding))
                {
                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine("[DateTime]");
                    builder.AppendLine(dateTime.ToString("r"));
                    builder.AppendLine("[PlatformInfo]");
                    builder.Append(systemInfo.PlatformInfo.ToString());
                    builder.AppendLine("[UserInfo]");
                    builder.Append(systemInfo.UserInfo.ToString());

                    writer.Write(builder.ToString());
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// If the settings file exists, the mask is rebuilt from its four booleans: a file with
        /// DEBUG and ANALYSIS set gives 2 | 4 = 6, and Critical entries are then dropped. If the
        /// file does not exist, the current mask is saved as a new settings file.
        /// </summary>
        private async Task UpdateOutputFlag()
        {
            string filename = await GetSettingFileName();
            if (await FileIO.FileExistsAsync(filename))
            {
                // Cleared first so that types absent from the file are switched off rather than
                // kept from the constructor default.
                OutputFlag = 0;
                LogOutputSettings settings = await Serializer.DeserializeFromXmlAsync<LogOutputSettings>(filename);
                if (settings.ANALYSIS) OutputFlag |= TypeAnalysis;
                if (settings.CRITICAL) OutputFlag |= TypeCritical;
                if (settings.DEBUG) OutputFlag |= TypeDebug;
                if (settings.METHODTRACE) OutputFlag |= TypeMethodTrace;
            }
            else
            {
                var settings = new LogOutputSettings();
                if ((OutputFlag & TypeAnalysis) != 0) settings.ANALYSIS = true;
                if ((OutputFlag & TypeCritical) != 0) settings.CRITICAL = true;
                if ((OutputFlag & TypeDebug) != 0) settings.DEBUG = true;
                if ((OutputFlag & TypeMethodTrace) != 0) settings.METHODTRACE = true;

                await Serializer.SerializeAsXmlAsync(filename, settings).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The settings file sits in the log folder and is named after the runtime type, so a
        /// subclass reads its own file, for example LogOutput.dat for the base class.
        /// </summary>
        protected virtual async Task<string> GetSettingFileName()
        {
            string dir = await GetLogFolderPath().ConfigureAwait(false);
            if (!(await FileIO.FolderExistsAsync(dir).ConfigureAwait(false)))
                await FileIO.CreateFolderAsync(dir).ConfigureAwait(false);

            string filename = GetType().Name + ".dat";
            return Path.Combine(dir, filename);
        }

        [DataContract]
        public class LogOutputSettings
        {
            [DataMember]
            public bool METHODTRACE { get; set; }
            [DataMember]
            public bool DEBUG { get; set; }
            [DataMember]
            public bool CRITICAL { get; set; }
            [DataMember]
            public bool ANALYSIS { get; set; }
        }

        public static LogOutput GetInstance()
        {
            LogOutput result = logOutput ?? new LogOutput();
            logOutput = result;

            return result;
        }

        private static Encoding Encoding = Encoding.UTF8;

        public virtual uint OutputFlag { get; set; }

        /// <summary>
        /// Detail, ERROR, error and Fatal share values with other members, so ToString on such a
        /// value may print either name; Detail equals None and so adds no Event line.
        /// </summary>
        public enum Event
        {
            None,
            Start,
            End,
            Callback,
            Exception,
            Error,
            ErrorCatch,
            BTASK,
            SystemError,

            Detail = None, ERROR = Error, error = Error, Fatal = Exception,
        }

        /// <summary>
        /// Returns the arguments as an array so callers can build the objects argument of
        /// WriteAsync inline.
        /// </summary>
        public static object[] ObjectContainer(params object[] args)
        {
            return args;
        }

        public async Task WriteAsync(Event logEvent, string message, uint type, object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0,
            [CallerFilePath]string callerFilePath = "",
            [CallerMemberName] string callerMethod = "",
            [CallerLineNumber] int callerLineNumber = 0)
        {
            // Exits early once initialization has finished and the type shares no bit with the
            // mask. Before initialization finishes, the check is repeated after waiting, because
            // the mask may still change.
            if (InitializeTask != null && InitializeTask.IsCompleted && ((OutputFlag & type) == 0))
                return;

            bool locked = false;
            try
            {
                if (InitializeTask != null && (!InitializeTask.IsCompleted))
                    await InitializeTask.ConfigureAwait(false);

                if ((OutputFlag & type) != 0)
                {
                    await sem.WaitAsync();
                    locked = true;
                    // Recreates the file, with a new name and header, if it was deleted after the
                    // last write.
                    if (!(await FileIO.FileExistsAsync(logFilePath).ConfigureAwait(false)))
                        await CreateLogFile().ConfigureAwait(false);

                    StringBuilder builder = new StringBuilder();
                    builder.AppendLine(GetSeparator('*'));
                    builder.AppendLine(string.Format("Caller File: {0} l.{1}", Path.GetFileName(callerFilePath), callerLineNumber));
                    builder.AppendLine("Method: " + callerMethod);
                    if (logEvent != Event.None)
                        builder.AppendLine("Event: " + logEvent.ToString());
                    builder.AppendLine("Message: " + message);
                    // Prints the type as four hex digits, so TypeAnalysis shows as 0x0004.
                    builder.AppendLine("OutputTypeFlag: 0x" + type.ToString("x4"));
                    // The analysis fields are written only when type is exactly TypeAnalysis, not
                    // when TypeAnalysis is combined with other bits.
                    if (type == TypeAnalysis)
                    {
                        builder.AppendLine("Category: " + category);
                        builder.AppendLine("Action: " + action);
                        builder.AppendLine("Label: " + label);
                        builder.AppendLine("MainValue: " + mainValue.ToString());
                        builder.AppendLine("SubValue: " + subValue.ToString());
                    }
                    builder.AppendLine("Time: " + DateTime.Now.ToString());
                    if (objects != null)
                    {
                        foreach (var obj in objects)
                        {
                            builder.AppendLine(GetSeparator('='));
                            StringBuilder objectBuilder = new StringBuilder();
                            if (obj != null)
                            {
                                objectBuilder.AppendLine("    [ClassName: " + obj.GetType().Name + "]");
                                objectBuilder.AppendLine("JSON");
                                // If JSON serialization throws, the catch writes a note and the
                                // ToString text instead.
                                try
                                {
                                    objectBuilder.AppendLine(SerializeObjectToJson(obj));
                                    objectBuilder.AppendLine(GetSeparator('-', 76));
                                    objectBuilder.AppendLine("ToString()");
                                    objectBuilder.Append(obj.ToString());
                                }
                                catch (Exception)
                                {
                                    objectBuilder.AppendLine("This object may include Protocol Buffers object.");
                                    objectBuilder.AppendLine(GetSeparator('-', 76));
                                    objectBuilder.AppendLine("ToString()");
                                    string str = obj.ToString();
                                    if (!string.IsNullOrEmpty(str))
                                    {
                                        if (str.Length > 0)
                                        {
                                            // A trailing \n is dropped because the block is later
                                            // ended with AppendLine. Where the newline is \r\n, a
                                            // bare \n becomes \r\n, and an existing \r\n first
                                            // becomes \r\r\n, which the second Replace turns back
                                            // into \r\n.
                                            string lastChar = str.Substring(str.Length - 1, 1);
                                            if (lastChar == "\n" || lastChar == Environment.NewLine)
                                                str = str.Remove(str.Length - 1);
                                        }
                                        objectBuilder.Append(str.Replace("\n", Environment.NewLine).Replace("\r\r", "\r"));
                                    }
                                }
                            }
                            else
                            {
                                objectBuilder.AppendLine("    Null object is passed");
                            }

                            // Indents every line of the object block after the first by four
                            // spaces.
                            objectBuilder.Replace(Environment.NewLine, Environment.NewLine + "    ");
                            builder.AppendLine(objectBuilder.ToString());
                        }
                        builder.AppendLine(GetSeparator('='));
                    }

                    await WriteLog(builder.ToString()).ConfigureAwait(false);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Releases only when WaitAsync succeeded, so an exception thrown before the lock
                // is taken does not release it.
                if (locked)
                    sem.Release();
            }
        }

        /// <summary>
        /// Opens the existing file, seeks to its end and appends the text in UTF-8; disposing the
        /// writer closes the stream.
        /// </summary>
        private async Task WriteLog(string str)
        {
            Stream stream = await FileIO.OpenAsync(logFilePath, FileIO.FileMode.Open, PCLStorage.FileAccess.ReadAndWrite).ConfigureAwait(false);
            stream.Seek(0, System.IO.SeekOrigin.End);

            using (StreamWriter writer = new StreamWriter(stream, Encoding))
            {
                await writer.WriteAsync(str).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns count copies of ch, 80 by default; a zero or negative count gives an empty
        /// string.
        /// </summary>
        private string GetSeparator(char ch, int count = 80)
        {
            StringBuilder builder = new StringBuilder();
            if (count > 0)
            {
                for (int i = 0; i < count; ++i) builder.Append(ch);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns the Logs subfolder of the application data folder, and throws IOException when
        /// no such folder is returned; it is virtual so a subclass can change the location.
        /// </summary>
        protected virtual async Task<string> GetLogFolderPath()
        {
            IFolder folder = await FileIO.GetApplicationSpecificDataFolderAsync();
            if (folder == null)
                throw new IOException("Cannot get the Application Data Folder.");

            return Path.Combine(folder.Path, "Logs");
        }

        /// <summary>
        /// Produces indented JSON with Json.NET; it is virtual so a subclass can change how objects
        /// are dumped.
        /// </summary>
        protected virtual string SerializeObjectToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, Formatting.Indented);
        }
    }
}
