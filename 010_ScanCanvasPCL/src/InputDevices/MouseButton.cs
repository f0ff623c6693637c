/*
 * None is 0 and the default; Left is 1.
 */
namespace ScanCanvas.InputDevices
{
	public enum MouseButton
	{
		None,
		Left,
		Middle,
		Right,
		XButton1,
		XButton2,
		Gesture
	}
}
