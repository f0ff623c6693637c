namespace ScanCanvas.Messages
{
	/// <summary>
	/// Defines the receiver for messages.
	/// </summary>
	public delegate void ReceiverCallback(SCMessageBase msg);
}
