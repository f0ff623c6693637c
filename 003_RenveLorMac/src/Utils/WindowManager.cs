/*
 * Keeps a static set of open windows and runs modal sessions. Each modal window is registered for
 * the length of its session and then removed, and disposed by default. The removal happens even if
 * the modal run throws. MainWindow is a settable shared reference.
 */
using System;
using System.Collections.Generic;
using AppKit;
using RenveLor.Mac.Views;

namespace RenveLor.Mac.Utils
{
    static class WindowManager
    {
        public static HashSet<NSWindow> Windows { get; private set; } = new HashSet<NSWindow>();
        public static MainWindow MainWindow { get; set; }

        public static void Add(NSWindow window)
        {
            Windows.Add(window);
        }

        /// <summary>
        /// Pass release=false to keep the window alive after it leaves the set.
        /// </summary>
        public static void Remove(NSWindow window, bool release = true)
        {
            Windows.Remove(window);
            if (release)
            {
                window.Dispose();
            }
        }

        public static nint RunModalForWindow(NSWindow window, bool release = true)
        {
            try
            {
                Add(window);
                // Returns the response code that ended the modal session; the finally block still
                // removes the window afterwards.
                return NSApplication.SharedApplication.RunModalForWindow(window);
            }
            finally
            {
                Remove(window, release);
            }
        }
    }
}
