/*
 * Shows an indicator window carrying a message, optionally paired with an action.
 * ShowSynchronously only runs the action, with no window. UpdateMessage changes the text of
 * whichever window the base class currently holds, provided that window is an indicator.
 */
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using RenveLor.Wpf.Services;
using RenveLor.Wpf.Views;
using System;
using System.Windows;

namespace RenveLor.Plugin.Wpf.Services
{
    public class IndicatorDialogService : WindowServiceBase, IIndicatorDialogService
    {
        public void Show(string message)
        {
            var view = new IndicatorDialogView();
            var viewModel = new IndicatorDialogViewModel(message);
            ShowWindow(view, viewModel, isTrackView: false);
        }

        public void Show(string message, Action action)
        {
            var view = new IndicatorDialogView();
            var viewModel = new IndicatorDialogViewModel(message, true, action, this);
            // The handler is attached before ShowWindow so that ContentRendered is caught when the
            // window first draws. The view model is told through ContentRenderedCommand.
            view.ContentRendered += (sender, e) => viewModel.ContentRenderedCommand.Execute();
            ShowWindow(view, viewModel, isTrackView: false);
        }

        public void ShowSynchronously(string message, Action action)
        {
            action();
        }

        public void UpdateMessage(string message)
        {
            // If window is null or its DataContext is a different view model, the message is left
            // unchanged.
            if (this.window?.DataContext is IndicatorDialogViewModel viewModel)
            {
                viewModel.Message = message;
            }
        }
    }
}
