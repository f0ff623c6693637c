/*
 * Builds the macOS shapes used to edit the nodes of a free-form figure. UIFreeFormElementFrame
 * overrides the base frame's factory methods, so each node, control point, control line, selected
 * edge, edge hit area and add-point marker is one of the classes below. Parts yields Line, the
 * control lines, the points and AddPoint for layering. Every part owns one SCLShapeView. Update,
 * InnerUpdate or a property setter rebuilds that view's SKPath from the current coordinates.
 * FrameShapes.Route turns native mouse events on the view into new engine event arguments and
 * passes them to the base class handlers.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.UI.Figure;
using SkiaSharp;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 節点編集の枠（節点・制御点・制御線・辺・追加点）
    /// </summary>
    public class UIFreeFormElementFrame : UIBaseFreeFormElementFrame
    {
        public UIFreeFormElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvas) : base(freeForm, canvas)
        {
        }

        /// <summary>
        /// 層に置く図形（下から順）
        /// </summary>
        internal IEnumerable<INativeShapeOwner> Parts
        {
            get
            {
                // These casts succeed only because every factory below returns a class that
                // implements INativeShapeOwner. A part of any other type would make the
                // enumeration throw InvalidCastException when it reaches that part.
                yield return (INativeShapeOwner)Line;
                foreach (var line in ControlLines) yield return (INativeShapeOwner)line;
                foreach (var point in Points) yield return (INativeShapeOwner)point;
                yield return (INativeShapeOwner)AddPoint;
            }
        }

        /// <summary>
        /// Nodes and control points share ElementPoint and differ only in the last argument: false
        /// draws a square node and true draws a round control point.
        /// </summary>
        protected override IUIFreeFormElementStartEndPoint InitStartEndPoint(PathSegmentCollection figure) => new ElementPoint(this, FreeForm, figure, false);

        protected override IUIFreeFormElementControlPoint InitControlPoint(PathSegmentCollection figure) => new ElementPoint(this, FreeForm, figure, true);

        /// <summary>
        /// The control line joins a node to its control point, and ElementControlLine.Update
        /// redraws it between their current positions.
        /// </summary>
        protected override IUIFreeFormBezierControlLine InitControlLine(IUIFreeFormElementStartEndPoint end, IUIFreeFormElementControlPoint ctrl) => new ElementControlLine(end, ctrl);

        protected override IUIFreeFormSelectedLine InitSelectedLine(PathSegmentCollection figure, IFreeFormSegment segment) => new ElementSelectedLine(FreeForm.Manager.CanvasManager, figure, segment);

        protected override UIBaseFreeFormElementLines InitElementLine() => new ElementLines(this, FreeForm);

        protected override UIBaseFreeFormElementAddPoint InitElementAddPoint() => new ElementAddPoint();
    }

    /// <summary>
    /// 節点（四角）と制御点（丸）
    /// </summary>
    public class ElementPoint : UIBaseFreeFormElementPoint, IUIFreeFormElementStartEndPoint, IUIFreeFormElementControlPoint, INativeShapeOwner
    {
        /// <summary>
        /// This is both the side of a node square and the diameter of a control circle. A node at
        /// (10, 20) becomes the square from (7, 17) to (13, 23), and a control point there becomes
        /// a circle of radius 3 around it.
        /// </summary>
        private const double Size = 6;
        private readonly SCLShapeView mShape = FrameShapes.Create(PathStroke, FillStroke, 1);
        private readonly bool mIsControl;
        /// <summary>
        /// Selection is kept here because the shape itself only holds the colours that SetSelected
        /// derives from it.
        /// </summary>
        private bool mSelected;

        public ElementPoint(IUIFreeFormElementFrame frame, IFreeForm form, PathSegmentCollection figure, bool isControl) : base(frame, form, figure)
        {
            mIsControl = isControl;
            // Gives the small shape a hit width of 4 for mouse testing.
            mShape.HitWidth = 4;
            // No left-up handler is passed, so a left release on a point counts as consumed only
            // when the event arguments are already marked Handled. A new
            // SCElementPointMouseEventArgs is built for every event.
            FrameShapes.Route<SCElementPointMouseEventArgs>(mShape, () => FreeForm.Manager, () => new SCElementPointMouseEventArgs(FreeForm, this),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a));
        }

        public IUIFreeFormElementStartEndPoint StartEndPoint { get; set; }

        public object NativeShape => mShape;

        public override bool IsSelected => mSelected;

        public override bool IsVisible { set { mShape.Hidden = !value; } }

        /// <summary>
        /// Fill and stroke both switch between the SelectedColor pair and the normal pair. Calling
        /// this with the current state still reassigns both colours.
        /// </summary>
        public override void SetSelected(bool isSelected)
        {
            mSelected = isSelected;
            mShape.Fill = (isSelected ? SelectedColor.FILL_STROKE : FillStroke).ToNSColor();
            mShape.Stroke = (isSelected ? SelectedColor.PATH_STROKE : PathStroke).ToNSColor();
        }

        public override void Update()
        {
            var p = Point;
            if (mIsControl)
            {
                mShape.Path = FrameShapes.Circle(p, Size / 2);
            }
            else
            {
                mShape.Path = new Rect(p.X - Size / 2, p.Y - Size / 2, Size, Size).ToSKPath();
            }
        }

        /// <summary>
        /// The global flag is not consulted; every call shows the move-point cursor.
        /// </summary>
        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.MovePoint);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    public class ElementControlLine : UIBaseFreeFormBezierControlLine, INativeShapeOwner
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, null, BorderWidth);

        public ElementControlLine(IUIFreeFormElementStartEndPoint point1, IUIFreeFormElementControlPoint point2) : base(point1, point2)
        {
        }

        public object NativeShape => mShape;

        public override bool IsVisible { set { mShape.Hidden = !value; } }

        protected override long Stroke { set { mShape.Stroke = value.ToNSColor(); } }

        /// <summary>
        /// The path is rebuilt from scratch on every call as one straight segment, since the line's
        /// only state is its two endpoints.
        /// </summary>
        public override void Update()
        {
            var p1 = point1.Point;
            var p2 = point2.Point;
            var path = new SKPath();
            path.MoveTo((float)p1.X, (float)p1.Y);
            path.LineTo((float)p2.X, (float)p2.Y);
            mShape.Path = path;
        }
    }

    public class ElementSelectedLine : UIBaseFreeFormSelectedLine, INativeShapeOwner
    {
        /// <summary>
        /// Drawn at BorderWidth + 1, one unit wider than the control lines.
        /// </summary>
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, null, BorderWidth + 1);

        public ElementSelectedLine(ICanvasManager canvas, PathSegmentCollection figure, IFreeFormSegment segment) : base(canvas, figure, segment)
        {
        }

        public object NativeShape => mShape;

        protected override void InnerUpdate(PathGeometry geometry)
        {
            mShape.Path = geometry.ToSKPath();
        }
    }

    /// <summary>
    /// 図形の辺（見えない太い当たり判定。乗ると追加点を出す）
    /// </summary>
    public class ElementLines : UIBaseFreeFormElementLines, INativeShapeOwner
    {
        /// <summary>
        /// Built without FrameShapes.Create, so no stroke or fill colour is given. Only the
        /// StrokeThicknessExpand hit width makes the edge catchable.
        /// </summary>
        private readonly SCLShapeView mShape = new SCLShapeView { HitWidth = StrokeThicknessExpand };

        public ElementLines(UIBaseFreeFormElementFrame frame, IFreeForm form) : base(frame, form)
        {
            // Right-button events answer false and no left-up handler is given, so only a left
            // press reaches a base handler.
            FrameShapes.Route<SCElementLineMouseEventArgs>(mShape, () => FreeForm.Manager, () => new SCElementLineMouseEventArgs(FreeForm),
                a => OnMouseDown(this, a), a => false, a => false);
        }

        public object NativeShape => mShape;

        public override bool IsVisible { set { mShape.Hidden = !value; } }

        protected override void InnerUpdate(PathGeometry geometry)
        {
            mShape.Path = geometry.ToSKPath();
        }

        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.AddPoint);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    public class ElementAddPoint : UIBaseFreeFormElementAddPoint, INativeShapeOwner
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(PathStroke, FillStroke, BorderWidth);

        public ElementAddPoint()
        {
            mShape.Hidden = true;
        }

        public object NativeShape => mShape;

        public override bool IsVisible { set { mShape.Hidden = !value; } }

        /// <summary>
        /// The marker is a square of side 2 × BorderSize centred on the given point. With
        /// BorderSize 4 and centre (10, 10), it spans (6, 6) to (14, 14).
        /// </summary>
        public override DoublePoint Center { set { mShape.Path = new Rect(value.X - BorderSize, value.Y - BorderSize, BorderSize * 2, BorderSize * 2).ToSKPath(); } }
    }
}
