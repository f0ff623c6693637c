/*
 * Exposes a settable cursor type, a user cursor, an ObjectAt value, and GetPosition returning a
 * DoublePoint.
 */
namespace ScanCanvas
{
    using InputDevices;
    using Structures;

    public interface IMouseDevice
    {
        CursorTypes Cursor { get; set; }
        IUserCursor UserCursor { get; }
        object ObjectAt { get; }

        DoublePoint GetPosition();
    }
}
