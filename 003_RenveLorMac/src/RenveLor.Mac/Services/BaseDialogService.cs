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
            MainWindow parent = CheckCaller("MainMenuUtils") ? MainWindow : null;
            ShowWindow(viewModel, parent);
        }

        #region Public Methods

        public void ShowTransferSuccessDialog()
        {
            var body = new MessageData(MessageDialogType.TransferSuccess, Resources.Strings.Resources.TEXT_TRANSER_SUCCESS_BODY1, Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_BODY);

            var controller = new MessageDialogController(body, Resources.Strings.Resources.LABEL_TRANSFER_SUCCESS_TITLE, "", "");

            ShowWindow(controller.Window);
        }

        public void ShowTransferFailDialog(TransferFailType type = TransferFailType.default_)
        {
            TransferFailDialogViewModel vm = new TransferFailDialogViewModel(this, type);

            var body = new MessageData(MessageDialogType.TransferFail, vm.TitleText, vm.BodyText);

            var controller = new MessageDialogController(body, Resources.Strings.Resources.LABEL_TRANSFER_FAIL_TITLE, vm.TransferGuideLinkText, URLUtil.GetTransferGuideURL());

            ShowWindow(controller.Window);

        }
        #endregion

    }
}
