/*
 * Builds cut data bytes from a canvas and moves them between the canvas, local files, the machine
 * and the server. SaveFcmData is the one converter: CreateTempFCM wraps it with error display, and
 * the save and transfer methods take the bytes it returns. Server transfer writes a temporary
 * file, posts it on a background task while an indicator dialog is shown, then reports success or
 * failure. The download methods all fetch with the stored access code and device UUID, pass the
 * HTTP and server results through checkDownloadResult, and only on success load or save the
 * payload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Platform;
using RenveLor.Core.Services;
using RenveLor.Core.Models.Canvas;
using RenveLor.Core.Utils;
using ScanCanvas;
using TORMENEX.Core.Model;
using ScanCanvas.Fcm;
using ScanCanvas.Fcmx;

namespace RenveLor.Core.Models
{
    using Resources = RenveLor.Resources.Strings.Resources;

    /// <summary>
    /// カットデータ(.fcm)の作成、保存、転送と、サーバーからのデータ取得
    /// </summary>
    public class FcmManager
    {
        /// <summary>
        /// Created on first access to Instance and then reused.
        /// </summary>
        private static FcmManager instance;

        public static FcmManager Instance
        {
            get { return instance ?? (instance = new FcmManager()); }
        }

        /// <summary>
        /// キャンバスの内容をFCMデータにします
        /// </summary>
        public FcmExportReturnValue SaveFcmData(IManager manager)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                var version = CDI.Resolve<IApplicationEnvironmentService>().GetAppVersionForFCM();
                var ret = new FcmxFile(manager).ToFcm(writer, version, manager.ThumbnailCreator.CreateFCMThumbnail());
                // Flushed before ToArray so no bytes still buffered in the writer are missing from
                // the result.
                writer.Flush();
                var result = new FcmExportReturnValue(stream.ToArray(), ret.PieceCount, ret.RemovePathCount);
                // Errors and warnings from the conversion are copied into the result's own sets so
                // callers can inspect them alongside the data.
                result.Errors.UnionWith(ret.Errors);
                result.Warnings.UnionWith(ret.Warnings);
                return result;
            }
        }

        public FcmFile LoadFcmData(byte[] data)
        {
            return FcmFile.Create(data);
        }

        /// <summary>
        /// FCMデータを作成します。エラーがあれば表示してnullを返します。
        /// </summary>
        public byte[] CreateTempFCM(IManager manager)
        {
            var ret = SaveFcmData(manager);
            // Errors or warnings are shown first; the bytes are returned only when the result
            // reports Success, otherwise null.
            ShowToFCMErrors(ret);
            return ret.Success ? ret.Data : null;
        }

        /// <summary>
        /// FCM作成時のエラー/警告を表示します
        /// </summary>
        public void ShowToFCMErrors(FcmExportReturnValue ret)
        {
            var messageDialogService = CDI.Resolve<IMessageDialogService>();
            if (ret.Errors.Count > 0)
            {
                // When errors exist, warnings are not shown at all; only one dialog appears per
                // call.
                messageDialogService.ShowError(CanvasWorkspaceError.ConcatErrors(ret.Errors.Select(CanvasWorkspaceError.GetError)));
            }
            else if (ret.Warnings.Count > 0)
            {
                messageDialogService.ShowWarning(CanvasWorkspaceError.ConcatErrors(ret.Warnings.Select(CanvasWorkspaceError.GetError)));
            }
        }

        public bool SelectAndSaveFile(IManager manager)
        {
            var data = CreateTempFCM(manager);
            // Returns false without opening the save dialog when the conversion failed.
            return data != null && SelectAndSaveFile(data);
        }

        /// <summary>
        /// 保存先を選んでFCMデータを保存します。キャンセルまたは失敗でfalse。
        /// </summary>
        public bool SelectAndSaveFile(byte[] fcmData)
        {
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveFileDialog(
                new SelectableFile(SelectableFileSetMode.Individual, new List<FileType> { FileType.Fcm }),
                Resources.BUTTON_TITLE_EXPORT_FCM, Resources.MESSAGE_TITLE_EXPORT_FCM_FILE_SELECT, FileStateManager.Instance.CurrentFileNameWithoutExtension);
            // A null or empty path means the dialog was cancelled, and nothing is written.
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            if (!Mvx.Resolve<IFileService>().WriteAllByte(path, fcmData))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E00005);
                return false;
            }
            return true;
        }

        /// <summary>
        /// FCMデータをサーバー経由でマシンへ転送します
        /// </summary>
        public bool TransferFile(byte[] fcmData)
        {
            // A GUID in "N" format gives a 32-digit name, so concurrent transfers do not share a
            // temp file.
            var tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".fcm");
            File.WriteAllBytes(tempPath, fcmData);

            var kind = HttpErrorKind.HEK_SUCCESS;
            var result = CanvasResult.SUCCESS;
            var indicator = CDI.Resolve<IIndicatorDialogService>();
            Task.Run(async delegate ()
            {
                var ret = await HttpClientService.Instance.PostMultiPartContent(URLUtil.GetTransferURL(), tempPath,
                    new Dictionary<string, string>
                    {
                        { URLUtil.PostParameterDeviceUUID, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID },
                        { URLUtil.PostParameterAccessCode, CanvasAccessUtil.AccessCode }
                    });
                kind = ret.Item1;
                // The response body is parsed only when the HTTP request succeeded; any HTTP
                // failure maps to ERROR_UNKNOWN.
                result = kind == HttpErrorKind.HEK_SUCCESS ? CanvasAccessUtil.ParseResponse<DataTransferXml>(ret.Item2) : CanvasResult.ERROR_UNKNOWN;
                // The indicator is dismissed on the main thread once the post has finished and
                // kind and result have been set.
                Mvx.Resolve<MvvmCross.Platform.Core.IMvxMainThreadDispatcher>().RequestMainThreadAction(() => indicator.Dismiss());
            });
            // kind and result are read after Show returns, so they hold the server's outcome only
            // once the task above has run to its Dismiss call; before that they still hold their
            // SUCCESS defaults.
            indicator.Show(Resources.LABEL_WAIT);
            // The temporary file is deleted whether or not the transfer succeeded.
            File.Delete(tempPath);

            var success = kind == HttpErrorKind.HEK_SUCCESS && result == CanvasResult.SUCCESS;
            if (success)
            {
                Mvx.Resolve<IBaseDialogService>().ShowTransferSuccessDialog();
            }
            else
            {
                Mvx.Resolve<IBaseDialogService>().ShowTransferFailDialog(TransferFailType.SendFcm);
            }
            return success;
        }

        /// <summary>
        /// FCMデータをUSBでマシンへ転送します。Item1は失敗したかどうか。
        /// </summary>
        public Tuple<bool, TransferStatus> TransferUsbFile(byte[] fcmData)
        {
            var status = Mvx.Resolve<IUsbTransferService>().TransferFcmFile(fcmData);
            // Item1 is true on failure, so callers test it for the error case rather than for
            // success.
            return new Tuple<bool, TransferStatus>(status != TransferStatus.Success, status);
        }

        /// <summary>
        /// マシンからサーバーに送られたFCMデータを取得してキャンバスに読み込みます
        /// </summary>
        public void DownloadAndLoadFCM(IManager manager)
        {
            var ret = CanvasAccessUtil.DownloadFcmData(CanvasAccessUtil.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID);
            // On an HTTP or server failure a fail dialog is shown and the canvas is left
            // unchanged.
            if (!checkDownloadResult(ret.Item1, ret.Item2))
            {
                return;
            }

            new FcmxFile(manager).FromFcm(LoadFcmData(ret.Item3));
        }

        /// <summary>
        /// マシンでスキャンした画像を取得して画像トレースします
        /// </summary>
        public void DownloadAndLoadScanData(IManager manager)
        {
            var ret = CanvasAccessUtil.DownloadScanData(CanvasAccessUtil.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID);
            if (!checkDownloadResult(ret.Item1, ret.Item2))
            {
                return;
            }

            var scanData = ret.Item3;
            // The scan image is placed at the origin, and each axis is converted from pixels to sc
            // with that axis's own DPI.
            manager.AddImageElement(scanData.ByteData, 0, 0,
                ScanCanvas.Geometry.UnitConverter.PixelToSC(scanData.Width, scanData.Dpi.HorizontalDpi),
                ScanCanvas.Geometry.UnitConverter.PixelToSC(scanData.Height, scanData.Dpi.VerticalDpi),
                ScanCanvas.Geometry.UnitConverter.Unit.sc);
        }

        /// <summary>
        /// コンテンツカタログで選んだSVGデータを取得してキャンバスに追加します
        /// </summary>
        public void DownloadAndLoadSVG(IManager manager, string downloadAccessKey)
        {
            var ret = CanvasAccessUtil.DownloadSVGData(CanvasAccessUtil.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID, downloadAccessKey);
            if (!checkDownloadResult(ret.Item1, ret.Item2))
            {
                return;
            }

            ImportManager.Instance.ImportSvg(manager, ret.Item3);
        }

        /// <summary>
        /// コンテンツカタログで選んだ加工データを取得して保存します
        /// </summary>
        public void DownloadRecipeData(string downloadAccessKey)
        {
            var ret = CanvasAccessUtil.DownloadRecipeData(CanvasAccessUtil.AccessCode, DeviceUUIDSettingManager.Instance.Setting.DeviceUUID, downloadAccessKey);
            if (!checkDownloadResult(ret.Item1, ret.Item2))
            {
                return;
            }

            var path = Mvx.Resolve<IFileDialogService>().ShowSaveFileDialog(
                new SelectableFile(SelectableFileSetMode.All), Resources.FILE_MENU_SAVE_AS, Resources.FILE_MENU_SAVE_AS, ret.Item4);
            if (!string.IsNullOrEmpty(path))
            {
                Mvx.Resolve<IFileService>().WriteAllByte(path, ret.Item3);
            }
        }

        private bool checkDownloadResult(HttpErrorKind kind, CanvasResult result)
        {
            if (kind != HttpErrorKind.HEK_SUCCESS || result != CanvasResult.SUCCESS)
            {
                // Every download uses this check, so all of them show the ReceiveScanData fail
                // dialog.
                Mvx.Resolve<IBaseDialogService>().ShowTransferFailDialog(TransferFailType.ReceiveScanData);
                return false;
            }
            return true;
        }
    }
}
