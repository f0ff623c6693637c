/*
 * Implements the Mac side of several dialog-service interfaces on top of DialogServiceBase. The
 * message dialog and the transfer dialogs build a MessageDialogController and show its window. The
 * other dialogs either wrap a view model and pass it, with a localized title, to the base
 * ShowWindow overloads, or are empty on this platform. Where a method returns a value, it reads
 * that value from the view model after ShowWindow returns. IndicatorDialogService drives one
 * shared IndicatorWindowController, and EmptyService satisfies five interfaces with members that
 * do nothing.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using Foundation;
using AppKit;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using RenveLor.Mac.Services;
using RenveLor.Mac.Views;
using RenveLor.Resources.Strings;
using RenveLor.Mac.Utils;
using RenveLor.Plugin.Mac.Services;
using RenveLor.Mac.Views.Cell;
using RenveLor.Core.Utils;
using RenveLor.Core.ViewModels;


namespace RenveLor.Plugin.Mac.Services
{
    public class MessageDialogService : DialogServiceBase, IMessageDialogService
    {
        /// <summary>
        /// Static, so every instance shares it, and it reflects only the most recently shown
        /// message.
        /// </summary>
        public static bool HasError = false;

        public void Show(MessageData messageData)
        {
            var controller = new RenveLor.Mac.Views.Windows.MessageDialogController(messageData);
            ShowWindow(controller.Window, onlyOnMainWindow: true);

            // Set after ShowWindow returns: true for an ERROR message and false for any other
            // type, so a later non-error message clears an earlier error flag.
            HasError = (messageData.Type == MessageDialogType.ERROR);
        }

        public void ShowError(ErrorCode code)
        {
            // Calls the extension method explicitly, with this instance as its target.
            MessageDialogServiceExtension.ShowError(this, code);
        }

        /// <summary>
        /// Empty on Mac, so multi-line messages are not shown.
        /// </summary>
        public void ShowMultiLine(MessageData messageData)
        {
        }
    }


    /// <summary>
    /// WebViewを開くサービスの実装
    /// </summary>
	public class WebViewDialogService : DialogServiceBase, IWebViewDialogService
    {
        /// <summary>
        /// Both catalog dialog methods are empty on this platform.
        /// </summary>
        public void CloseContentsCatalogDialog()
        {
        }

        public bool ShowAccountManageDialog(AccountManagementDialogViewModel vm)
        {
            var controller = new RenveLor.Mac.Views.Windows.GeneralDialogController(
                new AccountManagementDialogViewController { ViewModel = vm },
                Resources.Strings.Resources.TITLE_ACCOUNT
            );

            // The named arguments ask the base class to attach the dialog to the main window and
            // keep it in front.
            ShowWindow(controller.Window, onlyOnMainWindow: true, isAlwaysForeground: true);

            // The result must be read here, after ShowWindow returns, because the view model is
            // disposed on the next line.
            var result = vm.RequireGetActivateInfo;

            vm.Dispose();

            return result;
        }

        public void ShowContentsCatalogDialog(ContentsCatalogDialogViewModel vm)
        {
        }
    }


    public class IndicatorDialogService : DialogServiceBase, IIndicatorDialogService
    {
        #region properties

        /// <summary>
        /// Always returns the singleton controller, so every IndicatorDialogService instance shares
        /// one indicator window and its view model.
        /// </summary>
        private static RenveLor.Mac.Views.Windows.IndicatorWindowController controller
        {
            get
            {
                return RenveLor.Mac.Views.Windows.IndicatorWindowController.Instance;
            }
        }

        #endregion

        #region Show

        public void Show(string message)
        {
            // Each call replaces the controller's view model with a new one that carries the
            // message, then shows the shared window.
            controller.ViewModel = new IndicatorDialogViewModel(message);
            ShowWindow(controller.Window);
        }

        /// <summary>
        /// Runs the action on a thread-pool task and returns to the caller at the await; the
        /// message is not displayed here. Because the method is async void, the caller can neither
        /// await it nor catch the action's exceptions.
        /// </summary>
        public async void Show(string message, Action action)
        {
            await System.Threading.Tasks.Task.Run(action);
        }

        public void ShowSynchronously(string message, Action action)
        {
            // Runs the action on the calling thread and returns when it finishes; no window is
            // shown.
            action();
        }

        #endregion


        public void UpdateMessage(string message)
        {
            // Changes the message on the view model assigned by the last Show(string), updating
            // the shared indicator's text in place.
            controller.ViewModel.Message = message;
        }
    }


    public class BaseDialogService : DialogServiceBase, IBaseDialogService
    {
        /// <summary>
        /// Forwards to the base overload with a null title.
        /// </summary>
        public void ShowWindow(MvxViewModel viewModel) => ShowWindow(viewModel, null);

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
            // Passes the base class's MainWindow as a third argument; the license, preview and
            // image-trace dialogs use the two-argument form instead.
            ShowWindow(new AboutDialogViewModel(this), Resources.Strings.Resources.LABEL_ABOUT, MainWindow);
        }


        public void ShowLicenseDialog()
        {
            ShowWindow(new LicenseDialogViewModel(this), Resources.Strings.Resources.TITLE_LICENSE);
        }

        public bool ShowFcmPreviewDialog(MainViewModel mainViewModel)
        {
            FcmPreviewViewModel vm = new FcmPreviewViewModel(this, mainViewModel);
            ShowWindow(vm, Resources.Strings.Resources.TITLE_PREVIEW);
            // Read after ShowWindow returns, so the caller gets the cancel flag the preview dialog
            // left on its view model.
            return vm.isCancelled;
        }

        public void ShowAuthentificationInformationDialog()
        {
            ShowWindow(new AuthenticationInformationViewModel(this), Resources.Strings.Resources.TITLE_LOGOUT);
        }

        public void ShowTransferSuccessDialog()
        {
            // Uses the COMPLETE type and passes empty link text and an empty URL, whereas the
            // failure dialog passes the transfer guide link.
            var controller = new RenveLor.Mac.Views.Windows.MessageDialogController(new MessageData(MessageDialogType.COMPLETE, Resources.Strings.Resources.TEXT_TRANSER_SUCCESS_BODY1, Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_BODY), Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_TITLE, "", "");
            ShowWindow(controller.Window, onlyOnMainWindow: true);
        }

        public void ShowTransferFailDialog(TransferFailType type = TransferFailType.INFORMATION_ON_FCM_FILE)
        {
            TransferFailDialogViewModel vm = new TransferFailDialogViewModel(this, type);
            // The title and body come from a TransferFailDialogViewModel built for the given
            // failure type, which defaults to INFORMATION_ON_FCM_FILE; here that view model serves
            // only as a source of text.
            var controller = new RenveLor.Mac.Views.Windows.MessageDialogController(new MessageData(MessageDialogType.ERROR, vm.TitleText, vm.BodyText), Resources.Strings.Resources.LABEL_TRANSFER_FAIL_TITLE, vm.TransferGuideLinkText, URLUtil.GetTransferGuideURL());
            ShowWindow(controller.Window, onlyOnMainWindow: true);
        }


        #region ImageTraceDialog

        public bool ShowImageTraceDialog(string imageFilePath, CanvasViewModel canvasViewModel)
        {
            // The three overloads differ only in the image source given to the view model. The
            // return value is read before the using block runs Dispose, so the caller still gets
            // IsCloseParentDialog.
            using (ImageTraceDialogViewModel vm = new ImageTraceDialogViewModel(this, imageFilePath, canvasViewModel))
            {
                ShowWindow(vm, Resources.Strings.Resources.TITLE_IMAGE_TRACE);
                return vm.IsCloseParentDialog;
            }
        }

        public bool ShowImageTraceDialog(ScanData scanData, CanvasViewModel canvasViewModel)
        {
            using (ImageTraceDialogViewModel vm = new ImageTraceDialogViewModel(this, scanData, canvasViewModel))
            {
                ShowWindow(vm, Resources.Strings.Resources.TITLE_IMAGE_TRACE);
                return vm.IsCloseParentDialog;
            }
        }

        public bool ShowImageTraceDialog(ScanCanvas.IFreeForm freeForm, CanvasViewModel canvasViewModel)
        {
            using (ImageTraceDialogViewModel vm = new ImageTraceDialogViewModel(this, freeForm, canvasViewModel))
            {
                ShowWindow(vm, Resources.Strings.Resources.TITLE_IMAGE_TRACE);
                return vm.IsCloseParentDialog;
            }
        }

        public void ShowImageTraceFileSelectDialog(CanvasViewModel canvasViewModel)
        {
            var vm = new ImageTraceFileSelectDialogViewModel(this, canvasViewModel);
            ShowWindow(vm, Resources.Strings.Resources.TITLE_IMAGE_TRACE);
        }

        #endregion

        public void ShowLanguageSettingDialog()
        {
            LanguageSettingDialogViewModel vm = new LanguageSettingDialogViewModel(this);
            ShowWindow(vm, Resources.Strings.Resources.TITLE_LANGUAGE_SETTING, MainWindow);
        }

        /// <summary>
        /// This method and every dialog method after it are empty on Mac, so calling them has no
        /// effect.
        /// </summary>
        public void ShowWeedingBoxDialog(CanvasViewModel canvasViewModel)
        {
        }


        public void ShowRhinestoneCountDialog(CanvasViewModel canvasViewModel, RhinestoneViewModel rhinestoneViewModel)
        {
        }


        public void ShowStickerDialog()
        {
        }

        // sticker
        public void ShowStickerAddDialog(Core.ViewModels.Sticker.StickerCanvasViewModel viewModel)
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


    /// <summary>
    /// One class stands in for five services. Every member does nothing, except ShowColorPicker.
    /// </summary>
    public class EmptyService : IColorPickerService, IApplicationService, IDockFloatWindowService, IGoogleAnalyticsService, Core.Services.IMacTreeService
    {
        public void CloseFloatWindow(MvvmCross.Core.ViewModels.MvxViewModel vm)
        {
        }

        public void Restart()
        {
        }

        public bool ShowColorPicker(out uint valueARGB, uint initialARGB)
        {
            // Throws instead of returning false, so any caller that reaches it gets a
            // NotSupportedException rather than a result.
            throw new NotSupportedException();
        }

        public void ShowFloatWindow(MvvmCross.Core.ViewModels.MvxViewModel vm, double height, double width)
        {
        }

        /// <summary>
        /// The three tracking calls are dropped here, whereas GoogleAnalyticsService in this
        /// project sends them.
        /// </summary>
        public void TrackEvent(string category, string action, string label, int value = 1)
        {
        }

        public void TrackView(string view)
        {
        }

        public void TrackException(string description, bool isFatal = false)
        {
        }

        /// <summary>
        /// All six layer-tree change notifications are ignored, so nothing on this path reacts to
        /// layer edits.
        /// </summary>
        public void AddChild(Core.DisplayObjects.LayerDisplayObject addedObject, Core.DisplayObjects.LayerDisplayObject targetContainer, TORMENEX.Core.Model.ItemInsertionPoint itemInsertionPoint = TORMENEX.Core.Model.ItemInsertionPoint.Top)
        { }

        public void AddSibling(Core.DisplayObjects.LayerDisplayObject addedObject, Core.DisplayObjects.LayerDisplayObject target, TORMENEX.Core.Model.ItemInsertionPosition isInsertAfter)
        { }

        public void Remove(Core.DisplayObjects.LayerDisplayObject removedObject)
        { }

        public void Remove(IList<Core.DisplayObjects.LayerDisplayObject> removedObject)
        { }

        public void AddChildren(IList<Core.DisplayObjects.LayerDisplayObject> addedObject, Core.DisplayObjects.LayerDisplayObject targetContainer, TORMENEX.Core.Model.ItemInsertionPoint itemInsertionPoint = TORMENEX.Core.Model.ItemInsertionPoint.Top)
        { }

        public void AddSiblings(IList<Core.DisplayObjects.LayerDisplayObject> addedObject, Core.DisplayObjects.LayerDisplayObject target, TORMENEX.Core.Model.ItemInsertionPosition isInsertAfter)
        { }
    }
}
