/*
 * Mac dialog service that shows dialogs as modal child windows through DialogServiceBase's
 * ShowWindow overloads. Most Show members forward to BaseDialogServiceExtension. The two transfer
 * dialogs are built here as MessageDialogController windows and shown with the default parent
 * choice.
 */
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views;
using RenveLor.Mac.Views.Windows;
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Utils;
using RenveLor.Core.Models;

namespace RenveLor.Mac.Services
{
    public class BaseDialogService : DialogServiceBase, IBaseDialogService, IWindowService
    {
        public void ShowWindow(MvxViewModel viewModel)
        {
            // The app's MainWindow is forced as parent only when a type named MainMenuUtils is on
            // the call stack. Otherwise the null parent makes the base pick the application's
            // current main window, falling back to MainWindow.
            MainWindow parent = CheckCaller("MainMenuUtils") ? MainWindow : null;
            ShowWindow(viewModel, parent);
        }

        #region Public Methods

        // the other members of IBaseDialogService: its extension methods do them over ShowWindow
        public void ShowMatPreviewDialog() => BaseDialogServiceExtension.ShowMatPreviewDialog(this);
        public void ShowMatExportDialog(System.Collections.Generic.IList<MatData> matDataList) => BaseDialogServiceExtension.ShowMatExportDialog(this, matDataList);
        public void ShowShapeStretchDialog(CanvasViewModel canvasViewModel, double orgW, double orgH, System.Action cancelButtonPressedAction) => BaseDialogServiceExtension.ShowShapeStretchDialog(this, canvasViewModel, orgW, orgH, cancelButtonPressedAction);
        public void ShowOffsetDialog(CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowOffsetDialog(this, canvasViewModel);
        public void ShowAboutDialog() => BaseDialogServiceExtension.ShowAboutDialog(this);
        public void ShowLicenseDialog() => BaseDialogServiceExtension.ShowLicenseDialog(this);
        public void ShowAuthentificationInformationDialog() => BaseDialogServiceExtension.ShowAuthentificationInformationDialog(this);
        public void ShowExportDialog(byte[] fcmData) => BaseDialogServiceExtension.ShowExportDialog(this, fcmData);
        public void ShowTilingSettingDialog(CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowTilingSettingDialog(this, canvasViewModel);
        /// <summary>
        /// The three ShowImageTraceDialog overloads differ only in their source (a file path, scan
        /// data or a free form) and pass back the extension's bool unchanged.
        /// </summary>
        public bool ShowImageTraceDialog(string imageFilePath, CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowImageTraceDialog(this, imageFilePath, canvasViewModel);
        public bool ShowImageTraceDialog(ScanData scanData, CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowImageTraceDialog(this, scanData, canvasViewModel);
        public bool ShowImageTraceDialog(ScanCanvas.IFreeForm freeForm, CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowImageTraceDialog(this, freeForm, canvasViewModel);
        public void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowImageTraceFileSelectDialog(this, canvasViewModel);
        public void ShowStickerDialog() => BaseDialogServiceExtension.ShowStickerDialog(this);
        public void ShowStickerAddDialog(RenveLor.Core.ViewModels.Sticker.StickerCanvasViewModel viewModel) => BaseDialogServiceExtension.ShowStickerAddDialog(this, viewModel);
        public void ShowLanguageSettingDialog() => BaseDialogServiceExtension.ShowLanguageSettingDialog(this);
        public void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel) => BaseDialogServiceExtension.ShowWeedingBoxDialog(this, canvasViewModel);
        public void ShowRhinestoneCountDialog(CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel) => BaseDialogServiceExtension.ShowRhinestoneCountDialog(this, canvasViewModel, rhinestoneViewModel);

        public void ShowTransferSuccessDialog()
        {
            // The body uses the TransferSuccess dialog type and two resource texts.
            var body = new MessageData(MessageDialogType.TransferSuccess, Resources.Strings.Resources.TEXT_TRANSER_SUCCESS_BODY1, Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_BODY);

            // Empty strings are passed as link text and URL, where the fail dialog below passes a
            // guide link text and URL.
            var controller = new MessageDialogController(body, Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_TITLE, "", "");

            // Shown with ShowWindow's defaults: released on close, tracked for analytics and
            // parented to the current main window.
            ShowWindow(controller.Window);
        }

        public void ShowTransferFailDialog(TransferFailType type = TransferFailType.default_)
        {
            // TransferFailDialogViewModel receives this service and the fail type and supplies the
            // title, body and link texts; the link URL comes from URLUtil.
            TransferFailDialogViewModel vm = new TransferFailDialogViewModel(this, type);

            var body = new MessageData(MessageDialogType.TransferFail, vm.TitleText, vm.BodyText);

            var controller = new MessageDialogController(body, Resources.Strings.Resources.LABEL_TRANSFER_FAIL_TITLE, vm.TransferGuideLinkText, URLUtil.GetTransferGuideURL());

            ShowWindow(controller.Window);

        }
        #endregion

    }
}
