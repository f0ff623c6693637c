/*
 * Checks a connected machine's firmware against a version offered by a server and, when the
 * server's is newer, downloads it and sends it over USB. Callers should first call
 * UpdateFirmwareStatus, then UpdateServerStatus, which reads the local status fields and needs
 * firmwareStatus set, then CanUpdate, then Update. Both fields keep their values between calls, so
 * a failed refresh leaves the earlier data in place.
 */
using System;
using RenveLor.Core.Models.Canvas;
using System.IO;
using RenveLor.Core.Utils;
using RenveLor.Core.Services;
using MvvmCross.Platform;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    internal class FirmwareUpdater
    {
        private FirmwareFile serverUpdate;
        private FirmwareStatus firmwareStatus;

        public bool CanUpdate()
        {
            // A server version of "100" or a missing download link is treated as "no update", and
            // so is any missing status.
            if (this.serverUpdate == null || this.firmwareStatus == null ||
                this.serverUpdate.Version == "100" || string.IsNullOrEmpty(this.serverUpdate.HRef))
            {
                return false;
            }

            int local_version, server_version;

            // The dots are removed so that the local version compares as an integer with the
            // server's plain number. For example, local "1.23" becomes 123, and server "125" gives
            // true. Text that is not numeric makes the method return false.
            var local_version_str = this.firmwareStatus.VersionNumber.Replace(".", "");
            var server_version_str = this.serverUpdate.Version;

            if (!int.TryParse(local_version_str, out local_version) ||
                !int.TryParse(server_version_str, out server_version))
            {
                return false;
            }

            return local_version < server_version;
        }

        public Tuple<HttpErrorKind, TransferStatus> Update()
        {
            if (this.firmwareStatus == null)
            {
                // Missing local state is reported in the transfer part while the HTTP part stays
                // HEK_SUCCESS: ConnectionFail when there is no local status, and InvalidInputData
                // when there is no server info.
                return new Tuple<HttpErrorKind, TransferStatus>(HttpErrorKind.HEK_SUCCESS, TransferStatus.ConnectionFail);
            }

            if (this.serverUpdate == null)
            {
                return new Tuple<HttpErrorKind, TransferStatus>(HttpErrorKind.HEK_SUCCESS, TransferStatus.InvalidInputData);
            }

            var firmware = this.DownloadFirmware();

            if (firmware.Item1 != HttpErrorKind.HEK_SUCCESS)
            {
                // On download failure the HTTP error is returned with TransferStatus.Success,
                // because no transfer was attempted. Callers must check Item1 before Item2.
                return new Tuple<HttpErrorKind, TransferStatus>(firmware.Item1, TransferStatus.Success);
            }

            string path = firmware.Item2;
            TransferStatus status;
            try
            {
                status = this.SendFirmware(path);
            }
            finally
            {
                // Runs even if SendFirmware throws, so the downloaded file is deleted in every
                // case once a path exists.
                if (!string.IsNullOrEmpty(path))
                {
                    Mvx.Resolve<IFileService>().DeleteFile(path);
                }
            }

            return new Tuple<HttpErrorKind, TransferStatus>(HttpErrorKind.HEK_SUCCESS, status);
        }

        private TransferStatus SendFirmware(string path)
        {
            // The initial Success is returned unchanged unless func runs and overwrites it.
            var status = TransferStatus.Success;

            // The lambda captures status, so the USB transfer result is written back to the local
            // variable that is returned below.
            Action func = () =>
            {
                status = Mvx.Resolve<IUsbTransferService>().TransferFirmwareFile(path);
            };

            // The transfer runs inside the wait-indicator call, which shows LABEL_WAIT while func
            // executes.
            CDI.Resolve<IIndicatorDialogService>().ShowSynchronously(Resources.LABEL_WAIT, func);
            return status;
        }

        public TransferStatus UpdateFirmwareStatus()
        {
            Tuple<TransferStatus, FirmwareStatus> resp = Mvx.Resolve<IUsbTransferService>().GetFirmwareStatus();

            // The stored status is replaced only on success with a non-null result, so a failed
            // read keeps the previous status.
            if (resp.Item1 == TransferStatus.Success && resp.Item2 != null)
            {
                this.firmwareStatus = resp.Item2;
            }

            return resp.Item1;
        }

        public HttpErrorKind UpdateServerStatus()
        {
            Tuple<HttpErrorKind, FirmwareFile> resp =
                CanvasAccessUtil.CheckServerFirmewareVersion(
                    this.firmwareStatus.MachineNumber, this.firmwareStatus.VersionNumber,
                    this.firmwareStatus.Spec, this.firmwareStatus.Grade);

            // Because of the OR, a non-null file is stored even when the HTTP call reports an
            // error. A success that returns null clears serverUpdate, and CanUpdate then returns
            // false.
            if (resp.Item1 == HttpErrorKind.HEK_SUCCESS || resp.Item2 != null)
            {
                this.serverUpdate = resp.Item2;
            }

            return resp.Item1;
        }

        private Tuple<HttpErrorKind, string> DownloadFirmware()
        {
            // The file is saved under the application settings folder with the server's file name;
            // Update deletes this same path after sending.
            string path = Path.Combine(CDI.Resolve<IApplicationEnvironmentService>().GetApplicationSettingPath(), this.serverUpdate.FileName);
            var error = CanvasAccessUtil.DownloadInstaller(this.serverUpdate.HRef, path);
            return new Tuple<HttpErrorKind, string>(error, path);
        }
    }
}
