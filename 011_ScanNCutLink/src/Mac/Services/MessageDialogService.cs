/*
 * Shows message dialogs as windows. Show builds a MessageDialogController from the message data
 * and passes its window to ShowWindow; ShowError hands the work to an extension helper.
 */
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Mac.Views.Windows;
using AppKit;

namespace RenveLor.Mac.Services
{
	public class MessageDialogService : DialogServiceBase, IMessageDialogService 
	{
		#region IMessageDialogService implementation

		/// <summary>
		/// Holds only the latest controller; each Show call replaces it.
		/// </summary>
		MessageDialogController controller;

		public void Show(MessageData messageData)
		{
			controller = new MessageDialogController (messageData);
			ShowWindow ((NSWindow)controller.Window, null, true, false);
		}

		public void ShowError (ErrorCode code)
		{
			MessageDialogServiceExtension.ShowError (this, code);
		}

		public void ShowMultiLine (MessageData messageData)
		{
			
		}

		#endregion
	}
}
