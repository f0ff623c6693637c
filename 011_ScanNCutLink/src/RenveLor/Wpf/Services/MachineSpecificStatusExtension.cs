/*
 * Converts results of the native DataTransfer layer into the Core types TransferStatus and
 * FirmwareStatus. Status codes map one-to-one by name. The fixed byte fields of the status record
 * become trimmed ASCII strings, and an empty version is replaced by a default.
 */
using System;
using System.Text;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public static class MachineSpecificStatusExtension
    {
        internal static TransferStatus ToMachineIndependentFormat(this DataTransfer_TransferStatus status)
        {
            switch (status)
            {
                case DataTransfer_TransferStatus.Success: 
                    return TransferStatus.Success;
                case DataTransfer_TransferStatus.NotAccept: 
                    return TransferStatus.NotAccept;
                case DataTransfer_TransferStatus.InvalidInputData: 
                    return TransferStatus.InvalidInputData;
                case DataTransfer_TransferStatus.ConnectionFail: 
                    return TransferStatus.ConnectionFail;
                case DataTransfer_TransferStatus.MultipleConnected: 
                    return TransferStatus.MultipleConnected;
                case DataTransfer_TransferStatus.Timeout: 
                    return TransferStatus.Timeout;
                // InternalError, and any numeric value outside the declared members, ends up here.
                default: 
                    return TransferStatus.InternalError;
            }
        }

        internal static FirmwareStatus ToMachineIndependentFormat(this GetKindFirmStatus status)
        {
            return new FirmwareStatus(GetAsciiString(status.machineNo), FormatForVersion(GetAsciiString(status.versionNo)), GetAsciiString(status.spec), GetAsciiString(status.grade));
        }
        
        private static string FormatForVersion(string versionString)
        {
            // A version field of all NUL bytes decodes to an empty string and is shown as 0.00.
            return String.IsNullOrEmpty(versionString) ? "0.00" : versionString;
        }

        private static string GetAsciiString(byte[] data)
        {
            // Decodes the whole array and strips only trailing NULs; for example, bytes
            // 'A','B',0,0 give AB, while a nonzero byte after a NUL is kept.
            return Encoding.ASCII.GetString(data, 0, data.Length).TrimEnd('\0');
        }
    }
}
