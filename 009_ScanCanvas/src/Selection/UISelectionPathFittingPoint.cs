/*
 * Draws a cross-shaped marker that can be placed at any point and angle along a path, and forwards
 * mouse presses on it to the selection frame. SetPositionAndAngle moves and rotates the marker by
 * replacing the geometry's transform, leaving the geometry itself fixed around the origin. Mouse
 * handlers work only with the select tool, while enter and leave always update FrameOn and the
 * move cursor. Unlike the move areas, this marker has no visibility override.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Transform = System.Windows.Media.Transform;
using TransformGroup = System.Windows.Media.TransformGroup;
using RotateTransform = System.Windows.Media.RotateTransform;
using TranslateTransform = System.Windows.Media.TranslateTransform;

namespace ScanCanvas.Selection {
    public class UISelectionPathFittingPoint : PathVm {
        private const long BorderColor = 0x_ff00_00ff;
        private const long FillColor = 0x_ff_ff_ff_ff;

        public const int BorderWidth = 2;
        public const int BorderSize = 8;

        public Path Path { get; private set; }

        /// <summary>
        /// A null info moves the marker by -1000 on both axes instead of hiding it; otherwise any
        /// earlier transform is replaced.
        /// </summary>
        public void SetPositionAndAngle(Tuple<Point, Angle> info) {
            if (info == null) {
                this.Data.Transform = new TranslateTransform( -1000, -1000);
                return;
            }
            var data = this.Data;
            // TransformGroup applies its children in order, so the cross rotates about its own
            // centre at the origin before it is moved. With 90 degrees and (20, 30), the
            // horizontal arm becomes vertical and both arms then cross at (20, 30).
            data.Transform = new TransformGroup() {
                Children = new TransformCollection(new Transform[] {
                    new RotateTransform(info.Item2.Degrees),
                    new TranslateTransform(info.Item1.X, info.Item1.Y),
                }),

            };
        }

        private BaseSelectionFrame frame;
        private IScanCanvasObject SCObject;

        public UISelectionPathFittingPoint(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject) : base() {
            this.SCObject = scobject;

            this.Init(path, selectionFrame);
        }

        /// <summary>
        /// Two rectangles of zero height and zero width form a cross ten units wide centred on (0,
        /// 0); only the stroke makes them visible.
        /// </summary>
        private void SetData() {
            this.Data = new GeometryGroup() {
                Children = new GeometryCollection(new RectangleGeometry[] {
                    new RectangleGeometry(new Rect(-5, 0, 10, 0)),
                    new RectangleGeometry(new Rect(0, -5, 0, 10)),
                })
            };
        }

        /// <summary>
        /// SCObject must already be set by the constructor, because the handlers added below read
        /// it on every event.
        /// </summary>
        private void Init(Path path, BaseSelectionFrame selectionFrame) {
            frame = selectionFrame;

            Stroke = BorderColor;
            StrokeThickness = BorderWidth;
            StrokeThicknessExpand = 6;
            Fill = FillColor;
            Transparency = false;
            SetData();
            SnapsToDevicePixels = true;

            PathBinding.Bind(path, this);

            this.Path = path;

            // Only the left press sets the global move cursor; the right button events just
            // forward converted arguments to the frame.
            MouseLeftButtonDown += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPathFittingPointMouseDown(sender, CreateArgs(e));
                SetCursor(true);
                e.Handled = true;
            };
            MouseRightButtonDown += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPathFittingPointMouseRightButtonDown(sender, CreateArgs(e));
                e.Handled = true;
            };
            MouseRightButtonUp += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnPathFittingPointMouseRightButtonUp(sender, CreateArgs(e));
                e.Handled = true;
            };
            MouseEnter += (sender, e) => {
                this.SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.FrameLineArea;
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
        /// With global true, as on mouse down, the device-wide Cursor is set as well as the cursor
        /// assigned to this path.
        /// </summary>
        private void SetCursor(bool global) {
            if (global) {
                Global.InputDevices.Mouse.Cursor = InputDevices.CursorTypes.Move;
            }
            Global.InputDevices.Mouse.UserCursor.Assign(InputDevices.CursorTypes.Move, this.Path);
        }

        private void ClearCursor() {
            Global.InputDevices.Mouse.Cursor = InputDevices.CursorTypes.None;
            Global.InputDevices.Mouse.UserCursor.Unassign(this.Path);
        }

        /// <summary>
        /// The arguments carry SCObject and are filled from the WPF event relative to this.Path.
        /// </summary>
        private SCSelectionFramePathFittingPointMouseEventArgs CreateArgs(MouseEventArgs e) {
            var args = new SCSelectionFramePathFittingPointMouseEventArgs(this.SCObject);
            InputDevices.MouseDevice.SetMouseArgsProperties(this.SCObject.Manager, args, this.Path, e);
            return args;
        }

    }
}
