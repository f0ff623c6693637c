/*
 * Shows and updates a single shared progress indicator window, and runs work either on the thread
 * pool or inline.
 */
using System;
using RenveLor.Core.Services;
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views;
using RenveLor.Mac.Views.Windows;
using System.Threading.Tasks;
using RenveLor.Core.Utils;

namespace RenveLor.Mac.Services
{
    public class IndicatorDialogService : DialogServiceBase, IIndicatorDialogService, IWindowService
    {
        private static IndicatorWindowController controller
        {
            get
            {
                return IndicatorWindowController.Instance;
            }
        }

        public void Show(string message)
        {
            controller.ViewModel = new IndicatorDialogViewModel(message, true, null, null);
            // Not released on close because the shared controller's window is reused, and not
            // tracked for analytics.
            ShowWindow(controller.Window, null, false, false);
        }
        public async void Show(string message, Action action)
        {
            // Being async void, this returns at the first await, and the caller cannot wait for
            // the action to finish.
            await Task.Run(action);
        }

        public void ShowSynchronously(string message, Action action)
        {
            action();
        }

        public void UpdateMessage(string message)
        {
            var viewModel = controller.ViewModel;
            viewModel.Message = message;
        }
    }
}
