/*
 * Draws a resize handle at one corner or edge of the selection frame. Each handle carries a
 * PointPosition, which is passed to the frame with every mouse event and used to choose a cursor.
 * Button handlers act only with the select tool and mark events handled. Enter and leave set
 * FrameOn to FramePoint or None. As with the move areas, visibility is forced off when the
 * object's manager is a mat manager.
 */
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Canvas;
using ScanCanvas.Vm;
using ScanCanvas.Structures;
using ScanCanvas.InputDevices;
using MouseDevice = ScanCanvas.InputDevices.MouseDevice;
using Rect = System.Windows.Rect;

namespace ScanCanvas.Selection {
    public class UISelectionPoint : PathVm {
        private const long BorderColor		= 0x_ff00_00ff;
        private const long FillColor		= 0x_ff_ff_ff_ff;

        public const int BorderWidth		= 2;
        public const int BorderSize			= 6;

        /// <summary>
        /// The integer half of 6 is 3, so a centre of (100, 50) gives Rect(97, 47, 6, 6). The
        /// setter relies on Data being a RectangleGeometry.
        /// </summary>
        public System.Windows.Point Center {
            set {
                (Data as RectangleGeometry).Rect = new Rect( value.X - BorderSize / 2, value.Y - BorderSize / 2, BorderSize , BorderSize);
            }
        }

        public Path Path { get; private set; }
        
        /// <summary>
        /// Every assignment passes through CheckIsVisible, so callers cannot show the handle while
        /// the mat-manager condition holds.
        /// </summary>
        public override bool IsVisible {
            get => base.IsVisible;
            set => base.IsVisible = CheckIsVisible(value);
        }

        private bool CheckIsVisible(bool value) {
            if (this.SCObject != null) {
                if (SCObject.Manager.IsMatManager) {
                    value = false;
                }
            }
            return value;
        }

        private BaseSelectionFrame frame;
        private PointPosition position;
        private IScanCanvasObject SCObject;

        public UISelectionPoint(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject, PointPosition pointPosition) : base() {
            // Init runs before SCObject is assigned, which works because the handlers read
            // SCObject only when an event fires.
            this.Init(path, selectionFrame, pointPosition);
            this.SCObject = scobject;

            // The stored position is passed with every forwarded event, so the frame can tell
            // which handle was pressed.
            MouseLeftButtonDown += (sender, e) => {
                if(this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPointMouseDown(sender, CreateArgs(e, position));
                SetCursor(true);
                e.Handled = true;
            };
            MouseLeftButtonUp += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                e.Handled = true;
            };
            MouseRightButtonDown += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPointMouseRightButtonDown(sender, CreateArgs(e, position));
                e.Handled = true;
            };
            MouseRightButtonUp += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPointMouseRightButtonUp(sender, CreateArgs(e, position));
                e.Handled = true;
            };
            // FramePoint, rather than FrameLineArea, tells the selection manager the pointer is
            // over a handle; this is set whatever tool is active.
            MouseEnter += (sender, e) => {
                this.SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.FramePoint;
                this.SetCursor(false);
                e.Handled = true;
            };
            MouseLeave += (sender, e) => {
                this.SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.None;
                this.ClearCursor();
                e.Handled = true;
            };
            // Runs after SCObject is assigned, so the mat-manager check can take effect at
            // creation.
            this.IsVisible = CheckIsVisible(true);
        }

        private void Init(Path path, BaseSelectionFrame selectionFrame, PointPosition pointPosition) {
            this.frame = selectionFrame;
            this.position = pointPosition;
            this.Path = path;

            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            StrokeThicknessExpand = BorderSize;
            Fill = FillColor;
            Transparency = false;
            SetRectangleData(0, 0, BorderSize, BorderSize);
            SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);
        }

        /// <summary>
        /// The cursor depends on the object's current Angle and this handle's position, so a
        /// rotated selection gets a cursor that matches its rotated handle.
        /// </summary>
        private void SetCursor(bool global) {
            var cursorType = UISelectionFrameUtils.GetSelectionPointCursor(this.SCObject.Angle, this.position);
            if (global) {
                Global.InputDevices.Mouse.Cursor = cursorType;
            }
            Global.InputDevices.Mouse.UserCursor.Assign( cursorType, this.Path);
        }

        private void ClearCursor() {
            Global.InputDevices.Mouse.Cursor = CursorTypes.None;
            Global.InputDevices.Mouse.UserCursor.Unassign(this.Path);
        }

        /// <summary>
        /// Unlike the other frame parts, the arguments also carry the handle position given by the
        /// caller.
        /// </summary>
        private SCSelectionFramePointMouseEventArgs CreateArgs(MouseEventArgs e, PointPosition pos) {
            var args = new SCSelectionFramePointMouseEventArgs(this.SCObject, pos);
            MouseDevice.SetMouseArgsProperties(this.SCObject.Manager, args, this.Path, e);
            return args;
        }


    }
}
