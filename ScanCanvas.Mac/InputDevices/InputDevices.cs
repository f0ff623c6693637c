/*
 * Adapts AppKit input to the engine's keyboard and mouse interfaces. Modifier keys are read live
 * from AppKit's current flags, with Command standing in for the engine's Control, and a local
 * monitor can report their changes. Mouse state lives in static fields shared by every
 * MouseDevice: each event passed to Redirect or SetMouseArgsProperties records its view and window
 * location, which GetPosition, LocationIn and hit testing read later, and a captured view receives
 * drags and releases from other views. Cursors map between engine types and AppKit cursors, and
 * tools can register their own by name.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using Foundation;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;

namespace ScanCanvas.InputDevices
{
    /// <summary>
    /// 入力デバイス（Mac）
    /// </summary>
    public class InputDevices : IInputDevices
    {
        public IKeyboardDevice Keyboard { get; private set; }

        public IMouseDevice Mouse { get; private set; }

        public InputDevices()
        {
            Keyboard = new KeyboardDevice();
            Mouse = new MouseDevice();
        }
    }

    /// <summary>
    /// キーボード。Mac の Command キーがエンジンの Control、Control キーは RawControl
    /// </summary>
    public class KeyboardDevice : IKeyboardDevice
    {
        /// <summary>
        /// Non-null while watching, so a second start is refused until EndWatchModifierKeys.
        /// </summary>
        private NSObject mMonitor;

        private static NSEventModifierMask Modifiers => NSEvent.CurrentModifierFlags;

        public bool Shift => (Modifiers & NSEventModifierMask.ShiftKeyMask) != 0;

        public bool Control => Command;

        public bool Alt => (Modifiers & NSEventModifierMask.AlternateKeyMask) != 0;

        public bool Command => (Modifiers & NSEventModifierMask.CommandKeyMask) != 0;

        public bool RawControl => (Modifiers & NSEventModifierMask.ControlKeyMask) != 0;

        public bool StartWatchModifierKeys(Action callback)
        {
            if (mMonitor != null)
            {
                return false;
            }
            mMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.FlagsChanged, e =>
            {
                callback?.Invoke();
                // Returning the event passes it on unchanged to its normal handling.
                return e;
            });
            return true;
        }

        public void EndWatchModifierKeys()
        {
            if (mMonitor != null)
            {
                NSEvent.RemoveMonitor(mMonitor);
                mMonitor = null;
            }
        }
    }

    /// <summary>
    /// マウス。ビューの NSEvent からエンジンのマウスイベント引数を作り、キャプチャ中は移動・解放をキャプチャしたビューへ送る
    /// </summary>
    public class MouseDevice : IMouseDevice
    {
        private static NSView captured;
        /// <summary>
        /// Set while forwarding, so an event that reaches Redirect again during the forward is not
        /// sent round a second time.
        /// </summary>
        private static bool redirecting;
        private static NSView lastView;
        private static CGPoint lastLocation;

        public IUserCursor UserCursor { get; set; } = new UserCursor();

        public CursorTypes Cursor
        {
            // Reports User when a cursor is registered under CursorTypes.User; otherwise maps the
            // current AppKit cursor back by name.
            get { return UserCursor.GetCursor(CursorTypes.User) == null ? ToCursorType(NSCursor.CurrentCursor) : CursorTypes.User; }
            // None maps to null, so setting it leaves the current cursor as it is.
            set { ToNSCursor(value)?.Set(); }
        }

        public object ObjectAt => lastView;

        /// <summary>
        /// 最後のマウスの位置（ウィンドウの左上からの座標、GlobalPosition と同じ）
        /// </summary>
        public DoublePoint GetPosition()
        {
            var content = lastView?.Window?.ContentView;
            // AppKit window y grows upwards; it is flipped against the content height, so with
            // height 600, y = 100 becomes 500 from the top. Without a window the raw location is
            // returned.
            return content == null ? lastLocation.ToDoublePoint() : new DoublePoint((double)lastLocation.X, (double)(content.Frame.Height - lastLocation.Y));
        }

        /// <summary>
        /// 最後のマウスの位置（view の座標）
        /// </summary>
        internal static CGPoint LocationIn(NSView view) => view.ConvertPointFromView(lastLocation, null);

        internal static void Capture(NSView view)
        {
            captured = view;
        }

        internal static void Release(NSView view)
        {
            // A release from any other view is ignored, so only the capturing view ends the
            // capture.
            if (captured == view)
            {
                captured = null;
            }
        }

        /// <summary>
        /// キャプチャ中の移動・解放はキャプチャしたビューへ（そこから親へ流れる）
        /// </summary>
        internal static bool Redirect(NSView view, NSEvent e)
        {
            lastView = view;
            lastLocation = e.LocationInWindow;
            // Only left drags, left and right ups and plain moves are forwarded; downs go to the
            // view that received them.
            var moveOrUp = e.Type == NSEventType.LeftMouseDragged || e.Type == NSEventType.LeftMouseUp || e.Type == NSEventType.RightMouseUp || e.Type == NSEventType.MouseMoved;
            // False tells the calling view to handle the event itself; true means the captured
            // view has it.
            if (captured == null || captured == view || redirecting || !moveOrUp)
            {
                return false;
            }
            redirecting = true;
            try
            {
                switch (e.Type)
                {
                    case NSEventType.LeftMouseUp: captured.MouseUp(e); break;
                    case NSEventType.RightMouseUp: captured.RightMouseUp(e); break;
                    // Left drags and plain moves both arrive as MouseDragged.
                    default: captured.MouseDragged(e); break;
                }
            }
            finally
            {
                redirecting = false;
            }
            return true;
        }

        private static DoublePoint PositionIn(IPanelWrapper panel, CGPoint locationInWindow)
        {
            var view = (panel as PanelWrapper)?.View;
            // An empty point when the panel has no PanelWrapper view.
            return view == null ? new DoublePoint() : view.ConvertPointFromView(locationInWindow, null).ToDoublePoint();
        }

        public static SCMouseEventArgs CreateMouseArgs(IManager manager, NSView view, NSEvent e)
        {
            var args = new SCMouseEventArgs();
            SetMouseArgsProperties(manager, args, view, e);
            return args;
        }

        /// <summary>
        /// ボタン・状態と、各層の座標でのマウスの位置（WPF の e.GetPosition(element) にあたる）
        /// </summary>
        public static void SetMouseArgsProperties(IManager manager, SCMouseEventArgs args, NSView view, NSEvent e)
        {
            switch (e.Type)
            {
                case NSEventType.LeftMouseDown:
                case NSEventType.LeftMouseUp:
                    args.Button = MouseButton.Left;
                    args.ButtonState = e.Type == NSEventType.LeftMouseDown ? MouseButtonState.Pressed : MouseButtonState.Released;
                    break;
                case NSEventType.RightMouseDown:
                case NSEventType.RightMouseUp:
                    args.Button = MouseButton.Right;
                    args.ButtonState = e.Type == NSEventType.RightMouseDown ? MouseButtonState.Pressed : MouseButtonState.Released;
                    break;
                default:
                    // Other event types get no button, and ButtonState keeps whatever the args
                    // already held.
                    args.Button = MouseButton.None;
                    break;
            }
            var loc = e.LocationInWindow;
            lastView = view;
            // Recorded before GetPosition below, so GlobalPosition reflects this event.
            lastLocation = loc;
            args.GlobalPosition = Global.InputDevices.Mouse?.GetPosition() ?? loc.ToDoublePoint();
            args.LocalPosition = view.ConvertPointFromView(loc, null).ToDoublePoint();
            var canvas = manager?.CanvasManager;
            if (canvas != null)
            {
                args.SelectPosition = PositionIn(canvas.CanvasSelect, loc);
                args.RootPosition = PositionIn(canvas.CanvasRoot, loc);
                args.CanvasPosition = PositionIn(canvas.CanvasView, loc);
            }
        }

        internal static NSCursor ToNSCursor(CursorTypes type)
        {
            switch (type)
            {
                case CursorTypes.None: return null;
                case CursorTypes.Cross: return NSCursor.CrosshairCursor;
                case CursorTypes.IBeam: return NSCursor.IBeamCursor;
                case CursorTypes.No: return NSCursor.OperationNotAllowedCursor;
                case CursorTypes.Hand: return NSCursor.OpenHandCursor;
                case CursorTypes.Size:
                // Size and MovePoint share the closed hand, so the reverse mapping returns Size
                // for both.
                case CursorTypes.MovePoint: return NSCursor.ClosedHandCursor;
                case CursorTypes.AddPoint: return NSCursor.PointingHandCursor;
                default: return NSCursor.ArrowCursor;
            }
        }

        private static CursorTypes ToCursorType(NSCursor cursor)
        {
            // Unknown names and a null cursor give Arrow; MovePoint is never returned.
            switch (cursor?.Name)
            {
                case "crosshair": return CursorTypes.Cross;
                case "IBeam": return CursorTypes.IBeam;
                case "operationNotAllowed": return CursorTypes.No;
                case "openHand": return CursorTypes.Hand;
                case "closedHand": return CursorTypes.Size;
                case "pointingHand": return CursorTypes.AddPoint;
                default: return CursorTypes.Arrow;
            }
        }
    }

    /// <summary>
    /// ツールが登録する独自カーソル（名前 → NSCursor）
    /// </summary>
    public class UserCursor : IUserCursor
    {
        /// <summary>
        /// Keys are name.ToString(), so an enum value and its name as a string share an entry.
        /// </summary>
        private readonly Dictionary<string, object> mCursors = new Dictionary<string, object>();
        private readonly Dictionary<object, string> mAssigned = new Dictionary<object, string>();
        private string mGlobal;

        public bool Registered<T>(T name) => mCursors.ContainsKey(name.ToString());

        public bool Register<T>(T name, object cursor)
        {
            // Registering the same name again replaces the cursor; always returns true.
            mCursors[name.ToString()] = cursor;
            return true;
        }

        public bool Unregister<T>(T name) => mCursors.Remove(name.ToString());

        public bool Assign<T>(T name, object target, bool force = false)
        {
            var cursor = GetCursor(name);
            // Without a registered cursor this fails unless forced; when forced, a CursorTypes
            // name falls back to the built-in cursor.
            if (cursor == null && !force)
            {
                return false;
            }
            if (target != null)
            {
                mAssigned[target] = name.ToString();
            }
            (cursor as NSCursor ?? (name is CursorTypes ? MouseDevice.ToNSCursor((CursorTypes)(object)name) : null))?.Set();
            // True only when a registered cursor was found, so a forced fallback still reports
            // false.
            return cursor != null;
        }

        public void Unassign(object target)
        {
            if (target != null)
            {
                mAssigned.Remove(target);
            }
        }

        public void SetGlobal<T>(T name)
        {
            // The name is stored even when nothing is registered; the cursor changes only when a
            // registered NSCursor is found.
            mGlobal = name?.ToString();
            (GetCursor(name) as NSCursor)?.Set();
        }

        public object GetCursor<T>(T name)
        {
            object cursor;
            // A null name gives null.
            return name != null && mCursors.TryGetValue(name.ToString(), out cursor) ? cursor : null;
        }
    }
}
