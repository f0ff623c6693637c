// Plain stand-in for what macOS does around a Xamarin.Mac program (macOS only): NSApplication.Main's start and
// the user's input. Filled in with the action loop; until the loop runs, modal sessions and panels end at once.
using System;
using Foundation;

namespace AppKit
{
    public static class NSApplicationHost
    {
        public static bool IsRunning { get; private set; }

        public static bool Terminated { get; private set; }

        internal static class Report
        {
            public static void WindowOpened(NSWindow window)
            {
            }

            public static void WindowClosed(NSWindow window, bool closed)
            {
            }

            public static void MenuOpened(NSMenu menu)
            {
            }

            public static void Opened(string kind, string what)
            {
            }
        }

        internal static void Run(string[] args)
        {
        }

        internal static void RunModal(Func<bool> done)
        {
        }

        internal static string AnswerPanel(NSSavePanel panel)
        {
            return null;
        }

        internal static void Terminate()
        {
            Terminated = true;
        }
    }
}
