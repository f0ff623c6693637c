/*
 * A base class for the on-screen handles of a free-form figure's points. Each handle keeps three
 * sets of path relations: the ones it stands for (Segments), the ones that move with it
 * (RelationPoints), and the opposite control points (OppositePoints). MoveBy converts the offset
 * to canvas units and has the free form move these together. The opposite points are included only
 * when the frame links control points. Coordinate uses the first relation's position, rotated
 * around the frame centre when the shape has an angle, and Point maps it to selection coordinates.
 * Mouse handlers pass events to the figure element only while the select tool is active. Drawing,
 * visibility, selection and cursors are left to subclasses.
 */
using ScanCanvas.Selection;
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.UI.SelectionFrame;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Misc;

namespace ScanCanvas.UI.Figure
{
    public abstract class UIBaseFreeFormElementPoint : IUIFreeFormElementPoint
    {
        protected static readonly long PathStroke = ElementPointColor.PATH_STROKE;
        protected static readonly long FillStroke = ElementPointColor.FILL_STROKE;
        #region Properties
        protected IUIFreeFormElementFrame Frame { get; }
        public IFreeForm FreeForm { get; }
        public PathSegmentCollection Figure { get; }
        public FreeFormPointRelationList Segments { get; } = new FreeFormPointRelationList();
        public HashSet<FreeFormPointRelation> RelationPoints { get; } = new HashSet<FreeFormPointRelation>();
        public HashSet<FreeFormPointRelation> OppositePoints { get; } = new HashSet<FreeFormPointRelation>();
        public IList<IUIFreeFormBezierControlLine> Lines { get; } = new List<IUIFreeFormBezierControlLine>();
        /// <summary>
        /// True as soon as any relation is control point 1 or 2, even if the handle also holds
        /// other kinds.
        /// </summary>
        public bool IsControlPoint
        {
            get
            {
                foreach (var segment in Segments) {
                    switch (segment.Kind) {
                        case FreeFormPointRelation.PointKind.ControlPoint_1:
                        case FreeFormPointRelation.PointKind.ControlPoint_2:
                            return true;
                    }
                }
                return false;
            }
        }

        public DoublePoint Coordinate
        {
            get
            {
                // Only the first relation's coordinate is read, so Segments.Points must hold at
                // least one entry.
                var coordinate = Segments.Points[0].GetCoordinate();
                // An angle of zero skips the rotation, and the stored coordinate is returned as
                // is.
                if (FreeForm.Angle != 0) {
                    var centerPosition = FreeForm.ObjFrame.GetCenterPoint();
                    coordinate = coordinate.RotateAround(FreeForm.Angle, centerPosition);
                }
                return coordinate;
            }
        }

        public virtual bool IsSelected
        {
            get { return false; }
        }
        #endregion
        #region Methods
        public UIBaseFreeFormElementPoint(IUIFreeFormElementFrame frame, IFreeForm form, PathSegmentCollection figure)
        {
            this.Frame = frame;
            FreeForm = form;
            Figure = figure;
        }

        public abstract bool IsVisible { set; }

        public abstract void SetSelected(bool isSelected);

        public abstract void Update();

        /// <summary>
        /// dx and dy arrive in the given unit and are converted with ToSC before the move. A handle
        /// with relations P1 and P2 and related point R moves all three by the same offset.
        /// </summary>
        public void MoveBy(double dx, double dy, UnitConverter.Unit unit)
        {
            dx = dx.ToSC(unit);
            dy = dy.ToSC(unit);

            // The relations are copied into a new list, so adding RelationPoints does not grow
            // Segments.
            var movePoints = new List<FreeFormPointRelation>(Segments.Points);

            movePoints.AddRange(RelationPoints);

            // When linking is off, an empty set is passed, so opposite control points stay where
            // they are.
            var oppositePoints = Frame.IsControlPointLink ? OppositePoints : new HashSet<FreeFormPointRelation>();

            FreeForm.MovePointBy(dx, dy, movePoints, oppositePoints);
        }

        public DoublePoint Point
        {
            get { return FreeForm.Manager.CanvasManager.ConvertPointToSelect(Coordinate); }
        }

        /// <summary>
        /// Returns the segment of the first relation that is a line end, either control point, or a
        /// curve end. Other kinds are skipped, and the result is null when none match.
        /// </summary>
        public virtual IFreeFormSegment GetSelectionSegment()
        {
            foreach (var segment in Segments) {
                switch (segment.Kind) {
                    case FreeFormPointRelation.PointKind.LineEnd:
                    case FreeFormPointRelation.PointKind.ControlPoint_1:
                    case FreeFormPointRelation.PointKind.ControlPoint_2:
                    case FreeFormPointRelation.PointKind.CurveEnd:
                        return segment.Segment;
                }
            }
            return null;
        }

        /// <summary>
        /// Each handler returns whether it handled the event and returns false when the select tool
        /// is not active. A press sets the cursor with global true, while hovering sets it with
        /// false.
        /// </summary>
        protected bool OnMouseDown(object sender, SCElementPointMouseEventArgs e)
        {
            if (!FreeForm.Manager.ToolManager.ToolIsSelect) { return false; }
            FreeForm.Element.OnElementPointMouseDown(sender, e);
            SetCursor(true);
            return true;
        }

        protected bool OnMouseRightButtonDown(object sender, SCElementPointMouseEventArgs e)
        {
            if (!FreeForm.Manager.ToolManager.ToolIsSelect) { return false; }
            FreeForm.Element.OnElementPointMouseRightButtonDown(sender, e);
            return true;
        }

        protected bool OnMouseRightButtonUp(object sender, SCElementPointMouseEventArgs e)
        {
            if (!FreeForm.Manager.ToolManager.ToolIsSelect) { return false; }
            FreeForm.Element.OnElementPointMouseRightButtonUp(sender, e);
            return true;
        }

        protected bool OnMouseEnter()
        {
            SetCursor(false);
            return true;
        }

        /// <summary>
        /// Leaving clears the cursor and reports the event as not handled.
        /// </summary>
        protected bool OnMouseLeave()
        {
            ClearCursor();
            return false;
        }

        protected abstract void SetCursor(bool global);

        protected abstract void ClearCursor();

        #endregion
    }

    public static class ElementPointColor
    {
        public static readonly long PATH_STROKE = 0xFF0000FF;
        public static readonly long FILL_STROKE = 0xFFFFFFFF;
    }

    public static class ControlPointColor
    {
        public static readonly long PATH_STROKE = 0xFF0000FF;
        public static readonly long FILL_STROKE = 0xFFFFFFFF;
    }

    public static class SelectedColor
    {
        public static readonly long PATH_STROKE = 0xFF00FFFF;
        public static readonly long FILL_STROKE = 0xFF00FFFF;
    }
}
