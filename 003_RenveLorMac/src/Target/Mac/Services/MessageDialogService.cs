/*
 * Shows message dialogs on the Mac. Each Show builds a new controller for the given data, keeps it
 * in a field that the next call replaces, and opens its window through the base class.
 */
using RenveLor.Core.Services;
using RenveLor.Mac.Models;
using RenveLor.Mac.Views.Windows;
using RenveLor.Core;
using AppKit;
using RenveLor.Core.Models;

namespace RenveLor.Mac.Services
{
    public class MessageDialogService : DialogServiceBase, IMessageDialogService
    {
        MessageDialogController controller;

        public void Show(MessageData messageData)
        {
            controller = new MessageDialogController(messageData);
            ShowWindow(controller.Window, null, true, false);
        }

        public void ShowError(ErrorCode code)
        {
            MessageDialogServiceExtension.ShowError(this, code);
        }
    }
}
