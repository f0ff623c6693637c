/*
 * Defines the shared behaviour of the frame parts that move a selected object. Each mouse button
 * event first checks that the select tool is active, then wraps the WPF event into a move-area
 * argument object and passes it to the owning selection frame. Entering and leaving the area
 * update the selection manager's FrameOn state and set or clear the move cursor for this path.
 * Visibility is forced off whenever the object's manager is a mat manager. Derived classes set
 * Path, styling and geometry in their own Init, which runs after this constructor.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Vm;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using ScanCanvas.InputDevices;
using MouseDevice = ScanCanvas.InputDevices.MouseDevice;

namespace ScanCanvas.Selection {
    /// <summary>
    /// Path is never set here, so it stays null until the derived constructor's Init assigns it
    /// after this base constructor has returned.
    /// </summary>
    public abstract class UISelectionMoveArea : PathVm {
        public Path Path { get; protected set; }

        /// <summary>
        /// Every assignment passes through CheckIsVisible, so callers cannot show this area while
        /// the mat-manager condition holds.
        /// </summary>
        public override bool IsVisible {
            get => base.IsVisible;
            set => base.IsVisible = CheckIsVisible(value);
        }

        /// <summary>
        /// While SCObject is still null the requested value is returned unchanged; once it is set,
        /// an IsMatManager manager turns any true into false.
        /// </summary>
        private bool CheckIsVisible(bool value) {
            if (this.SCObject != null) {
                if (SCObject.Manager.IsMatManager) {
                    value = false;
                }
            }
            return value;
        }

        private BaseSelectionFrame frame;
        private IScanCanvasObject SCObject;

        public UISelectionMoveArea(Path path, BaseSelectionFrame selectionFrame, IScanCanvasObject scobject) : base() {
            this.frame = selectionFrame;
            this.SCObject = scobject;
            
            // Left press starts the move: the frame gets the converted arguments before the cursor
            // changes, and marking the event handled keeps it from reaching elements underneath.
            MouseLeftButtonDown += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnMoveAreaMouseDown(sender, this.CreateArgs(e));
                SetCursor(true);
                e.Handled = true;
            };
            // Left release only swallows the event while the select tool is active; the frame is
            // not told about it here.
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
                frame.OnMoveAreaMouseRightButtonDown(sender, this.CreateArgs(e));
                e.Handled = true;
            };
            MouseRightButtonUp += (sender, e) => {
                if (this.SCObject.Manager.ToolManager.ToolIsSelect == false) {
                    return;
                }
                frame.OnMoveAreaMouseRightButtonUp(sender, this.CreateArgs(e));
                e.Handled = true;
            };
            
            // Enter and leave are not gated on the tool, so FrameOn and the per-path cursor follow
            // the pointer with any tool.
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
            // Handling every move event stops it from bubbling past this area, whatever tool is
            // active.
            MouseMove += (sender, e) => {
                e.Handled = true;
            };
            // Applied at the end of the constructor so SCObject is already set when the check
            // runs.
            this.IsVisible = CheckIsVisible(true);
        }

        /// <summary>
        /// With global true, as on mouse down, the device-wide Cursor is set as well as the cursor
        /// assigned to this path.
        /// </summary>
        private void SetCursor(bool global) {
            
            if (global) {
                Global.InputDevices.Mouse.Cursor = CursorTypes.Move;
            }
            Global.InputDevices.Mouse.UserCursor.Assign( CursorTypes.Move, this.Path);
        }

        /// <summary>
        /// Resets both the device-wide cursor and the per-path assignment, undoing either form of
        /// SetCursor.
        /// </summary>
        private void ClearCursor() {
            Global.InputDevices.Mouse.Cursor = CursorTypes.None;
            Global.InputDevices.Mouse.UserCursor.Unassign(this.Path);
        }

        /// <summary>
        /// MouseDevice.SetMouseArgsProperties fills the new arguments from the WPF event, using
        /// this.Path as the reference element.
        /// </summary>
        private SCSelectionFrameMoveAreaMouseEventArgs CreateArgs(MouseEventArgs e) {
            var args = new SCSelectionFrameMoveAreaMouseEventArgs(this.SCObject);
            MouseDevice.SetMouseArgsProperties(this.SCObject.Manager, args, this.Path, e);
            return args;
        }

    }
}
