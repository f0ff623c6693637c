/*
 * Sender-and-args delegate that carries SCMouseWheelEventArgs.
 */
namespace ScanCanvas.Structures
{
	public delegate void MouseWheelEventHandler(object sender, SCMouseWheelEventArgs e);
}
