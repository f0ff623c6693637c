/*
 * Provides a lazily created shared debug helper with a filter of prohibited substrings, a
 * formatter for title and value pairs, and access to a nested per-key stopwatch registry. Timing
 * goes through PerformanceChecker, either by calling Start and Stop with the same key or by
 * wrapping code in a PerformanceCheckRangeManager, which makes those two calls on construction and
 * disposal. Elapsed time adds up per key across runs.
 */
namespace TORMENEX.Core.Utils.DebugManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    public class DebugManager
    {
        private static DebugManager instance;

        public static DebugManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new DebugManager();

                return instance;
            }
        }

        public string SeperatorForWrite
        {
            get { return this.seperatorForWrite; }
            set { this.seperatorForWrite = value; }
        }

        /// <summary>
        /// Each added word blocks any content that contains it; duplicate words are kept.
        /// </summary>
        public void ProhibitWriteLine(string prohibitWord)
        {
            this.prohibitStringList.Add(prohibitWord);
        }

        /// <summary>
        /// Joins all contents into one string and returns false if any prohibited word occurs in it
        /// as an ordinal, case-sensitive substring. Example: contents "load" and 42 with the
        /// prohibited word "d4" give "load42" and so false, because a match can span two arguments.
        /// </summary>
        private bool ShouldWriteLine(params object[] contents)
        {
            var content = string.Concat(contents);
            foreach (var str in this.prohibitStringList)
            {
                if (content.Contains(str))
                    return false;
            }
            return true;
        }

        public void StartPerformanceCheck(string key)
        {
            PerformanceChecker.Instance.Start(key);
        }

        public void StopPerformanceCheck(string key)
        {
            PerformanceChecker.Instance.Stop(key);
        }

        public void WriteLine(params object[] contents)
        {
            this.ShouldWriteLine(contents);
        }

        public void WriteLineWithSeparator(params object[] contents)
        {
            this.ShouldWriteLine(contents);
        }

        public void WriteLineWithTitle(params object[] contents)
        {
            this.ShouldWriteLine(contents);
        }

        /// <summary>
        /// Pairs consecutive arguments as title and value and ignores an odd final argument.
        /// Example with the default separator: "x", 1, "y", 2 gives "[x: 1]_[y: 2]", because the
        /// last character removed is the trailing separator.
        /// </summary>
        public string GetTitleAndDataString(params object[] contents)
        {
            var result = string.Empty;
            for (var i = 0; i < contents.Length - 1; i += 2)
            {
                var title = contents[i];
                var data = contents[i + 1];

                result += "[" + title + ": " + data + "]";
                result += this.seperatorForWrite;
            }

            result = result.Remove(result.Length - 1);

            return result;
        }

        private string seperatorForWrite = "_";

        private List<string> prohibitStringList = new List<string>();

        public class PerformanceChecker
        {
            private static PerformanceChecker instance;

            /// <summary>
            /// スタート時の経過時間を出力すべきかどうか
            /// </summary>
            public bool ShouldOutputStartTime { get; set; }

            /// <summary>
            /// ストップ時の経過時間を出力すべきかどうか
            /// </summary>
            public bool ShouldOutputStopTime { get; set; }

            /// <summary>
            /// Each stopwatch is created once per key and never reset, so its elapsed time is the
            /// sum of every interval from Start to Stop.
            /// </summary>
            private Dictionary<string, Stopwatch> wsDic = new Dictionary<string, Stopwatch>();

            private Dictionary<string, int> calledCounterDic = new Dictionary<string, int>();

            private PerformanceChecker()
            {
                this.ShouldOutputStartTime = true;
                this.ShouldOutputStopTime = true;
            }

            public static PerformanceChecker Instance
            {
                get
                {
                    if (instance == null)
                        instance = new PerformanceChecker();

                    return instance;
                }
            }

            public void Start(string key)
            {
                // A known key increments its counter and resumes its stopwatch; calling Start on a
                // stopwatch that is already running leaves it running.
                if (this.wsDic.ContainsKey(key))
                {
                    this.calledCounterDic[key]++;

                    this.wsDic[key].Start();
                }
                else
                {
                    this.wsDic.Add(key, new Stopwatch());
                    this.calledCounterDic.Add(key, 0);

                    // For a new key, the entries start with a count of 0, and this recursive call
                    // takes the known-key path, so after the first Start the count is 1 and the
                    // watch is running.
                    this.Start(key);
                }
            }

            public void Stop(string key)
            {
                // Stop on an unknown key does nothing.
                if (this.wsDic.ContainsKey(key))
                {
                    this.wsDic[key].Stop();
                }
            }

            public class PerformanceCheckRangeManager : IDisposable
            {
                private string key;

                public PerformanceCheckRangeManager(string key)
                {
                    this.key = key;
                    DebugManager.PerformanceChecker.Instance.Start(this.key);
                }

                public void Dispose()
                {
                    DebugManager.PerformanceChecker.Instance.Stop(this.key);
                }
            }
        }
    }
}
