/*
 * Draws a round handle that rotates the selection. It forwards select-tool mouse presses to the
 * frame as rotation-point arguments and sets FrameOn to FrameRotationPoint while the pointer is
 * over it. Unlike the other handles, it shows a named rotate cursor instead of a CursorTypes
 * value.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using ScanCanvas.InputDevices;
using MouseDevice = ScanCanvas.InputDevices.MouseDevice;
using Point = System.Windows.Point;

namespace ScanCanvas.Selection {
    public class UISelectionRotationPoint : PathVm {
        private const long BorderColor =			0x_ff00_00ff;
        private const long FillColor =				0x_ff_ff_ff_ff;

        public const int BorderWidth =			2;
        public const int BorderSize =				8;

        public Path Path { get; private set; }

        /// <summary>
        /// The setter moves the ellipse centre and leaves its radii unchanged, relying on Data
        /// being an EllipseGeometry.
        /// </summary>
        public Point Center {
            set {
                (Data as EllipseGeometry).Center = value;
            }
        }

        private BaseSelectionFrame frame;
        private IScanCanvasObject SCObject;

        /// <summary>
        /// SCObject is assigned before Init, and the handlers attached there read it on every
        /// event.
        /// </summary>
        public UISelectionRotationPoint(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject) : base() {
            this.SCObject = scobject;

            this.Init(path, selectionFrame);
        }

        private void Init(Path path, BaseSelectionFrame selectionFrame) {
            frame = selectionFrame;
            
            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            StrokeThicknessExpand = 4;
            Fill = FillColor;
            Transparency = false;
            SetEllipseData(0, 0, BorderSize, BorderSize);
            SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);

            this.Path = path;
            
            // A left press tells the frame before the rotate cursor is set globally, and the event
            // is marked handled.
            MouseLeftButtonDown += (sender, e) => {
                if(this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnRotationPointMouseDown(sender, CreateArgs(e));
                SetCursor(true);
                e.Handled = true;
            };
            MouseRightButtonDown += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnRotationPointMouseRightButtonDown(sender, CreateArgs(e));
                e.Handled = true;
            };
            MouseRightButtonUp += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnRotationPointMouseRightButtonUp(sender, CreateArgs(e));
                e.Handled = true;
            };
            // Enter and leave are not gated on the tool, so FrameOn and the per-path cursor follow
            // the pointer with any tool.
            MouseEnter += (sender, e) => {
                this.SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.FrameRotationPoint;
                this.SetCursor(false);
                e.Handled = true;
            };
            MouseLeave += (sender, e) => {
                this.SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.None;
                this.ClearCursor();
                e.Handled = true;
            };
        }

        
        /// <summary>
        /// The rotate cursor is chosen by name through UserCursor: SetGlobal for the whole device
        /// on mouse down, and Assign for this path only on hover.
        /// </summary>
        private void SetCursor(bool global) {
            if (global) {
                Global.InputDevices.Mouse.UserCursor.SetGlobal<string>(UISelectionCursorNames.RotateCursor);
            }
            Global.InputDevices.Mouse.UserCursor.Assign<string>(UISelectionCursorNames.RotateCursor, this.Path);
        }

        /// <summary>
        /// Resets the device Cursor to None and removes the path assignment, which also clears a
        /// rotate cursor set through SetGlobal.
        /// </summary>
        private void ClearCursor() {
            Global.InputDevices.Mouse.Cursor = CursorTypes.None;
            Global.InputDevices.Mouse.UserCursor.Unassign(this.Path);
        }

        /// <summary>
        /// The arguments carry SCObject and are filled from the WPF event relative to this.Path.
        /// </summary>
        private SCSelectionFrameRotationPointMouseEventArgs CreateArgs(MouseEventArgs e) {
            var args = new SCSelectionFrameRotationPointMouseEventArgs(this.SCObject);
            MouseDevice.SetMouseArgsProperties(this.SCObject.Manager, args, this.Path, e);
            return args;
        }
    }
}
