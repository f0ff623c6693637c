/*
 * Sender-and-args delegate that carries SCElementLineMouseEventArgs.
 */
namespace ScanCanvas.Structures
{
	public delegate void SCElementLineMouseEventHandler(object sender, SCElementLineMouseEventArgs e);
}
