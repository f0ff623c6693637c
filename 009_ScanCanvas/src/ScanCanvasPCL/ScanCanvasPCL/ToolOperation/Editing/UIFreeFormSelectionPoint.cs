/*
 * Defines the handle markers drawn on a selected free-form figure. An abstract base binds a PathVm
 * to a WPF Path and wires its mouse events. Two subclasses give it a shape: a circle for start/end
 * points and a square for control points. Button events reach the element frame only while the
 * select tool is active, carrying positions converted to unscaled canvas coordinates. Hover events
 * set or clear a size-all cursor. Selection is stored in the stroke colour itself, so SetSelected
 * writes it and IsSelected reads it back.
 */
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using static ScanCanvas.Global;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using ScanCanvas.Vm;

namespace ScanCanvas.Selection
{
    internal static class ElementPointColor
    {
        internal static readonly long PATH_STROKE = 0xFF0000FFL;
        internal static readonly long FILL_STROKE = 0xFFFFFFFFL;
    }

    internal static class ControlPointColor
    {
        internal static readonly long PATH_STROKE = 0xFF0000FFL;
        internal static readonly long FILL_STROKE = 0xFFFFFFFFL;
    }

    /// <summary>
    /// Used for both stroke and fill when selected; IsSelected works only because this stroke
    /// differs from the normal strokes.
    /// </summary>
    internal static class SelectedColor
    {
        internal static readonly long PATH_STROKE = 0xFF00FFFFL;
        internal static readonly long FILL_STROKE = 0xFF00FFFFL;
    }

    public abstract class UIFreeFormElementPoint : ScanCanvas.UI.Figure.UIBaseFreeFormElementPoint
    {
        private UIFreeFormElementFrame frame;

        public Path Path { get; private set; }

        protected PathVm pathVM { get; }

        public override bool IsVisible { set { pathVM.IsVisible = value; } }

        public System.Windows.Media.Geometry Data { get { return pathVM.Data; } set { pathVM.Data = value; } }

        public override bool IsSelected
        {
            // Selection is inferred from the current stroke, so anything else that writes this
            // stroke value also changes what IsSelected reports.
            get { return pathVM.Stroke == SelectedColor.PATH_STROKE; }
        }

        /// <summary>
        /// NotSelected uses this element stroke for every subclass, so it replaces the stroke a
        /// control point set in its constructor.
        /// </summary>
        private static readonly long PathStroke = ElementPointColor.PATH_STROKE;
        internal static readonly long FillStroke = ElementPointColor.FILL_STROKE;

        internal IList<UIFreeFormBezierControlLine> Lines { get; } = new List<UIFreeFormBezierControlLine>();

        protected UIFreeFormElementPoint(
            Path path,
            UIFreeFormElementFrame elementFrame,
            IFreeForm form, PathSegmentCollection figure)
            : base(elementFrame, form, figure)
        {
            this.frame = elementFrame;
            Path = path;
            pathVM = new PathVm();
            pathVM.SnapsToDevicePixels = true;
            pathVM.Transparency = false;
            // Each handler marks the event handled so it does not bubble to elements beneath the
            // marker. Only a button press also sets the global cursor, keeping it during a drag.
            pathVM.MouseLeftButtonDown +=
                (sender, e) =>
                {
                    if (!FreeForm.Manager.ToolManager.ToolIsSelect) return;
                    elementFrame.OnPointMouseDown(sender, CreateArgs(e));
                    SetCursor(true);
                    e.Handled = true;
                };
            pathVM.MouseRightButtonDown +=
                (sender, e) =>
                {
                    if (!FreeForm.Manager.ToolManager.ToolIsSelect) return;
                    elementFrame.OnPointMouseRightButtonDown(sender, CreateArgs(e));
                    e.Handled = true;
                };
            pathVM.MouseRightButtonUp +=
                (sender, e) =>
                {
                    if (!FreeForm.Manager.ToolManager.ToolIsSelect) return;
                    elementFrame.OnPointMouseRightButtonUp(sender, CreateArgs(e));
                    e.Handled = true;
                };
            pathVM.MouseEnter +=
                (sender, e) =>
                {
                    SetCursor(false);
                };
            pathVM.MouseMove +=
                (sender, e) =>
                {
                    SetCursor(false);
                };
            pathVM.MouseLeave +=
                (sender, e) =>
                {
                    ClearCursor();
                };
            PathBinding.Bind(path, pathVM);
        }

        protected void Selected()
        {
            pathVM.Stroke = SelectedColor.PATH_STROKE;
            pathVM.Fill = SelectedColor.FILL_STROKE;
            pathVM.ZIndex = 1;
        }

        protected void NotSelected()
        {
            pathVM.Stroke = PathStroke;
            pathVM.Fill = FillStroke;
            pathVM.ZIndex = 0;
        }

        /// <summary>
        /// With global true the device cursor changes immediately; in every case SizeAll is also
        /// registered for this Path so hovering over it shows it.
        /// </summary>
        protected override void SetCursor(bool global)
        {
            if (global)
            {
                Global.InputDevices.Mouse.Cursor = CursorTypes.SizeAll;
            }
            Global.InputDevices.Mouse.UserCursor.Assign(CursorTypes.SizeAll,
                Path, false);
        }

        protected override void ClearCursor()
        {
            Global.InputDevices.Mouse.Cursor = CursorTypes.Default;
            Global.InputDevices.Mouse.UserCursor.Unassign(Path);
        }

        /// <summary>
        /// Builds the event args and measures the position against the top canvas, then divides by
        /// that canvas's scale to get unscaled coordinates; for example, a point of (200,100) at
        /// scale 2 gives LocalPosition (100,50).
        /// </summary>
        private SCElementPointMouseEventArgs CreateArgs(MouseEventArgs e)
        {
            var args = new SCElementPointMouseEventArgs(this.FreeForm, this);
            ScanCanvas.InputDevices.MouseDevice.SetMouseArgsProperties(null, args, this.Path, e);
            var topCanvasContainer = this.FreeForm.Manager.CanvasManager.CanvasTop;
            var point = e.GetPosition(((ScanCanvas.Canvas.TopCanvasContainer)(topCanvasContainer)).Container);
            var scale = ((ScanCanvas.IPanelWrapper)(topCanvasContainer)).Scale;
            args.LocalPosition = new DoublePoint(point.X / scale, point.Y / scale);
            return args;
        }

        internal DoublePoint Point
        {
            // Uses the first entry of Segments.Points, so a point needs at least one, rotated
            // around the frame centre by the figure angle to match what is drawn.
            get
            {
                var center = FreeForm.ObjFrame.GetCenterPoint();
                return Segments.Points[0].GetRotatedPoint(center, FreeForm.Angle);
            }
        }

        /// <summary>
        /// Offsets the rotated point by the canvas view position, then scales it; for example,
        /// Point (10,20), view (5,5) and scale 2 give (30,50).
        /// </summary>
        internal System.Windows.Point GetWindowsPoint(double canvasScale)
        {
            var point = this.Point;
            var win = FreeForm.Manager.CanvasManager.CanvasView.Pos;
            point.X += win.X;
            point.Y += win.Y;
            return new System.Windows.Point(point.X * canvasScale, point.Y * canvasScale);
        }

        public override void SetSelected(bool isSelected)
        {
            if (isSelected) Selected();
            else NotSelected();
        }

        public override void Update()
        {
            // Asks the shared frame to refresh only this point instead of every point.
            frame.Update(new IUIFreeFormElementPoint[] { this });
        }

        public override IFreeFormSegment GetSelectionSegment()
        {
            // Returns the segment of the first relation that is a made point or any kind of
            // control point. Other kinds are skipped, and null means no relation qualified.
            foreach (FreeFormPointRelation rel in Segments)
            {
                switch (rel.Kind)
                {
                    case FreeFormPointRelation.PointKind.Make:
                    case FreeFormPointRelation.PointKind.StartControl:
                    case FreeFormPointRelation.PointKind.EndControl:
                    case FreeFormPointRelation.PointKind.HybirdControl:
                        return rel.Segment;
                    default:
                        break;
                }
            }
            return null;
        }
    }

    public class UIFreeFormElementStartEndPoint : UIFreeFormElementPoint
    {
        private const int BorderWidth = 2;
        private const int BorderSize = 4;
        public UIFreeFormElementStartEndPoint(Path path, UIFreeFormElementFrame elementFrame, IFreeForm form, PathSegmentCollection figure) :
            base(path, elementFrame, form, figure)
        {
            // The circle is BorderWidth*3 on each side, so 6 by 6 with a stroke of 2. NotSelected
            // runs last to apply the unselected stroke, fill and ZIndex 0.
            pathVM.StrokeThickness = 2;
            pathVM.StrokeThicknessExpand = 10;
            var g = new System.Windows.Media.EllipseGeometry(new System.Windows.Rect(0, 0, BorderWidth * 3, BorderWidth * 3));
            pathVM.Data = (g);
            pathVM.Fill = ElementPointColor.FILL_STROKE;
            NotSelected();
        }
    }

    public class UIFreeFormElementConrtolPoint : UIFreeFormElementPoint
    {
        public const int BorderWidth = 1;
        public const int BorderSize = 4;
        //ベジエ線(ポリライン)が制御点と始点終点の対なので、それを保存する
        //どっちかがドラッグされたとき用にもつ。
        public UIFreeFormElementStartEndPoint StartEndPoint { get; set; }
        public UIFreeFormElementConrtolPoint(Path path, UIFreeFormElementFrame elementFrame, IFreeForm form, PathSegmentCollection figure)
            : base(path, elementFrame, form, figure)
        {
            // Drawn as a 6 by 6 square. The ControlPointColor stroke is overwritten by NotSelected
            // straight after with ElementPointColor's stroke, which holds the same value.
            pathVM.StrokeThickness = 1;
            pathVM.StrokeThicknessExpand = 10;
            var g = new System.Windows.Media.RectangleGeometry(new System.Windows.Rect(0, 0, 6, 6));
            pathVM.Data = (g);
            pathVM.Fill = ControlPointColor.FILL_STROKE;
            pathVM.Stroke = ControlPointColor.PATH_STROKE;
            NotSelected();
        }
    }
}
