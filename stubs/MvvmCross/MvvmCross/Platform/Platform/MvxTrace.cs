// Stands in for MvvmCross (not served here): writes to the Setup's IMvxTrace, else to standard error.
using System;

namespace MvvmCross.Platform.Platform
{
    public static class MvxTrace
    {
        public static void Warning(string message)
        {
            Trace(MvxTraceLevel.Warning, message);
        }

        public static void Error(string message)
        {
            Trace(MvxTraceLevel.Error, message);
        }

        private static void Trace(MvxTraceLevel level, string message)
        {
            IMvxTrace trace;
            if (Mvx.IoCProvider.TryResolve(out trace))
            {
                trace.Trace(level, "MvvmCross", message);
            }
            else
            {
                Console.Error.WriteLine("MvvmCross " + level + ": " + message);
            }
        }
    }
}
