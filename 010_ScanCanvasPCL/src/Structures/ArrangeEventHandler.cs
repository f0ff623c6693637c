/*
 * Three sender-and-args delegates for the done, processed-form and progress arrange events.
 */
namespace ScanCanvas.Structures
{
	public delegate void ArrangeExecuteDoneEventHandler(object sender, ArrangeExecuteDoneEventArgs e);
	public delegate void ArrangeProcessedFormEventHandler(object sender, ArrangeProcessedFormEventArgs e);
	public delegate void ArrangeProgressEventHandler(object sender, ArrangeProgressEventArgs e);
}
