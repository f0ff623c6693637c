/*
 * Shows message dialogs through the window service base and records in a static flag whether the
 * last message shown was an error. ShowError looks up the text for an error code and shows it as
 * an error dialog with only an OK button.
 */
using RenveLor.Core.Services;
using RenveLor.Wpf.Services;
using RenveLor.Wpf.Views;
using System;
using System.Collections.Generic;
using System.Windows;

namespace RenveLor.Plugin.Wpf.Services
{
	public class MessageDialogService : WindowServiceBase, IMessageDialogService
	{
		public static bool HasError = false;
		public void Show(MessageData messageData)
		{
			var view = new MessageDialogView();
			var viewModel = new RenveLor.Core.ViewModels.MessageDialogViewModel(this, messageData);
			this.ShowWindow(view, viewModel, false);

			// The flag is set after ShowWindow returns, and any non-error message resets it to
			// false.
			HasError = messageData.Type == MessageDialogType.Error;
		}

		public void ShowError(RenveLor.Core.Models.ErrorCode code)
		{
			this.Show(new MessageData(MessageDialogType.Error,
				RenveLor.Resources.Strings.Resources.MESSAGE_TITLE_ERROR,
				RenveLor.Core.Models.CanvasWorkspaceError.Instance.GetMessage(code),
				new List<ButtonType>()
				{
					ButtonType.OK
				}));
		}

        public void ShowMultiLine(MessageData messageData)
        {
        }
	}
}
