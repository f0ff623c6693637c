/*
 * Builds the macOS shapes of the selection frame around a canvas object: its outline, an invisible
 * move band along it, a central move point, the rotation line and handle, eight resize handles and
 * a path-fitting handle. InitPath creates every part for the selected object, and Parts returns
 * them in layer order. FrameShapes holds the shared work: making an SCLShapeView from ARGB
 * colours, wiring its native mouse handler to engine event arguments and base handlers, drawing
 * circles and setting cursors. Each part class maps the base class's setters for visibility,
 * geometry, centre or transform onto its own shape's Hidden and Path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 選択枠（枠線・拡縮点・回転点・移動域・パス配置点）
    /// </summary>
    public class UISelectionFrame : UIBaseSelectionFrame
    {
        public UISelectionFrame(IScanCanvasObject scobject, ISelectionCanvasContainer canvasContainer)
            : base(scobject, canvasContainer)
        {
        }

        /// <summary>
        /// 層に置く図形（下から順）
        /// </summary>
        internal IEnumerable<INativeShapeOwner> Parts
        {
            get
            {
                // No casts are needed here, unlike the free-form frame, because these members'
                // declared types already convert to INativeShapeOwner.
                yield return Line;
                yield return MoveBorder;
                yield return MovePoint;
                yield return RotationLine;
                yield return RotationPoint;
                foreach (var point in Points.Values) yield return point;
                yield return PathFittingPoint;
            }
        }

        protected override void InitPath()
        {
            Line = new SelectionLine();
            MoveBorder = new SelectionMoveBorder(SCObject);
            MovePoint = new SelectionMovePoint(SCObject);
            RotationLine = new SelectionRotationLine();
            RotationPoint = new SelectionRotationPoint(SCObject);
            // Eight handles are created, one per listed position; any PointPosition not in this
            // list gets no entry in Points.
            foreach (PointPosition position in new[] { PointPosition.TopLeft, PointPosition.CenterLeft, PointPosition.BottomLeft, PointPosition.TopCenter, PointPosition.BottomCenter, PointPosition.TopRight, PointPosition.CenterRight, PointPosition.BottomRight })
            {
                Points[position] = new SelectionPoint(SCObject, position);
            }
            PathFittingPoint = new SelectionPathFittingPoint(SCObject);
        }
    }

    /// <summary>
    /// 選択の層に置く図形の作成と、そのマウスイベントの振り分け
    /// </summary>
    static class FrameShapes
    {
        /// <summary>
        /// A null fill stays null through the null-conditional, which is how the frame line and the
        /// rotation line get no fill. Stroke and thickness are always set.
        /// </summary>
        internal static SCLShapeView Create(long stroke, long? fill, double thickness)
        {
            return new SCLShapeView { Stroke = stroke.ToNSColor(), Fill = fill?.ToNSColor(), StrokeThickness = thickness };
        }

        /// <summary>
        /// Installs one handler on the shape. For each native event it builds new arguments with
        /// args, fills them from the event through MouseDevice.SetMouseArgsProperties, then
        /// dispatches by event type and tells the caller whether the event was consumed. Because
        /// manager is a delegate, it is evaluated on every event rather than when Route is called.
        /// </summary>
        internal static void Route<T>(SCLShapeView shape, Func<IManager> manager, Func<T> args, Func<T, bool> down, Func<T, bool> rightDown, Func<T, bool> rightUp, Func<T, bool> up = null)
            where T : SCMouseEventArgs
        {
            // This assignment replaces any handler already on the shape, so calling Route twice on
            // one shape keeps only the last wiring.
            shape.MouseHandler = e =>
            {
                var a = args();
                MouseDevice.SetMouseArgsProperties(manager(), a, shape, e);
                switch (e.Type)
                {
                    // The handler runs first and a.Handled is read afterwards, so a handler that
                    // sets Handled but returns false still consumes the event.
                    case NSEventType.LeftMouseDown: return down(a) || a.Handled;
                    // With up left null, a left release calls nothing and counts as consumed only
                    // if a.Handled is already set. SelectionPoint is the only part in these files
                    // that passes an up handler.
                    case NSEventType.LeftMouseUp: return (up?.Invoke(a) ?? false) || a.Handled;
                    case NSEventType.RightMouseDown: return rightDown(a) || a.Handled;
                    case NSEventType.RightMouseUp: return rightUp(a) || a.Handled;
                    // Other event types, such as mouse moves or drags, are never consumed here.
                    default: return false;
                }
            };
        }

        internal static SKPath Circle(DoublePoint center, double radius)
        {
            var path = new SKPath();
            // Narrows the double centre and radius to float for SkiaSharp.
            path.AddCircle((float)center.X, (float)center.Y, (float)radius);
            return path;
        }

        internal static void SetCursor(CursorTypes cursor)
        {
            // ToNSCursor can give null, and in that case the current cursor is left unchanged.
            MouseDevice.ToNSCursor(cursor)?.Set();
        }
    }

    public class SelectionLine : UIBaseSelectionLine
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, null, BorderWidth);

        /// <summary>
        /// Visibility is stored only as the shape's Hidden flag, inverted in both directions.
        /// </summary>
        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        /// <summary>
        /// This property is write-only: the geometry is converted with ToSKPath's default even-odd
        /// rule and is not kept.
        /// </summary>
        public override PathGeometry Data { set { mShape.Path = value.ToSKPath(); } }

        public override object NativeShape => mShape;
    }

    public class SelectionPoint : UIBaseSelectionPoint
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, FillColor, BorderWidth);

        public SelectionPoint(IScanCanvasObject scobject, PointPosition pointPosition) : base(scobject, pointPosition)
        {
            // Uses the shared StrokeThicknessExpand hit width, as the rotation and path-fitting
            // handles do.
            mShape.HitWidth = StrokeThicknessExpand;
            // The arguments carry this handle's position. A left release is forwarded to
            // OnMouseUp, which no other part here receives.
            FrameShapes.Route<SCSelectionFramePointMouseEventArgs>(mShape, () => SCObject.Manager, () => new SCSelectionFramePointMouseEventArgs(SCObject, position),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a), a => OnMouseUp(this, a));
        }

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        public override Rect Data { set { mShape.Path = value.ToSKPath(); } }

        public override object NativeShape => mShape;

        /// <summary>
        /// The cursor is chosen by the base class for each handle and is shown unchanged; global is
        /// not consulted.
        /// </summary>
        protected override void SetCursor(bool global, CursorTypes cursor) => FrameShapes.SetCursor(cursor);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    public class SelectionRotationPoint : UIBaseSelectionRotationPoint
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, FillColor, BorderWidth);

        public SelectionRotationPoint(IScanCanvasObject scobject) : base(scobject)
        {
            mShape.HitWidth = StrokeThicknessExpand;
            FrameShapes.Route<SCSelectionFrameRotationPointMouseEventArgs>(mShape, () => SCObject.Manager, () => new SCSelectionFrameRotationPointMouseEventArgs(SCObject),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a));
        }

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        /// <summary>
        /// Draws a circle whose diameter equals BorderSize; for example, BorderSize 8 gives radius
        /// 4 around the centre.
        /// </summary>
        public override DoublePoint Center { set { mShape.Path = FrameShapes.Circle(value, BorderSize / 2.0); } }

        public override object NativeShape => mShape;

        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.Hand);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    public class SelectionRotationLine : UIBaseSelectionRotationLine
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, null, BorderWidth);

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        /// <summary>
        /// A new two-point path is built on each call; the order of the points only sets the path's
        /// direction.
        /// </summary>
        public override void SetPoint(DoublePoint point1, DoublePoint point2)
        {
            var path = new SKPath();
            path.MoveTo((float)point1.X, (float)point1.Y);
            path.LineTo((float)point2.X, (float)point2.Y);
            mShape.Path = path;
        }

        public override object NativeShape => mShape;
    }

    /// <summary>
    /// 移動域：中央の移動点
    /// </summary>
    public class SelectionMovePoint : UIBaseSelectionMoveArea, IUISelectionMovePoint
    {
        /// <summary>
        /// These colours do not depend on BorderColor: 0xff0000ff is an opaque blue stroke and
        /// 0xffffffff an opaque white fill, drawn at thickness 1.
        /// </summary>
        private readonly SCLShapeView mShape = FrameShapes.Create(0xff0000ff, 0xffffffff, 1);

        /// <summary>
        /// Shares SCSelectionFrameMoveAreaMouseEventArgs with SelectionMoveBorder, so the base
        /// handlers get the same kind of arguments whether the centre point or the border band is
        /// pressed.
        /// </summary>
        public SelectionMovePoint(IScanCanvasObject scobject) : base(scobject)
        {
            FrameShapes.Route<SCSelectionFrameMoveAreaMouseEventArgs>(mShape, () => SCObject.Manager, () => new SCSelectionFrameMoveAreaMouseEventArgs(SCObject),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a));
        }

        public override object NativeShape => mShape;

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        /// <summary>
        /// The diameter is UIBaseSelectionPoint.BorderSize, and the circle is rebuilt on every
        /// assignment.
        /// </summary>
        public DoublePoint Center { set { mShape.Path = FrameShapes.Circle(value, UIBaseSelectionPoint.BorderSize / 2.0); } }

        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.Size);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    /// <summary>
    /// 移動域：枠線に沿った太い当たり判定（見えない）
    /// </summary>
    public class SelectionMoveBorder : UIBaseSelectionMoveArea, IUISelectionMoveBorder
    {
        /// <summary>
        /// Built without FrameShapes.Create, so it has no stroke or fill colour. Its hit width of 6
        /// makes it a catchable band along the frame.
        /// </summary>
        private readonly SCLShapeView mShape = new SCLShapeView { HitWidth = 6 };

        public SelectionMoveBorder(IScanCanvasObject scobject) : base(scobject)
        {
            FrameShapes.Route<SCSelectionFrameMoveAreaMouseEventArgs>(mShape, () => SCObject.Manager, () => new SCSelectionFrameMoveAreaMouseEventArgs(SCObject),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a));
        }

        public override object NativeShape => mShape;

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        /// <summary>
        /// This setter is not an override; it belongs to IUISelectionMoveBorder and converts the
        /// outline with the even-odd rule.
        /// </summary>
        public PathGeometry Data { set { mShape.Path = value.ToSKPath(); } }

        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.Size);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }

    public class SelectionPathFittingPoint : UIBaseSelectionPathFittingPoint
    {
        private readonly SCLShapeView mShape = FrameShapes.Create(BorderColor, null, BorderWidth);

        public SelectionPathFittingPoint(IScanCanvasObject scobject) : base(scobject)
        {
            mShape.HitWidth = StrokeThicknessExpand;
            FrameShapes.Route<SCSelectionFramePathFittingPointMouseEventArgs>(mShape, () => SCObject.Manager, () => new SCSelectionFramePathFittingPointMouseEventArgs(SCObject),
                a => OnMouseDown(this, a), a => OnMouseRightButtonDown(this, a), a => OnMouseRightButtonUp(this, a));
        }

        public override bool IsVisible { get { return !mShape.Hidden; } set { mShape.Hidden = !value; } }

        protected override Transform Transform
        {
            set
            {
                var data = Data.Clone();
                data.Transform = value;
                mShape.Path = data.ToSKPath();
            }
        }

        public override object NativeShape => mShape;

        protected override void SetCursor(bool global) => FrameShapes.SetCursor(CursorTypes.Size);

        protected override void ClearCursor() => FrameShapes.SetCursor(CursorTypes.Arrow);
    }
}
