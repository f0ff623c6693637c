/*
 * Implements the USB transfer service on top of the native DataTransfer calls. Status is read by
 * allocating an unmanaged buffer sized to GetKindFirmStatus, letting the library fill it, copying
 * it back and freeing it. Payloads are size-checked and then sent with a fixed timeout. Native
 * non-success codes and caught exceptions become Core TransferStatus values, and a static logger
 * appends formatted native log lines to a shared static string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using RenveLor.Core.Services;

namespace RenveLor.Wpf.Services
{
    public class UsbTransferService : IUsbTransferService
    {
        /// <summary>
        /// 30 * 1024 * 1024 = 31,457,280 bytes; larger payloads are refused before any native call.
        /// </summary>
        private const int MaxBufferSize = 30 * 1024 * 1024;
        /// <summary>
        /// Both timeouts are 10,000 and are widened to ulong when passed to Send.
        /// </summary>
        private const int TimeoutForFcm = 10 * 1000;
        private const int TimeoutForUpdate = 10 * 1000;
        /// <summary>
        /// Keys are the int values of DataTransfer_LogLevel, 0 to 2, and give the label for each
        /// log line.
        /// </summary>
        private static readonly Dictionary<int, string> LogLevel = new Dictionary<int, string>
        {
            {(int) DataTransfer_LogLevel.Trace, "Trace"},
            {(int) DataTransfer_LogLevel.Debug, "Debug"},
            {(int) DataTransfer_LogLevel.Error, "Error"},
        };

        /// <summary>
        /// Static, so a field keeps the delegate reachable while native code might hold a pointer
        /// to it.
        /// </summary>
        private static DataTransfer.CallbackDelegate callbackDelegate;

        public UsbTransferService()
        {
            // Each new instance overwrites the shared static delegate with the same static method.
            callbackDelegate = Logger;
        }

        public Tuple<TransferStatus, FirmwareStatus> GetFirmwareStatus()
        {
            GetKindFirmStatus status = new GetKindFirmStatus();
            // Unmanaged memory sized to the 128-byte record; the finally block frees it on every
            // path.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(GetKindFirmStatus)));

            try
            {
                // Copies the default record into the buffer before the native call fills it.
                Marshal.StructureToPtr(status, ptr, false);
                var transferResult = DataTransfer.Get(DataTransfer_GetKind.Status, ptr);
                if (transferResult != DataTransfer_TransferStatus.Success)
                {
                    return new Tuple<TransferStatus, FirmwareStatus>(transferResult.ToMachineIndependentFormat(), null);
                }

                // The record is read back only on success, so a failed call never yields partial
                // data.
                status = Marshal.PtrToStructure<GetKindFirmStatus>(ptr);
                return new Tuple<TransferStatus, FirmwareStatus>(TransferStatus.Success, status.ToMachineIndependentFormat());
            }
            catch (DllNotFoundException)
            {
                // A missing native library is rethrown instead of becoming InternalError.
                throw;
            }
            catch (OutOfMemoryException)
            {
                // Out of memory while reading the status.
                return new Tuple<TransferStatus, FirmwareStatus>(TransferStatus.InternalError, null);
            }
            catch (Exception)
            {
                // Any other exception, including one raised while marshaling, maps to
                // InternalError with no firmware data.
                return new Tuple<TransferStatus, FirmwareStatus>(TransferStatus.InternalError, null);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public TransferStatus TransferFcmFile(byte[] fcmFileData)
        {
            // Rejects both empty and oversized arrays; for example, 31,457,281 bytes returns
            // InvalidInputData.
            if (fcmFileData.Length > MaxBufferSize || fcmFileData.Length == 0)
            {
                // Input error 
                return TransferStatus.InvalidInputData;
            }

            try
            {
                // Clears the shared log before an FCM send, so lines appended afterwards start
                // from empty.
                log = "";
                DataTransfer_TransferStatus status = DataTransfer.Send(DataTransfer_DataType.FcmBinary, fcmFileData, (uint)fcmFileData.Length, TimeoutForFcm);
                if (status != DataTransfer_TransferStatus.Success)
                {
                    return status.ToMachineIndependentFormat();
                }
            }
            catch (Exception)
            {
                // Can not tranferring because of sending params are wrong or internal error.
                return TransferStatus.InternalError;
            }

            return TransferStatus.Success;
        }

        public TransferStatus TransferFirmwareFile(string firmwarePath)
        {
            byte[] data;
            // Errors from opening the file reach the caller, because this happens outside the try.
            using (FileStream inputFile = File.OpenRead(firmwarePath))
            {
                if (inputFile.Length > MaxBufferSize)
                {
                    // This firmware is large.
                    return TransferStatus.InvalidInputData;
                }

                data = new byte[inputFile.Length];
                int offset = 0;
                // Read may return fewer bytes than requested, so the loop runs until the array is
                // full; a return of 0 means the stream ended early.
                while (offset < data.Length)
                {
                    int read = inputFile.Read(data, offset, data.Length - offset);
                    if (read == 0)
                    {
                        // This firmware ended before its expected length.
                        return TransferStatus.InvalidInputData;
                    }

                    offset += read;
                }
            }

            // An empty file skips the read loop and is rejected here, matching the empty check in
            // TransferFcmFile.
            if (data.Length == 0)
            {
                // This firmware is empty.
                return TransferStatus.InvalidInputData;
            }

            try
            {
                DataTransfer_TransferStatus status = DataTransfer.Send(DataTransfer_DataType.Firmware, data, (uint)data.Length, TimeoutForUpdate);
                if (status != DataTransfer_TransferStatus.Success)
                {
                    return status.ToMachineIndependentFormat();
                }
            }
            catch (Exception)
            {
                // Can not tranferring because of sending params are wrong or internal error.
                return TransferStatus.InternalError;
            }

            return TransferStatus.Success;
        }

        private static int Logger(int level, string function, uint line, string message)
        {
            // LogLevel[level] throws KeyNotFoundException for a level other than 0, 1 or 2. Each
            // line is prefixed with a newline, so the log text begins with one.
            log += Environment.NewLine + string.Format("USB Transfer[{0}]: {1}():{2} {3} {4}", LogLevel[level], function, line, DateTime.Now, message);
            // Returns 0 to the native caller in every case.
            return 0;
        }

        private static string log = "";
    }
}
