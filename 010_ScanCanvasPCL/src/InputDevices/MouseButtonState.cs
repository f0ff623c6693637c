/*
 * Released is 0, so an unset value reads as Released.
 */
namespace ScanCanvas.InputDevices
{
    public enum MouseButtonState
    {
        Released,
        Pressed,
    }
}
