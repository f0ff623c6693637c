/*
 * Sender-and-args delegate that carries HistoryChangedEventArgs.
 */
namespace ScanCanvas.Structures
{
	public delegate void HistoryChangedEventHandler(object sender, HistoryChangedEventArgs e);
}
