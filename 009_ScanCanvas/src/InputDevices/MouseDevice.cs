/*
 * Adapts WPF mouse state to the program's own cursor, button and position types. RawCursor
 * resolves the effective cursor in three steps: the global override, then the element directly
 * under the pointer, then the cursor type of the SCUIElement that wraps it. Setting RawCursor
 * replaces the global override. SetMouseArgsProperties fills an SCMouseEventArgs with the changed
 * button and its state, plus positions relative to the window root, the given element, the
 * selection and root canvases, and the canvas back. Each instance owns its own UserCursor
 * registry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;
using static ScanCanvas.Global;
using Point = System.Windows.Point;

namespace ScanCanvas.InputDevices
{
    public class MouseDevice : IMouseDevice
    {
        public static Cursor RawCursor
		{
			get
			{
				Cursor res = Mouse.OverrideCursor;
                if (res == null)
                {
                    FrameworkElement element = ElementAt;
                    // When nothing is under the pointer, the element is null and the result stays
                    // null.
                    res = element?.Cursor;
                    if (res == null)
                    {
                        SCUIElement elem = SCUIElement.FromUIElement(element);
                        if (elem != null) res = MouseCursorUtils.CursorTypeToCursor(elem.Cursor);
                    }
                }
                return res;
            }
            set
            {
                // Assigning null removes the override, so element cursors apply again.
                Mouse.OverrideCursor = value;
            }
        }

        public static FrameworkElement ElementAt
        {
            get
            {
                return Mouse.DirectlyOver as FrameworkElement;
            }
        }

        public CursorTypes Cursor
        {
            get
            {
                // Converts both ways through MouseCursorUtils, so the property only round-trips
                // cursors that the utility can map.
                return MouseCursorUtils.CursorToCursorType(RawCursor);
            }
            set
            {
                RawCursor = MouseCursorUtils.CursorTypeToCursor(value);
            }
        }

		public static SCMouseEventArgs CreateMouseArgs(IManager manager, IInputElement elem, MouseEventArgs e)
		{
			SCMouseEventArgs args = new SCMouseEventArgs();
			SetMouseArgsProperties(manager, args, elem, e);
			return args;
		}

        private static DoublePoint GetCanvasPos(IPanelWrapper canvas, MouseEventArgs e)
        {
            // Returns a default point when the canvas is null or is not a PanelWrapper.
            DoublePoint position = new DoublePoint();
            if (canvas != null)
            {
                PanelWrapper pw = canvas as PanelWrapper;
                if (pw != null)
                {
                    Point p = e.GetPosition(pw.Container);
                    position = new DoublePoint(p.X, p.Y);
                }
            }
            return position;
        }

		private static MouseButton WinToSCMouseButton(System.Windows.Input.MouseButton button)
		{
			switch (button)
			{
				case System.Windows.Input.MouseButton.Left:
					return MouseButton.Left;
				case System.Windows.Input.MouseButton.Middle:
					return MouseButton.Middle;
				case System.Windows.Input.MouseButton.Right:
					return MouseButton.Right;
				case System.Windows.Input.MouseButton.XButton1:
					return MouseButton.XButton1;
				case System.Windows.Input.MouseButton.XButton2:
					return MouseButton.XButton2;
				default:
					// Buttons outside the five known ones map to None.
					return MouseButton.None;
			}
		}

		private static void CheckMouseButton(SCMouseEventArgs args, MouseButtonEventArgs src,
			System.Windows.Input.MouseButton button)
		{
			// Only the check whose button equals ChangedButton writes anything, so after all five
			// checks the args describe just the changed button.
			if (src.ChangedButton == button)
			{
				args.Button = WinToSCMouseButton(button);
				if (src.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
				{
					args.ButtonState = MouseButtonState.Pressed;
				}
				else
				{
					args.ButtonState = MouseButtonState.Released;
				}
			}
		}

		public static void SetMouseArgsProperties(IManager manager, SCMouseEventArgs args, IInputElement elem, MouseEventArgs e)
		{
			// Starting from None means plain move events report no button.
			args.Button = MouseButton.None;

			MouseButtonEventArgs mbea = e as MouseButtonEventArgs;
			if (mbea != null)
			{
				CheckMouseButton(args, mbea, System.Windows.Input.MouseButton.Left);
				CheckMouseButton(args, mbea, System.Windows.Input.MouseButton.Middle);
				CheckMouseButton(args, mbea, System.Windows.Input.MouseButton.Right);
				CheckMouseButton(args, mbea, System.Windows.Input.MouseButton.XButton1);
				CheckMouseButton(args, mbea, System.Windows.Input.MouseButton.XButton2);
			}

			// GetPosition(null) measures from the root of the window.
			Point p = e.GetPosition(null);
			args.GlobalPosition = new DoublePoint(p.X, p.Y);
			// Without an element, LocalPosition repeats the global position.
			if (elem != null)
				p = e.GetPosition(elem);
			args.LocalPosition = new DoublePoint(p.X, p.Y);
			// A null manager yields default positions for both canvases through GetCanvasPos.
			args.SelectPosition = GetCanvasPos(manager?.CanvasManager.CanvasSelect, e);
            args.RootPosition = GetCanvasPos(manager?.CanvasManager.CanvasRoot, e);
            CanvasBack back = manager?.CanvasManager.CanvasBack as CanvasBack;
            // When there is no CanvasBack, CanvasPosition is not written at all.
            if (back != null)
            {
                p = e.GetPosition(back.Back);
                args.CanvasPosition = new DoublePoint(p.X, p.Y);
            }
		}

        public IUserCursor UserCursor { get; set; }

        public MouseDevice()
        {
            UserCursor = new UserCursor();
        }

        public object ObjectAt
        {
            get
            {
                return ElementAt;
            }
        }

        public DoublePoint GetPosition()
        {
            // Uses the same window-root basis as GlobalPosition.
            Point mp = Mouse.GetPosition(null);
            return new DoublePoint(mp.X, mp.Y);
        }
    }
}
