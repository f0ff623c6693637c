/*
 * Sender-and-args delegate that carries SCCanvasEventArgs.
 */
namespace ScanCanvas.Structures
{
	public delegate void SCCanvasEventHandler(object sender, SCCanvasEventArgs e);
}
