/*
 * Extension methods on the dialog service that build the view model for each dialog and pass it to
 * ShowWindow, giving each view model the service it is shown through. Most methods return nothing.
 * The image trace overloads return a flag taken from their view model after it has been shown, and
 * the DXF setting method returns the scale that its dialog computed.
 */
using System;
using System.Collections.Generic;

using RenveLor.Core.Models;
using RenveLor.Core.Utils;
using RenveLor.Core.ViewModels;
using RenveLor.Core.ViewModels.Sticker;

using ScanCanvas;
using ScanCanvas.Text;

namespace RenveLor.Core.Services
{
    public static class BaseDialogServiceExtension
    {
        public static void ShowOffsetDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            service.ShowWindow(new OffsetDialogViewModel(canvasViewModel, service));
        }

        /// <summary>
        /// The original width, height and cancel callback are passed straight to the view model,
        /// and this method neither checks nor uses them.
        /// </summary>
        public static void ShowShapeStretchDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel, 
            double orgW, double orgH, Action cancelButtonPressedAction)
        {
            service.ShowWindow(new ShapeStretchDialogViewModel(canvasViewModel, service, orgW, orgH, cancelButtonPressedAction));
        }

        public static void ShowAboutDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new AboutDialogViewModel(service));
        }

        public static void ShowLicenseDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new LicenseDialogViewModel(service));
        }

        public static void ShowAuthentificationInformationDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new AuthenticationInformationViewModel(service));
        }

        /// <summary>
        /// Shows the image trace dialog.
        /// </summary>
        /// <returns><c>true</c>, if image trace dialog was shown, <c>false</c> otherwise.</returns>
        /// <param name="service">Service.</param>
        /// <param name="imageFilePath">Image file path.</param>
        /// <param name="canvasViewModel">Canvas view model.</param>
        public static bool ShowImageTraceDialog(this IBaseDialogService service, string imageFilePath, CanvasViewModel canvasViewModel)
        {
            // The three public overloads differ only in what they trace from (a file path, scan
            // data or a free form), and all of them funnel into the private overload below.
            return service.ShowImageTraceDialog(new ImageTraceDialogViewModel(service, imageFilePath, canvasViewModel));
        }

        /// <summary>
        /// Shows the image trace dialog.
        /// </summary>
        /// <returns><c>true</c>, if image trace dialog was shown, <c>false</c> otherwise.</returns>
        /// <param name="service">Service.</param>
        /// <param name="scanData">Scan data.</param>
        /// <param name="canvasViewModel">Canvas view model.</param>
        public static bool ShowImageTraceDialog(this IBaseDialogService service, ScanData scanData, CanvasViewModel canvasViewModel)
        {
            return service.ShowImageTraceDialog(new ImageTraceDialogViewModel(service, scanData, canvasViewModel));
        }

        /// <summary>
        /// Shows the image trace dialog.
        /// </summary>
        /// <returns><c>true</c>, if image trace dialog was shown, <c>false</c> otherwise.</returns>
        /// <param name="service">Service.</param>
        /// <param name="freeForm">Free form.</param>
        /// <param name="canvasViewModel">Canvas view model.</param>
        public static bool ShowImageTraceDialog(this IBaseDialogService service, IFreeForm freeForm, CanvasViewModel canvasViewModel)
        {
            return service.ShowImageTraceDialog(new ImageTraceDialogViewModel(service, freeForm, canvasViewModel));
        }

        /// <summary>
        /// The using block disposes the view model when the method exits, so the flag is read
        /// inside the block while the object is still live. The value returned is the view model's
        /// IsCloseParentDialog flag.
        /// </summary>
        static bool ShowImageTraceDialog(this IBaseDialogService service, ImageTraceDialogViewModel viewModel)
        {
            using (viewModel)
            {
                // The result is read as soon as this call returns, so it reflects the user's
                // action only if ShowWindow waits for the window to close.
                service.ShowWindow(viewModel);

                return viewModel.IsCloseParentDialog;
            }
        }

        public static void ShowImageTraceFileSelectDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            service.ShowWindow(new ImageTraceFileSelectDialogViewModel(service, canvasViewModel));
        }

        public static void ShowTransferSuccessDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new TransferSuccessDialogViewModel(service));
        }

        /// <summary>
        /// When no argument is given, the failure type defaults to SendFcm.
        /// </summary>
        public static void ShowTransferFailDialog(this IBaseDialogService service, TransferFailType failType = TransferFailType.SendFcm)
        {
            service.ShowWindow(new TransferFailDialogViewModel(service, failType));
        }
        public static void ShowLanguageSettingDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new LanguageSettingDialogViewModel(service));
        }

        public static void ShowWeedingBoxDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            service.ShowWindow(new WeedingBoxDialogViewModel(canvasViewModel, service));
        }

        public static void ShowRhinestoneCountDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel)
        {
            service.ShowWindow(new RhinestoneCountDialogViewModel(canvasViewModel, rhinestoneViewModel, service));
        }

        public static void ShowStickerDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new StickerDialogViewModel(service));
        }

        public static void ShowStickerAddDialog(this IBaseDialogService service, StickerCanvasViewModel viewModel)
        {
            service.ShowWindow(new StickerAddViewModel(service, viewModel));
        }

        /// <summary>
        /// The byte array is handed to the export view model as it is, with no copy made here.
        /// </summary>
        public static void ShowExportDialog(this IBaseDialogService service, byte[] fcmData)
        {
            service.ShowWindow(new ExportFcmDialogViewModel(service, fcmData));
        }

        public static void ShowTilingSettingDialog(this IBaseDialogService service, CanvasViewModel canvasViewModel)
        {
            var viewModel = new TilingSettingDialogViewModel(service, canvasViewModel);
            {
                service.ShowWindow(viewModel);
            }
        }

        /// <summary>
        /// Returns the millimetre scale set by the OK button. When the dialog closes any other way,
        /// it returns 0, because the view model's constructor starts Scale at 0 and only OK changes
        /// it.
        /// </summary>
        public static double ShowDxfSettingDialog(this IBaseDialogService service)
		{
            var viewModel = new DxfSettingDialogViewModel (service);
            service.ShowWindow (viewModel);
			return viewModel.Scale;
		}

        public static void ShowMatPreviewDialog(this IBaseDialogService service)
        {
            service.ShowWindow(new MatPreviewDialogViewModel(service));
        }

        public static void ShowMatExportDialog(this IBaseDialogService service, IList<MatData> matDataList)
        {
            service.ShowWindow(new MatExportViewModel(service, matDataList));
        }
    }
}
