/*
 * Converts the platform-neutral CursorKind values into AppKit NSCursor objects and hands them to
 * the ScanCanvas cursor registries, either per tool state or under a caller-chosen key. Both
 * public methods go through the same getCursor mapping, so each cursor kind is mapped to an image
 * and hotspot in one place.
 */
using CoreGraphics;
using AppKit;
using ScanCanvas;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// Has no fields; each registration call asks getCursor for the cursor it stores.
    /// </summary>
    public class CursorService : ICursorService
    {
        /// <summary>
        /// Binds the cursor for cursorKind to the given tool state, so one tool can show a
        /// different cursor for each state value; state is passed through unchanged.
        /// </summary>
        public void RegisterToolModeCursor(IToolBase tool, int state, CursorKind cursorKind)
        {
            tool.RegistCursor(state, getCursor(cursorKind));
        }

        /// <summary>
        /// Registers the cursor in the global mouse UserCursor table under key, which may be of any
        /// type T, going through the ScanCanvas global input devices instead of a tool.
        /// </summary>
        public void RegisterUserCursor<T>(T key, CursorKind cursorKind)
        {
            ScanCanvas.Global.InputDevices.Mouse.UserCursor.Register(key, getCursor(cursorKind));
        }

        /// <summary>
        /// CursorKindをNSCursorに変換する。
        /// </summary>
        NSCursor getCursor(CursorKind kind)
        {
            // Image cursors are built as new NSCursor objects on every call, while Default, Text
            // and any unlisted kind return the shared system arrow or I-beam cursor. The CGPoint
            // is the hotspot, measured from the image's top-left corner: hand, resize-arrow and
            // rotate images share (16,16), while FreeHand (5,28) and the stroke kinds (6,28) put
            // the click point far down the left side of the image.
            switch (kind)
            {
                case CursorKind.Default:
                    return NSCursor.ArrowCursor;
                case CursorKind.Hand_Clicked:
                    return new NSCursor(NSImage.ImageNamed("cur_hand_clicked"), new CGPoint(16, 16));
                case CursorKind.Hand:
                    return new NSCursor(NSImage.ImageNamed("cur_hand"), new CGPoint(16, 16));
                case CursorKind.FreeHand:
                    return new NSCursor(NSImage.ImageNamed("cur_freehand"), new CGPoint(5, 28));
                case CursorKind.Path:
                    return new NSCursor(NSImage.ImageNamed("cur_path"), new CGPoint(5, 5));
                case CursorKind.PathRhinestone:
                    return new NSCursor(NSImage.ImageNamed("cur_path_rhinestone"), new CGPoint(3, 10));
                case CursorKind.Text:
                    return NSCursor.IBeamCursor;
                case CursorKind.SelectMove:
                    return new NSCursor(NSImage.ImageNamed("cur_select_move"), new CGPoint(3, 10));
                case CursorKind.SelectMoveControlPoint:
                    return new NSCursor(NSImage.ImageNamed("cur_select_move_point"), new CGPoint(8, 8));
                case CursorKind.ArrowNeSw:
                    return new NSCursor(NSImage.ImageNamed("cur_nesw"), new CGPoint(16, 16));
                case CursorKind.ArrowNwSe:
                    return new NSCursor(NSImage.ImageNamed("cur_nwse"), new CGPoint(16, 16));
                case CursorKind.ArrowN_S:
                    return new NSCursor(NSImage.ImageNamed("cur_ns"), new CGPoint(16, 16));
                case CursorKind.ArrowE_W:
                    return new NSCursor(NSImage.ImageNamed("cur_ew"), new CGPoint(16, 16));
                case CursorKind.Busy:
                    // Busy uses (0,0), the image's top-left corner, as its hotspot.
                    return new NSCursor(NSImage.ImageNamed("cur_busy"), new CGPoint(0, 0));
                case CursorKind.Rotate:
                    return new NSCursor(NSImage.ImageNamed("cur_rotate"), new CGPoint(16, 16));
                case CursorKind.ArrowTip:
                    return new NSCursor(NSImage.ImageNamed("cur_select"), new CGPoint(8, 8));
                case CursorKind.ZoomOut:
                    return new NSCursor(NSImage.ImageNamed("cur_zoom_out"), new CGPoint(14, 14));
                case CursorKind.ZoomIn:
                    return new NSCursor(NSImage.ImageNamed("cur_zoom_in"), new CGPoint(14, 14));
                case CursorKind.IncreaseStroke:
                    return new NSCursor(NSImage.ImageNamed("cur_stroke_increase"), new CGPoint(6, 28));
                case CursorKind.ReduceStroke:
                    return new NSCursor(NSImage.ImageNamed("cur_stroke_reduce"), new CGPoint(6, 28));
                case CursorKind.EraseStroke:
                    return new NSCursor(NSImage.ImageNamed("cur_stroke_erase"), new CGPoint(14, 14));
                // Any kind without its own case falls back to the system arrow, the same as
                // Default.
                default:
                    return NSCursor.ArrowCursor;
            }
        }
    }
}
