/*
 * Backs a dialog that sends a byte array, received at construction, to one of three FcmManager
 * paths: saving to a chosen file, a transfer, or a USB transfer. Each path first records an
 * analytics event. The dialog then closes through the supplied dialog service only when the
 * manager reports success, while the close command dismisses it unconditionally. The analytics and
 * message services are resolved from CDI in the constructor, so both must be registered before the
 * view model is built.
 */
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
    public class ExportFcmDialogViewModel : MvxViewModel
    {
        byte[] FcmData;
        IGoogleAnalyticsService gaService = null;
        IBaseDialogService dialogService = null;
        IMessageDialogService message = null;

        public ExportFcmDialogViewModel(IBaseDialogService service, byte[] fcmData)
        {
            this.FcmData = fcmData;
            this.dialogService = service;
            gaService = CDI.Resolve<IGoogleAnalyticsService>();
            message = CDI.Resolve<IMessageDialogService>();
        }

        PropertyBindableCommand exportCommand = null;
        public PropertyBindableCommand ExportCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance. When SelectAndSaveFile returns false, the dialog stays open.
                return exportCommand ?? (exportCommand = new PropertyBindableCommand(() =>
                {
                    this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_Export);
                    if (FcmManager.Instance.SelectAndSaveFile(FcmData))
                    {
                        dialogService.Dismiss();
                    }
                }));
            }
        }

        PropertyBindableCommand transferCommand = null;
        public PropertyBindableCommand TransferCommand
        {
            get
            {
                return transferCommand ?? (transferCommand = new PropertyBindableCommand(() =>
                {
                    this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_TransferFCM);
                    if (FcmManager.Instance.TransferFile(FcmData))
                    {
                        dialogService.Dismiss();
                    }
                }));
            }
        }

        PropertyBindableCommand transferUsbCommand = null;
        public PropertyBindableCommand TransferUsbCommand
        {
            get
            {
                return transferUsbCommand ?? (transferUsbCommand = new PropertyBindableCommand(() =>
                {
                    this.gaService.TrackEvent(GoogleAnalyticsConsts.GACategory_PC_Main, GoogleAnalyticsConsts.GAAction_TransferFCMviaUSB);
                    // The result is a pair. When Item1 is true, Item2 goes to the USB transfer
                    // error message and the dialog stays open; otherwise the dialog is dismissed.
                    var result = FcmManager.Instance.TransferUsbFile(this.FcmData);
                    if (result.Item1)
                    {
                        message.ShowUsbTransferError(result.Item2, TransferKind.FCM);
                    }
                    else
                    {
                        dialogService.Dismiss();
                    }
                }));
            }
        }

        PropertyBindableCommand closeCommand = null;
        public PropertyBindableCommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new PropertyBindableCommand(() =>
                {
                    dialogService.Dismiss();
                }));
            }
        }

        public bool ShouldEnableForTiling
        {
            get {
                // Always false, whatever the dialog's state.
                return false;
            }
        }

        public bool TransferUsbVisible
        {
            get
            {
                // The support service is resolved again on every read, so the answer is not cached
                // and reflects whatever service is registered at that moment.
                return CDI.Resolve<ISupportFunctionService>().IsTransferUsbSupported();
            }
        }
    }
}
