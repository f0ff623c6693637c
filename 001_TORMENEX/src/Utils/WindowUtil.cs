/*
 * Changes a WPF window's native frame through user32: it adds a dialog-frame extended style,
 * clears both title bar icons, then forces the frame to be recomputed.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace TORMENEX.Utils
{
    /// <summary>
    /// Window helpers over user32.
    /// </summary>
    public static class WindowUtil
    {
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 0x0001;
        private const uint WM_SETICON = 0x0080;
        private const uint SWP_NOSIZE = 0x0001, SWP_NOMOVE = 0x0002, SWP_NOZORDER = 0x0004, SWP_FRAMECHANGED = 0x0020;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

        /// <summary>
        /// Removes the icon from the title bar (call once the window has its handle, e.g. on SourceInitialized).
        /// </summary>
        public static void HideIcon(Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            // Reads the current extended style and ORs in the flag, so the window's other extended
            // styles are kept.
            SetWindowLong(hwnd, GWL_EXSTYLE, GetWindowLong(hwnd, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME);
            // A wParam of 0 selects the small icon and 1 the big one; a zero lParam sets no icon
            // for each.
            SendMessage(hwnd, WM_SETICON, new IntPtr(0), IntPtr.Zero);
            SendMessage(hwnd, WM_SETICON, new IntPtr(1), IntPtr.Zero);
            // SWP_FRAMECHANGED makes the changed style take effect; the other flags keep the
            // window's position, size and z-order.
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
        }
    }
}
