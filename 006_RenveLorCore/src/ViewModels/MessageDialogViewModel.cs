/*
 * Shows one MessageData in a dialog and turns a button press into that button's action, after
 * which the dialog is closed. MessageData is set only in the constructor. Every displayed property
 * reads straight through to it, so none of them raises a change notification.
 */
using System.Collections.Generic;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Core.ViewModels;
using TORMENEX.Core.Command;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// Represents a view model for the widget that dialog.
	/// </summary>
	public class MessageDialogViewModel : MvxViewModel
	{
		#region Constructors ------------

		/// <summary>
		/// Used only to dismiss the dialog after a button's action has run.
		/// </summary>
		private IMessageDialogService service;

		public MessageDialogViewModel(IMessageDialogService service, MessageData messageData)
		{
			this.service = service;
			MessageData = messageData;
		}

		public MessageData MessageData { get; private set; }

		#endregion

		#region Properties ---------------

		public MessageDialogType Type
		{
            get { return MessageData.Type; }
        }

		public string Title
		{
            get { return MessageData.Title; }
        }

		public string Message
		{
            get { return MessageData.Message; }
        }

		public string DetailMessage
		{
			get { return MessageData.DetailMessage; }
		}

		public List<MessageDialogButton> ButtonList
		{
            get { return MessageData.ButtonList; }
        }

		public string Image
		{
			get { return MessageData.Image; }
		}

		#endregion

		#region Commands ---------------
		private PropertyBindableCommand<MessageDialogButton> buttonSelectedCommand;
		public PropertyBindableCommand<MessageDialogButton> ButtonSelectedCommand
		{
			get
			{
				// The command is created on the first get and cached, so every binding shares one
				// instance. The pressed button's PressedAction runs before Dismiss, so the action
				// runs before the service closes the dialog.
				buttonSelectedCommand = buttonSelectedCommand ?? new PropertyBindableCommand<MessageDialogButton>(
					(button) =>
					{
						button.PressedAction.Invoke();
						service.Dismiss();
					});
				return buttonSelectedCommand;
			}
		}
		#endregion
	}
}
