/*
 * Opens dialogs by building a view and a matching view model and passing both to the inherited
 * ShowWindow with true as the last argument. One overload finds the view type by naming convention
 * instead of constructing it directly. Dialogs that report a result read it from their view model
 * after ShowWindow returns. All three image-trace overloads pass through one private method, which
 * disposes the view model afterwards.
 */
using RenveLor.Core.Models;
using RenveLor.Core.ViewModels;
using RenveLor.Core.ViewModels.Sticker;
using RenveLor.Plugin.Wpf.Views;
using RenveLor.Wpf.Services;
using RenveLor.Wpf.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RenveLor.Core.Services;
using ScanCanvas;

namespace RenveLor.Plugin.Wpf.Services
{
    public class BaseDialogService : WindowServiceBase, IBaseDialogService
    {
        /// <summary>
        /// Replace changes every occurrence, so "MainViewModel" becomes "MainView", and a name with
        /// "ViewModel" in the middle is altered there too.
        /// </summary>
        public void ShowWindow(MvvmCross.Core.ViewModels.MvxViewModel viewModel)
        {
            // the view of XxxViewModel is the window XxxView of this program (none: the dialog is not shown, like the empty Show...Dialog below)
            var viewName = viewModel.GetType().Name.Replace("ViewModel", "View");
            // The search uses the assembly of the runtime type of this service. A subclass in
            // another assembly therefore searches that assembly. If several types share the name,
            // the first one enumerated wins.
            var viewType = GetType().Assembly.GetTypes().FirstOrDefault(t => t.Name == viewName && typeof(Window).IsAssignableFrom(t));
            if (viewType != null)
            {
                // Activator.CreateInstance needs a public parameterless constructor on the view
                // type, otherwise it throws.
                ShowWindow((Window)Activator.CreateInstance(viewType), viewModel, true);
            }
        }

        public void ShowMatPreviewDialog()
        {
        }

        public void ShowOffsetDialog(CanvasViewModel canvasViewModel)
        {
        }

        public void ShowShapeStretchDialog(CanvasViewModel canvasViewModel, double orgW, double orgH, Action cancelButtonPressedAction)
        {
        }

        public void ShowAboutDialog()
        {
            var view = new AboutDialogView();
            var viewModel = new AboutDialogViewModel(this);
            ShowWindow(view, viewModel, true);
        }

        public void ShowLicenseDialog()
        {
            var view = new LicenseDialogView();
            var viewModel = new LicenseDialogViewModel(this);
            ShowWindow(view, viewModel, true);
        }

        public bool ShowFcmPreviewDialog(MainViewModel mainViewModel)
        {
            var view = new FcmPreviewView();
            var viewModel = new FcmPreviewViewModel(this, mainViewModel);
            ShowWindow(view, viewModel, true);

            // The result is the view model's isCancelled field as it stands once ShowWindow
            // returns.
            return viewModel.isCancelled;
        }

        public void ShowAuthentificationInformationDialog()
        {
            var view = new AuthenticationInformationView();
            var viewModel = new AuthenticationInformationViewModel(this);
            ShowWindow(view, viewModel, true);
        }

        public bool ShowImageTraceDialog(string imageFilePath, CanvasViewModel canvasViewModel)
        {
            // The three public overloads differ only in where the image comes from: a file path,
            // scan data or a free form.
            return ShowImageTraceDialog(new ImageTraceDialogViewModel(this, imageFilePath, canvasViewModel));
        }

        public bool ShowImageTraceDialog(ScanData scanData, CanvasViewModel canvasViewModel)
        {
            return ShowImageTraceDialog(new ImageTraceDialogViewModel(this, scanData, canvasViewModel));
        }

        public bool ShowImageTraceDialog(IFreeForm freeForm, CanvasViewModel canvasViewModel)
        {
            return ShowImageTraceDialog(new ImageTraceDialogViewModel(this, freeForm, canvasViewModel));
        }

        private bool ShowImageTraceDialog(ImageTraceDialogViewModel viewModel)
        {
            // The return inside the using block reads IsCloseParentDialog before Dispose runs. The
            // view model is disposed even if ShowWindow throws.
            using (viewModel)
            {
                var view = new ImageTraceDialogView();
                ShowWindow(view, viewModel, true);

                return viewModel.IsCloseParentDialog;
            }
        }

        public void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel)
        {
            var view = new ImageTraceFileSelectDialogView();
            var viewModel = new ImageTraceFileSelectDialogViewModel(this, canvasViewModel);
            ShowWindow(view, viewModel, true);
        }

        public void ShowTransferSuccessDialog()
        {
            var view = new TransferSuccessDialogView();
            var viewModel = new TransferSuccessDialogViewModel(this);
            ShowWindow(view, viewModel, true);
        }

        /// <summary>
        /// Callers that omit failType get TransferFailType.NotSet passed to the view model.
        /// </summary>
        public void ShowTransferFailDialog(TransferFailType failType = TransferFailType.NotSet)
        {
            var view = new TransferFailDialogView();
            var viewModel = new TransferFailDialogViewModel(this, failType);
            ShowWindow(view, viewModel, true);
        }

        public void ShowLanguageSettingDialog()
        {
            var view = new LanguageSettingDialogView();
            var viewModel = new LanguageSettingDialogViewModel(this);
            ShowWindow(view, viewModel, true);
        }

        public void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel)
        {
        }

        public void ShowRhinestoneCountDialog(CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel)
        {
        }

        public void ShowStickerDialog()
        {
        }

        public void ShowStickerAddDialog(StickerCanvasViewModel viewModel)
        {
        }

        public void ShowMatExportDialog(IList<MatData> matDataList)
        {


        }

        public void ShowExportDialog(byte[] fcmData)
        {
        }

        public void ShowTilingSettingDialog(CanvasViewModel canvasViewModel)
        {
        }

    }

}
