/*
 * Declares the interface to DataTransfer.dll: enums whose numeric values are passed to native code
 * as plain integers, a fixed 128-byte status record, and three cdecl entry points. The entry
 * points send a payload, read status into caller memory and register a log callback.
 * UsbTransferService calls them and converts their results through MachineSpecificStatusExtension.
 */
using System.Runtime.InteropServices;

namespace RenveLor.Wpf.Services
{
    /// <summary>
    /// Send receives these as ints by position, FcmBinary being 0 and Firmware 1, so reordering the
    /// members changes what the library receives.
    /// </summary>
    internal enum DataTransfer_DataType
    {
        FcmBinary,
        Firmware,
    };

    /// <summary>
    /// Trace, Debug and Error are 0, 1 and 2; the logger callback receives one of these as its int
    /// level, and UsbTransferService looks the label up by that number.
    /// </summary>
    internal enum DataTransfer_LogLevel
    {
        Trace,
        Debug,
        Error,
    };

    internal enum DataTransfer_GetKind
    {
        Status
    };

    /// <summary>
    /// Native calls return these by position, with Success as 0; ToMachineIndependentFormat then
    /// maps each member by name.
    /// </summary>
    internal enum DataTransfer_TransferStatus
    {
        /// <summary>
        ///  success transfer
        /// </summary>
        Success,

        /// <summary>
        /// transfer machine did not accept
        /// </summary>
        NotAccept,

        /// <summary>
        /// invalid input param
        /// </summary>
        InvalidInputData,

        /// <summary>
        /// Connect to transfer machine was failed
        /// </summary>
        ConnectionFail,

        /// <summary>
        /// several transfer machine are connected, can not transfer for all object
        /// </summary>
        MultipleConnected,

        /// <summary>
        /// time out, connection or sending is failed
        /// </summary>
        Timeout,

        /// <summary>
        /// internal error was occured
        /// </summary>
        InternalError,
    };

    /// <summary>
    /// Pack = 1 with four 32-byte arrays gives a 128-byte block with no padding; Marshal.SizeOf of
    /// this type sizes the buffer handed to Get.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct GetKindFirmStatus
    {
        private const int MachineNoStrSize = 32;
        private const int VersionNoStrSize = 32;
        private const int SpecStrSize = 32;
        private const int GradeStrSize = 32;

        /// <summary>
        /// Each field is a fixed block of 32 ASCII bytes, decoded by GetAsciiString, which drops
        /// trailing NUL bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MachineNoStrSize)]
        public byte[] machineNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = VersionNoStrSize)]
        public byte[] versionNo;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = SpecStrSize)]
        public byte[] spec;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = GradeStrSize)]
        public byte[] grade;
    }

    internal class DataTransfer
    {
        [DllImport("DataTransfer.dll", EntryPoint = "DataTransfer_Send", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DataTransfer_TransferStatus Send(DataTransfer_DataType dataTransferDataType, byte[] data, uint dataSize, ulong timeout);

        /// <summary>
        /// Get writes through outputPtr, so the caller must pass unmanaged memory at least as large
        /// as the record for the requested kind.
        /// </summary>
        [DllImport("DataTransfer.dll", EntryPoint = "DataTransfer_Get", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DataTransfer_TransferStatus Get(DataTransfer_GetKind kind, [Out] System.IntPtr outputPtr);

        [DllImport("DataTransfer.dll", EntryPoint = "DataTransfer_SetLogger", CharSet = CharSet.Ansi, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        internal static extern DataTransfer_TransferStatus SetLogger([MarshalAs(UnmanagedType.FunctionPtr)] CallbackDelegate callback);

        /// <summary>
        /// Native code calls this with ANSI char* strings marshaled to string, and the delegate
        /// must stay reachable for as long as the library may call it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate int CallbackDelegate(int level,
            [MarshalAs(UnmanagedType.LPStr)] string function,
            uint line,
            [MarshalAs(UnmanagedType.LPStr)] string message);
    }
}
