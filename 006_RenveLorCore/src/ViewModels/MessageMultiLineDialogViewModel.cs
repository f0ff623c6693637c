using RenveLor.Core.Services;

namespace RenveLor.Core.ViewModels
{
	/// <summary>
	/// View model of the message dialog whose message may run over several lines (IMessageDialogService.ShowMultiLine).
	/// </summary>
	public class MessageMultiLineDialogViewModel : MessageDialogViewModel
	{
		/// <summary>
		/// Behaviour is entirely the base dialog's; only the type differs from
		/// MessageDialogViewModel.
		/// </summary>
		public MessageMultiLineDialogViewModel(IMessageDialogService service, MessageData messageData) : base(service, messageData)
		{
		}
	}
}
