/*
 * Groups the mouse and keyboard devices behind one access point.
 */
namespace ScanCanvas
{
    public interface IInputDevices
    {
        IMouseDevice Mouse { get; }
        IKeyboardDevice Keyboard { get; }
    }
}
