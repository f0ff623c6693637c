/*
 * TopLeft is 0 and the default; ScreenCenter is 1.
 */
namespace ScanCanvas.InputDevices
{
	public enum ZoomOrigin
	{
		TopLeft,
		ScreenCenter,
	}
}
