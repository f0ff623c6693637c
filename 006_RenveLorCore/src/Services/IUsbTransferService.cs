/*
 * Every call reports a TransferStatus; FCM data is passed as bytes and firmware as a file path.
 */
using System;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// USB接続したマシンとのデータ転送
    /// </summary>
    public interface IUsbTransferService
    {
        Tuple<TransferStatus, FirmwareStatus> GetFirmwareStatus();

        TransferStatus TransferFcmFile(byte[] fcmFileData);

        TransferStatus TransferFirmwareFile(string firmwarePath);
    }
}
