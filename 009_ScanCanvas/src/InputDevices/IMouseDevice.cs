/*
 * Converts between WPF cursors and the program's `CursorTypes` in both directions. Each conversion
 * asks the mouse device's user cursor first and falls back to a fixed table of standard WPF
 * cursors. The two directions are not exact mirrors: an unknown cursor reads as `Default`,
 * `Default` converts back to null, and an unlisted type converts to `Cursors.Arrow`.
 */
using System.Windows;
using System.Windows.Input;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Tool;

namespace ScanCanvas.InputDevices
{
    public static class MouseCursorUtils
    {
        /// <summary>
        /// Re-read from `Global.InputDevices.Mouse` on each access and cast with `as`, so any other
        /// cursor object type gives null here.
        /// </summary>
        private static UserCursor UserCursor { get { return Global.InputDevices.Mouse.UserCursor as UserCursor; } }

        public static CursorTypes CursorToCursorType(Cursor cursor)
        {
            // The user mapping returns a nullable value, and any non-null result takes priority
            // over the built-in table below.
            var res = UserCursor.CursorToCursorType(cursor);
            if (res != null)
                return (CursorTypes)res;
            // These are reference comparisons against the shared `Cursors` instances. For example,
            // `Cursors.Arrow`, null, or any custom cursor matches nothing and falls through to
            // `Default`.
            if (cursor == Cursors.Cross)
                return CursorTypes.HandSelect;
            if (cursor == Cursors.IBeam)
                return CursorTypes.Text;
            if (cursor == Cursors.No)
                return CursorTypes.No;
            if (cursor == Cursors.SizeAll)
                return CursorTypes.Locked;
            if (cursor == Cursors.SizeNESW)
                return CursorTypes.ResizeNESW;
            if (cursor == Cursors.SizeNS)
                return CursorTypes.ResizeNS;
            if (cursor == Cursors.SizeNWSE)
                return CursorTypes.ResizeNWSE;
            if (cursor == Cursors.SizeWE)
                return CursorTypes.ResizeEW;
            if (cursor == Cursors.Wait)
                return CursorTypes.Wait;
            return CursorTypes.Default;
        }

        public static Cursor CursorTypeToCursor(CursorTypes type)
        {
            // A result that is not a WPF `Cursor` becomes null through `as` and falls back to the
            // switch.
            var cur = UserCursor.GetCursor(type) as Cursor;
            if (cur != null)
                return cur;

            switch (type)
            {
                case CursorTypes.Default:
                    // `Default` maps to null rather than Arrow, and `CursorToCursorType(null)`
                    // maps back to `Default` unless the user mapping claims null.
                    return null;
                case CursorTypes.HandSelect:
                    return Cursors.Cross;
                case CursorTypes.Text:
                    return Cursors.IBeam;
                case CursorTypes.No:
                    return Cursors.No;
                case CursorTypes.Locked:
                    return Cursors.SizeAll;
                case CursorTypes.ResizeNESW:
                    return Cursors.SizeNESW;
                case CursorTypes.ResizeNS:
                    return Cursors.SizeNS;
                case CursorTypes.ResizeNWSE:
                    return Cursors.SizeNWSE;
                case CursorTypes.ResizeEW:
                    return Cursors.SizeWE;
                case CursorTypes.Wait:
                    return Cursors.Wait;
                default:
                    // Enum values not listed here give Arrow, which converts back to `Default` in
                    // the other direction.
                    return Cursors.Arrow;
            }
        }
    }
}
