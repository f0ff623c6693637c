/*
 * Declares the FCMX.dll entry points: the conversion functions take a byte buffer and length and
 * return a native buffer and its length by ref, for FreeMemory to release.
 */
using System;
using System.Runtime.InteropServices;

namespace FCMX.Core
{
    internal static class NativeMethods
    {
        #region *** dll ***

        /// <summary>
        /// Uses Cdecl, unlike the StdCall conversion functions below.
        /// </summary>
        [DllImport("FCMX.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FreeMemory(ref IntPtr ptr);

        [DllImport("FCMX.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern void Fcmx_ToXml(byte[] bytes, int length, ref IntPtr dest, ref int destLength);

        [DllImport("FCMX.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern void Fcmx_FromXml(byte[] bytes, int length, ref IntPtr dest, ref int destLength);

        #endregion
    }
}
