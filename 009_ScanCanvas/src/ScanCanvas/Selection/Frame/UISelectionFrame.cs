/*
 * Draws and maintains the on-screen selection frame for one canvas object: an outline, eight
 * resize handles, a rotation handle with its connecting line, a move handle and border, and a
 * path-fitting handle. SelectionFrameCoordinate turns the object's group-aware bounds and angle
 * into screen positions for each of these parts, shifting them by the canvas view offset and
 * multiplying by the zoom scale. Update compares an OldFramePosition snapshot with the previous
 * one and skips redrawing when nothing has moved. Mouse presses on the handles are forwarded to
 * the object's ObjFrame. UISelectionFrameUtils picks a resize cursor from a handle's position and
 * the frame's angle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
using ScanCanvas.Text;
using PathGeometry = ScanCanvas.Geometry.PathGeometry;
using Rect = ScanCanvas.Structures.Rect;
using Point = System.Windows.Point;
using ScaleTransform = System.Windows.Media.ScaleTransform;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 図形を囲む選択枠です。
    /// 図形の移動や回転などの操作を行うことができます。
    /// </summary>
    public class UISelectionFrame : BaseSelectionFrame
    {

        #region Constructor
        /// <summary>
        /// InitPath runs before Canvas.Add, so the frame is added only after all its handles exist
        /// and its position snapshot is seeded.
        /// </summary>
        public UISelectionFrame(IScanCanvasObject scobject, ISelectionCanvasContainer canvas)
            : base(canvas)
        {
            this.SCObject = scobject;
            InitPath();
            this.Canvas.Add(this);
        }

        #endregion

        #region Variable


        /// <summary>
        /// Holds the scale, angle and bounds of the last redraw, which Update compares against to
        /// decide whether the handles must move.
        /// </summary>
        OldFramePosition mOldFramePosition;

        #endregion

        #region Property
        IScanCanvasObject SCObject { get; }
        #endregion


        #region Function


        #region Update Event
        /// <summary>
        /// A fresh SelectionFrameCoordinate is built on every call, so bounds and angle are always
        /// read from the object as it is now.
        /// </summary>
        public override void Update(double scale)
        {
            SelectionFrameCoordinate position = new SelectionFrameCoordinate(this.SCObject, scale);
            OldFramePosition newPos = new OldFramePosition(scale, position.Angle, position.Bounds);

            // The path-fitting handle's position comes from text fitting data that the snapshot
            // does not record. While that handle is visible, the frame is therefore redrawn even
            // when scale, angle and bounds are unchanged.
            if (newPos.IsChanged(mOldFramePosition) == false && this.PathFittingPointIsVisible == false)
            {
                return;
            }
            // Stored before drawing, so the next call compares against these values.
            mOldFramePosition = newPos;
            this.Scale = scale;

            // Line was made non-hit-testable in InitPath, so of these two outlines only MoveBorder
            // can receive mouse input.
            this.Line.Data = position.GetLinePath();
            this.MoveBorder.Data = position.GetLinePath();

            // Each of the eight resize handles is placed at the matching point of the rotated
            // bounds.
            foreach (KeyValuePair<PointPosition, UISelectionPoint> pair in this.Points)
            {
                pair.Value.Center = position.GetSelectionPoint(pair.Key);
            }

            this.MovePoint.Center = position.GetMovePoint();
            this.RotationPoint.Center = position.GetRotationPointCenter();
            // The rotation line runs from the rotation handle to the Right resize handle.
            this.RotationLine.Draw(position.GetRotationPointCenter(), position.GetSelectionPoint(PointPosition.Right));
            // Receives null when the object has no fitting data, its handle is hidden or no origin
            // point exists.
            this.PathFittingPoint.SetPositionAndAngle(position.GetPathFittingPositionAndAngle());

            return;
        }
        #endregion
        #region Path Init
        /// <summary>
        /// Creates every handle once, and Update later only moves them. Each handle gets its own
        /// new Path. All of them except the rotation line also receive this frame and the object,
        /// so their mouse events can reach the handlers below.
        /// </summary>
        void InitPath()
        {
            // Mouse presses over the outline pass through the drawn line instead of being caught
            // by it.
            Line.Path.IsHitTestVisible = false;
            this.Points.Add(PointPosition.LeftTop, new UISelectionPoint(new Path(), this, SCObject, PointPosition.LeftTop));
            this.Points.Add(PointPosition.Top, new UISelectionPoint(new Path(), this, SCObject, PointPosition.Top));
            this.Points.Add(PointPosition.RightTop, new UISelectionPoint(new Path(), this, SCObject, PointPosition.RightTop));
            this.Points.Add(PointPosition.Right, new UISelectionPoint(new Path(), this, SCObject, PointPosition.Right));
            this.Points.Add(PointPosition.RightBottom, new UISelectionPoint(new Path(), this, SCObject, PointPosition.RightBottom));
            this.Points.Add(PointPosition.Bottom, new UISelectionPoint(new Path(), this, SCObject, PointPosition.Bottom));
            this.Points.Add(PointPosition.LeftBottom, new UISelectionPoint(new Path(), this, SCObject, PointPosition.LeftBottom));
            this.Points.Add(PointPosition.Left, new UISelectionPoint(new Path(), this, SCObject, PointPosition.Left));
            this.RotationPoint = new UISelectionRotationPoint(new Path(), this, SCObject);
            this.RotationLine = new UISelectionRotationLine(new Path());
            this.MovePoint = new UISelectionMovePoint(new Path(), this, SCObject);
            this.MoveBorder = new UISelectionMoveBorder(new Path(), this, SCObject);
            this.PathFittingPoint = new UISelectionPathFittingPoint(new Path(), this, SCObject);


            // Seeds the snapshot with the current Scale. A first Update at that same scale, angle
            // and bounds therefore returns early unless the path-fitting handle is visible.
            SelectionFrameCoordinate position = new SelectionFrameCoordinate(this.SCObject, this.Scale);
            OldFramePosition newPos = new OldFramePosition(this.Scale, position.Angle, position.Bounds);
            this.mOldFramePosition = newPos;
        }
        #endregion

        #region Mouse Event
        /// <summary>
        /// 選択点にマウスが押されたときに呼ばれます
        /// </summary>
        /// <param name="sender">マウスが押されたパス</param>
        /// <param name="e">イベント</param>
        public override void OnPointMouseDown(object sender, SCSelectionFramePointMouseEventArgs e)
        {
            // Every handler in this region passes the sender and event unchanged to the matching
            // method on the object's ObjFrame.
            this.SCObject.ObjFrame.OnSelectionPointMouseDown(sender, e);
        }

        /// <summary>
        ///  動かせる領域にマウスが押されたときに呼ばれます
        /// </summary>
        /// <param name="sender">マウスが押されたパス</param>
        /// <param name="e">イベント</param>
        public override void OnMoveAreaMouseDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnMoveAreaMouseDown(sender, e);
        }

        /// <summary>
        /// 回転点にマウスが押されたときに呼ばれます
        /// </summary>
        /// <param name="sender">マウスが押されたパス</param>
        /// <param name="e">イベント</param>
        public override void OnRotationPointMouseDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnRotationPointMouseDown(sender, e);
        }

        /// <summary>
        /// パス整列点にマウスが押されたときに呼ばれます
        /// </summary>
        /// <param name="sender">マウスが押されたパス</param>
        /// <param name="e">イベント</param>
        public override void OnPathFittingPointMouseDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnPathFittingPointMouseDown(sender, e);
        }

        public override void OnPointMouseRightButtonDown(object sender, SCSelectionFramePointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnSelectionPointMouseRightButtonDown(sender, e);
        }

        public override void OnPointMouseRightButtonUp(object sender, SCSelectionFramePointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnSelectionPointMouseRightButtonUp(sender, e);
        }

        public override void OnMoveAreaMouseRightButtonDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnMoveAreaMouseRightButtonDown(sender, e);
        }

        public override void OnMoveAreaMouseRightButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnMoveAreaMouseRightButtonUp(sender, e);
        }

        public override void OnRotationPointMouseRightButtonDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnRotationPointMouseRightButtonDown(sender, e);
        }

        public override void OnRotationPointMouseRightButtonUp(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnRotationPointMouseRightButtonUp(sender, e);
        }

        public override void OnPathFittingPointMouseRightButtonDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnPathFittingPointMouseRightButtonDown(sender, e);
        }

        public override void OnPathFittingPointMouseRightButtonUp(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
        {
            this.SCObject.ObjFrame.OnPathFittingPointMouseRightButtonUp(sender, e);
        }


        #endregion

        #endregion

        /// <summary>
        /// Uses the group-aware angle and bounds without the canvas view offset or zoom scale that
        /// SelectionFrameCoordinate applies.
        /// </summary>
        protected override RotatedRect GetRotatedRect()
        {
            double angle = this.SCObject.GetAngleWithGroup();
            return new RotatedRect(this.SCObject.GetBoundsWithGroup(), angle);
        }
    }


    /// <summary>
    /// Captures one object's frame geometry at a single scale. Angle and bounds are read once in
    /// the constructor, so a new instance is needed after the object changes.
    /// </summary>
    public class SelectionFrameCoordinate
    {

        IScanCanvasObject obj;
        double canvasScale;
        public Rect Bounds { get; }
        public double Angle { get; }

        /// <summary>
        /// Built lazily on first use and then reused by GetLinePath, GetSelectionPoint and
        /// GetMovePoint.
        /// </summary>
        PathGeometry geometry;
        PathGeometry Geometry
        {
            get
            {
                if (this.geometry == null)
                {
                    this.geometry = BaseFrame.GetPathGeometry(this.Bounds, this.Angle);
                }
                return this.geometry;
            }
        }

        public SelectionFrameCoordinate(IScanCanvasObject canvasObj, double scale)
        {
            this.obj = canvasObj;
            this.canvasScale = scale;
            this.Angle = obj.GetAngleWithGroup();
            this.Bounds = obj.GetBoundsWithGroup();
            // Bounds are shifted by the canvas view position here, before any zoom scaling is
            // applied.
            var offset = this.obj.Manager.CanvasManager.CanvasView.Pos;
            this.Bounds = this.Bounds.Move(offset.X, offset.Y);
        }

        public StreamGeometry GetLinePath()
        {
            StreamGeometry stream = Util.ToNativePathGeometry(this.Geometry);
            // The geometry stays in unscaled units and the zoom is applied as a transform, whereas
            // the handle positions below are multiplied out.
            stream.Transform = new ScaleTransform(this.canvasScale, this.canvasScale);
            return stream;
        }

        public Point GetSelectionPoint(PointPosition pos)
        {
            // For example, a rotated-bounds point at (50, 40) with scale 1.5 is returned as (75,
            // 60).
            DoublePoint bounds = BaseFrame.GetRotatedBounds(this.Geometry).GetPoint(pos);
            return new Point(bounds.X * this.canvasScale, bounds.Y * this.canvasScale);
        }

        public Point GetMovePoint()
        {
            DoublePoint center = BaseFrame.GetRotatedBounds(this.Geometry).Center;
            return new Point(center.X * this.canvasScale, center.Y * this.canvasScale);
        }

        public Point GetRotationPointCenter()
        {
            // The scale is passed in here rather than multiplied afterwards, so the result is
            // already in screen units.
            DoublePoint p = BaseFrame.GetRotatedRationPoint(this.Bounds, this.Angle, this.canvasScale);
            return new Point(p.X, p.Y);
        }

        /// <summary>
        /// Returns null if the object has no fitting data, its handle is not visible or no origin
        /// point is available. Otherwise it returns the origin plus the view offset, scaled,
        /// together with the unscaled angle.
        /// </summary>
        public Tuple<Point, Angle> GetPathFittingPositionAndAngle()
        {
            FittingInfo info = this.obj.Manager.TextObjectImpl.GetPathFittingParam(this.obj);
            if (info == null) { return null; }
            if (info.HandleVisible == false) { return null; }

            var posAndAngle = info.GetOriginPointAndAngle();
            if (posAndAngle == null) return null;

            var offset = this.obj.Manager.CanvasManager.CanvasView.Pos;
            // For example, a view position of (10, 20), an origin of (5, 5) and a scale of 2 give
            // a handle at (30, 50).
            offset.AddXY(posAndAngle.Item1);
            return Tuple.Create(new Point(offset.X * this.canvasScale, offset.Y * this.canvasScale), posAndAngle.Item2);
        }
    }

    /// <summary>
    /// Records the scale, angle and bounds used for one redraw, so Update can tell whether anything
    /// changed.
    /// </summary>
    class OldFramePosition
    {
        public double Angle => this.angle;
        public Rect Bounds => this.bounds;

        private readonly double angle;
        private readonly Rect bounds;
        private double scale;

        public OldFramePosition(double scale, double angle, Rect bounds)
        {
            this.scale = scale;
            this.angle = angle;
            this.bounds = bounds;
        }

        internal bool IsChanged(OldFramePosition oldPosition)
        {
            if (oldPosition == null) { return true; }
            // Comparison is exact, so any difference in scale or angle, however small, or unequal
            // bounds counts as a change.
            return this.scale != oldPosition.scale || this.angle != oldPosition.angle || Rect.Equals(this.bounds, oldPosition.bounds) == false;
        }


    }

    /// <summary>
    /// A half-open angular sector from P (inclusive) to Q (exclusive), with both limits passed
    /// through Utils.AdjustDegree.
    /// </summary>
    struct AreaAngles
    {
        public double P { get; private set; }
        public double Q { get; private set; }

        public AreaAngles(double p, double q)
        {
            this.P = Utils.AdjustDegree(p);
            this.Q = Utils.AdjustDegree(q);
        }

        public bool In(double angle)
        {
            // When Q is less than P, the sector wraps past 0. For example, P = 337.5 and Q = 22.5
            // accept 350 and 10 but not 180.
            if (this.Q < this.P)
            {
                return (angle >= this.P && angle < 360) || (angle >= 0 && angle < this.Q);
            }
            else
            {
                return (angle >= this.P && angle < this.Q);
            }
        }

        /// <summary>
        /// Shifts both limits by 45 degrees, which keeps the sector's width.
        /// </summary>
        public AreaAngles Rotate45 => new AreaAngles(this.P + 45, this.Q + 45);
    }

    public static class UISelectionFrameUtils
    {
        /// <summary>
        /// Static initializers run in textual order, so each sector must be declared after the one
        /// it is rotated from. The chain yields eight 45-degree sectors, starting from N centred on
        /// 0.
        /// </summary>
        static AreaAngles N = new AreaAngles(-22.5, 22.5);
        static AreaAngles NE = N.Rotate45;
        static AreaAngles E = NE.Rotate45;
        static AreaAngles SE = E.Rotate45;
        static AreaAngles S = SE.Rotate45;
        static AreaAngles SW = S.Rotate45;
        static AreaAngles W = SW.Rotate45;
        static AreaAngles NW = W.Rotate45;

        /// <summary>
        /// Returns the resize cursor for a handle at the given position on a frame rotated by the
        /// given number of degrees.
        /// </summary>
        public static CursorTypes GetSelectionPointCursor(double angle, PointPosition position)
        {
            CursorTypes cursorType = CursorTypes.SizeNS;

            // Each position shifts the angle by its own offset. Right has no case, so its angle is
            // used unchanged.
            switch (position)
            {
                case PointPosition.LeftTop:
                    angle -= 45;
                    break;
                case PointPosition.Top:
                    angle -= 90;
                    break;
                case PointPosition.RightTop:
                    angle -= 135;
                    break;
                case PointPosition.RightBottom:
                    angle += 180;
                    break;
                case PointPosition.Bottom:
                    angle += 45;
                    break;
                case PointPosition.LeftBottom:
                    angle += 90;
                    break;
                case PointPosition.Left:
                    angle += 135;
                    break;
            }
            // Normalising here means the angle and the sector limits have both been through
            // Utils.AdjustDegree before they are compared.
            angle = Utils.AdjustDegree(angle);

            // Opposite sectors share one cursor. The tests run in order and a later match
            // overwrites an earlier one; if no sector matches, the SizeNS set at the start is
            // kept.
            if (N.In(angle) || S.In(angle)) { cursorType = CursorTypes.SizeNS; }
            if (NE.In(angle) || SW.In(angle)) { cursorType = CursorTypes.SizeNESW; }
            if (W.In(angle) || E.In(angle)) { cursorType = CursorTypes.SizeWE; }
            if (NW.In(angle) || SE.In(angle)) { cursorType = CursorTypes.SizeNWSE; }
            return cursorType;
        }
    }
}
