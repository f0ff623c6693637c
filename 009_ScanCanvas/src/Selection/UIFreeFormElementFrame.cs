/*
 * Builds and maintains the editing handles for a free-form shape's selection frame: an anchor
 * handle at each segment end and two square control handles per Bezier segment, each tied back to
 * its segments through FreeFormPointRelation entries. InitPath runs from the constructor and again
 * from SetSegmentType. It walks every figure in order, reusing each segment's end anchor as the
 * next segment's start, and in closed figures it folds the last end onto the first start. It also
 * records which handles must be repainted together when one is dragged, and links the control
 * handles on either side of an anchor as opposites. Update maps handle positions to the canvas
 * scale. The selection methods keep point flags, SelectedLines and pointsOnSelectedLines in step,
 * and open and close requests act on the single figure that the current selection identifies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using ScanCanvas.Vm;
using Path = System.Windows.Shapes.Path;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace ScanCanvas.Selection
{
    /// <summary>
    /// 自由形状の選択状態枠
    /// </summary>
    public class UIFreeFormElementFrame : IUIFreeFormElementFrame
    {
        public SelectionCanvasContainer Canvas { get; }

        /// <summary>
        /// Exposes the live handle list, so changes through it affect the frame directly;
        /// GetElementPointList returns a copy instead.
        /// </summary>
        public IList<UIFreeFormElementPoint> Points => this.pointList;

        /// <summary>
        /// One line per Bezier control handle, joining it to its anchor; only InitPathBezier adds
        /// to it.
        /// </summary>
        public IList<UIFreeFormBezierControlLine> ControlLines { get; } = new List<UIFreeFormBezierControlLine>();

        public UIFreeFormSelectedLineList SelectedLines { get; }

        /// <summary>
        /// Last scale passed to an Update call; SetSegmentType redraws with it after rebuilding.
        /// </summary>
        public double Scale { get; private set; } = 1.0;

        private List<UIFreeFormElementPoint> pointList = new List<UIFreeFormElementPoint>();

        /// <summary>
        /// Handles of segments chosen through SelectSegment(s). A handle shared by two selected
        /// segments is listed twice, and DeselectSegment's Remove drops only one copy, so it stays
        /// listed while the other segment remains selected.
        /// </summary>
        private List<UIFreeFormElementPoint> pointsOnSelectedLines = new List<UIFreeFormElementPoint>();

        private bool controlPointVisibility = true;

        private IFreeForm FreeForm { get; }

        public bool IsControlPointLink { get; set; } = true;

        public bool ControlPointVisibility
        {
            get { return this.controlPointVisibility; }
            set { SetControlPointVisibility(value); }
        }

        /// <summary>
        /// Maps each handle to the handles repainted with it when it is dragged; cleared and
        /// refilled on every InitPath.
        /// </summary>
        private PointToPoints pointMoveTogether = new PointToPoints();

        public UIFreeFormElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvas)
        {
            // The explicit cast throws InvalidCastException for any other
            // ISelectionCanvasContainer implementation.
            var c = (SelectionCanvasContainer)canvas;
            this.SelectedLines = new UIFreeFormSelectedLineList(c);
            this.FreeForm = freeForm;
            this.Canvas = c;
            // Must come last: InitPath reads FreeForm and ends by adding this frame to Canvas, so
            // both have to be set first.
            InitPath();
        }

        /// <summary>
        /// Applies the flag to every control line and every control handle, while anchors stay
        /// visible. SetSegmentType calls it again so newly built handles pick up the current
        /// setting.
        /// </summary>
        private void SetControlPointVisibility(bool value)
        {
            this.controlPointVisibility = value;
            foreach (var line in this.ControlLines)
            {
                line.IsVisible = value;
            }
            foreach (var point in this.pointList)
            {
                var ctrlPoint = point as UIFreeFormElementConrtolPoint;
                if (ctrlPoint != null)
                {
                    ctrlPoint.IsVisible = value;
                }
            }
        }

        /// <summary>
        /// Creates the anchors for a straight segment. The ref parameters carry state between calls
        /// within one figure: endPoint is the previous segment's end, reused as this segment's
        /// start. It is null only for the figure's first segment, when a new start handle is made
        /// and kept in startPoint.
        /// </summary>
        private void InitPathLine(PathSegmentCollection figure, IFreeFormSegment segment, bool last,
            ref UIFreeFormElementPoint startPoint, ref UIFreeFormElementPoint endPoint)
        {
            if (endPoint != null)
            {
                endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.StartPoint));
            }
            else
            {
                startPoint = new UIFreeFormElementStartEndPoint(new Path(), this, this.FreeForm, figure);
                startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.StartPoint));
                this.pointList.Add(startPoint);
                // ポイント移動時に一緒に移動するポイントをセット
                this.pointMoveTogether.Add(startPoint);
            }

            // The last segment of a closed figure gets no new handle; its end is attached to the
            // figure's start handle, so one handle drives both ends. Example: a closed triangle of
            // three lines yields three anchors (start, end of segment 1, end of segment 2), not
            // four.
            if (last && figure.Closed)
            {
                // 最後のLineが閉じられている場合はEndPointも重ねる
                startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.EndPoint));
            }
            else
            {
                endPoint = new UIFreeFormElementStartEndPoint(new Path(), this, this.FreeForm, figure);
                endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.EndPoint));
                this.pointList.Add(endPoint);
                // ポイント移動時に一緒に移動するポイントをセット
                this.pointMoveTogether.Add(endPoint);
            }
        }

        /// <summary>
        /// Creates anchors as InitPathLine does, plus two control handles. preBezierCtrlPoint2
        /// holds the previous Bezier's second handle and startCtrlPoint1 the first segment's first
        /// handle, so handles on both sides of one anchor can be paired.
        /// </summary>
        private void InitPathBezier(PathSegmentCollection figure, IFreeFormSegment segment, bool first, bool last,
            ref UIFreeFormElementPoint startPoint, ref UIFreeFormElementPoint endPoint, ref UIFreeFormElementPoint preBezierCtrlPoint2,
            ref UIFreeFormElementPoint startCtrlPoint1)
        {
            if (endPoint != null)
            {
                // 前回のEndPointをセットする
                endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierStartPoint));
            }
            else
            {
                // 最初のLineなのでStartPointオブジェクトを生成
                startPoint = new UIFreeFormElementStartEndPoint(new Path(), this, this.FreeForm, figure);
                startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierStartPoint));
                this.pointList.Add(startPoint);
                // endPoint is pointed at the new start so the code below can treat it uniformly as
                // the anchor of ctrl1.
                endPoint = startPoint;
            }
            // Control1Pointをセット
            var ctrl1 = new UIFreeFormElementConrtolPoint(new Path(), this, this.FreeForm, figure);
            // ctrl1 belongs to the segment's start anchor, which endPoint holds at this point.
            ctrl1.StartEndPoint = endPoint as UIFreeFormElementStartEndPoint;
            ctrl1.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.Ctrl1Point));
            this.pointList.Add(ctrl1);
            // EndPointとコントロールポイント１の間線をセット
            this.ControlLines.Add(new UIFreeFormBezierControlLine(new Path(), endPoint, ctrl1));
            // ポイント移動時に一緒に移動するポイントをセット
            this.pointMoveTogether.Add(ctrl1);

            // Control2Pointをセット
            var ctrl2 = new UIFreeFormElementConrtolPoint(new Path(), this, this.FreeForm, figure);
            ctrl2.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.Ctrl2Point));
            this.pointList.Add(ctrl2);
            // ポイント移動時に一緒に移動するポイントをセット
            this.pointMoveTogether.Add(ctrl2);

            // Control1Pointとの関連性をセット
            endPoint.RelationPoints.Add(ctrl1.Segments.Points[0]);
            // Dragging the start anchor repaints ctrl1 with it. The link is one-way, so ctrl1's
            // own entry does not list the anchor.
            this.pointMoveTogether.Add(endPoint, ctrl1);

            // As with lines, a closed figure's last Bezier ends on the figure's start handle, so
            // ctrl2 is anchored there.
            if (last && figure.Closed)
            {
                // 最後のBezierが閉じられている場合はEndPointも重ねる
                startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierEndPoint));
                endPoint = startPoint;
            }
            else
            {
                endPoint = new UIFreeFormElementStartEndPoint(new Path(), this, this.FreeForm, figure);
                endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierEndPoint));
                this.pointList.Add(endPoint);
            }

            // EndPointとControl2Pointの間線をセット
            this.ControlLines.Add(new UIFreeFormBezierControlLine(new Path(), endPoint, ctrl2));

            // ctrl2 belongs to the end anchor, read only after endPoint was reassigned above; the
            // control line was built after that reassignment for the same reason.
            ctrl2.StartEndPoint = endPoint as UIFreeFormElementStartEndPoint;
            // Control2Pointとの関連性をセット
            endPoint.RelationPoints.Add(ctrl2.Segments.Points[0]);
            this.pointMoveTogether.Add(endPoint, ctrl2);

            // The previous Bezier's ctrl2 and this ctrl1 sit on either side of the shared anchor,
            // so they are paired in both directions for MoveSymmetricalPoint and for repainting.
            if (preBezierCtrlPoint2 != null)
            {
                // 前回生成したControle2Pointポイントのオブジェクトがある場合
                // 前回のControle2PointポイントオブジェクトをOppositePointsにセット
                ctrl1.OppositePoints.Add(preBezierCtrlPoint2.Segments.Points[0]);
                preBezierCtrlPoint2.OppositePoints.Add(ctrl1.Segments.Points[0]);
                this.pointMoveTogether.Add(ctrl1, preBezierCtrlPoint2);
                this.pointMoveTogether.Add(preBezierCtrlPoint2, ctrl1);
            }
            // Closes the loop by pairing this last handle with the first segment's ctrl1 around
            // the start anchor. The !first check leaves a one-Bezier figure unpaired, and
            // startCtrlPoint1 is null when the figure does not begin with a Bezier.
            if (last && !first && figure.Closed && startCtrlPoint1 != null)
            {
                ctrl2.OppositePoints.Add(startCtrlPoint1.Segments.Points[0]);
                startCtrlPoint1.OppositePoints.Add(ctrl2.Segments.Points[0]);
                this.pointMoveTogether.Add(ctrl2, startCtrlPoint1);
                this.pointMoveTogether.Add(startCtrlPoint1, ctrl2);
            }
            if (first)
            {
                startCtrlPoint1 = ctrl1;
            }

            // Kept for the next Bezier in the same figure.
            preBezierCtrlPoint2 = ctrl2;
        }

        /// <summary>
        /// Clears the drag links first, then rebuilds them along with the handles for every figure.
        /// </summary>
        private void InitPath()
        {
            this.pointMoveTogether.Clear();
            // PathをRenderし図形の点を作成
            foreach (PathSegmentCollection figure in this.FreeForm.Figure.Figures.Figures)
            {
                // Per-figure state passed by ref to the two builders; because it starts fresh for
                // each figure, handles never link across figures.
                UIFreeFormElementPoint startPoint = null;
                UIFreeFormElementPoint endPoint = null;
                UIFreeFormElementPoint beforeCtrlPoint2 = null;
                UIFreeFormElementPoint startCtrl1Point = null;

                // Items[0] requires each figure to have at least one segment; DeleteSegment
                // removes figures left empty. first and last are compared with == below to flag
                // the ends of the figure.
                var first = figure.Items[0];
                var last = figure.Items[figure.Items.Count - 1];

                foreach (var segment in figure.Items)
                {
                    var firstSegment = segment == first;
                    var lastSegment = segment == last;

                    if (segment is Line)
                    {
                        InitPathLine(figure, segment, lastSegment, ref startPoint, ref endPoint);
                        // A straight segment breaks the chain, so the next Bezier's ctrl1 gets no
                        // opposite handle.
                        beforeCtrlPoint2 = null;
                    }
                    else if (segment is Bezier)
                    {
                        InitPathBezier(figure, segment, firstSegment, lastSegment,
                            ref startPoint, ref endPoint, ref beforeCtrlPoint2, ref startCtrl1Point);
                    }
                }
            }
            // Registers the frame with the canvas once all handles exist.
            this.Canvas.Add(this);
        }

        /// <summary>
        /// Handle mouse events here and below are passed unchanged to the shape's Element.
        /// </summary>
        public void OnPointMouseDown(object sender, SCElementPointMouseEventArgs e)
        {
            FreeForm.Element.OnElementPointMouseDown(sender, e);
        }

        public void OnPointMouseRightButtonDown(object sender, SCElementPointMouseEventArgs e)
        {
            FreeForm.Element.OnElementPointMouseRightButtonDown(sender, e);
        }

        public void OnPointMouseRightButtonUp(object sender, SCElementPointMouseEventArgs e)
        {
            FreeForm.Element.OnElementPointMouseRightButtonUp(sender, e);
        }

        /// <summary>
        /// Moves a handle's geometry to a canvas position: anchors are ellipses centred on it, and
        /// control handles are 5×5 rectangles. With width 3 the rectangle starts at centre minus 2;
        /// for example, centre (10, 10) gives a rectangle from (8, 8) to (13, 13). Other handle
        /// types are left unchanged.
        /// </summary>
        private static void SetCenterPoint(UIFreeFormElementPoint point, Point centerPoint)
        {
            if (point is UIFreeFormElementStartEndPoint)
            {
                var geo = point.Data as System.Windows.Media.EllipseGeometry;
                geo.Center = centerPoint;
                point.Data = geo;
            }
            else if (point is UIFreeFormElementConrtolPoint)
            {
                var width = 3;
                var geo = point.Data as System.Windows.Media.RectangleGeometry;
                geo.Rect = new Rect(centerPoint.X - width + 1, centerPoint.Y - width + 1, 5, 5);
                point.Data = geo;
            }
        }

        /// <summary>
        /// キャンバス上の表示を更新
        /// </summary>
        /// <param name="canvasScale"></param>
        public void Update(double canvasScale)
        {
            // Stores the scale, repositions every handle and its attached lines, then redraws the
            // selected-line highlights around the shape's frame centre at its current angle.
            this.Scale = canvasScale;
            foreach (var point in this.pointList)
            {
                var pt = point.GetWindowsPoint(canvasScale);
                SetCenterPoint(point, pt);
                foreach (var line in point.Lines)
                {
                    line.Update(canvasScale);
                }
            }
            var center = ((IScanCanvasObject)this.FreeForm).ObjFrame.GetCenterPoint();
            SelectedLines.Update(center, ((IScanCanvasObject)this.FreeForm).Angle);
        }

        /// <summary>
        /// These overloads use the owning canvas's current scale.
        /// </summary>
        public void Update() { Update(Canvas.Owner.Scale); }

        public void Update(IEnumerable<IUIFreeFormElementPoint> points) { Update(points, Canvas.Owner.Scale); }

        /// <summary>
        /// 一部のPointのみ更新
        /// </summary>
        /// <param name="points"></param>
        public void Update(IEnumerable<IUIFreeFormElementPoint> points, double scale)
        {
            // All the given handles are moved before any attached line is redrawn, so a line
            // between two of them updates only after both have moved. The sequence is enumerated
            // twice, and each item must be a UIFreeFormElementPoint or the foreach cast throws.
            this.Scale = scale;
            foreach (UIFreeFormElementPoint point in points)
            {
                var pt = point.GetWindowsPoint(this.Scale);
                SetCenterPoint(point, pt);
            }

            foreach (UIFreeFormElementPoint point in points.Cast<UIFreeFormElementPoint>())
            {
                foreach (var line in point.Lines)
                {
                    line.Update(scale);
                }
            }

            var center = ((IScanCanvasObject)this.FreeForm).ObjFrame.GetCenterPoint();
            SelectedLines.Update(center, ((IScanCanvasObject)this.FreeForm).Angle);
        }

        /// <summary>
        /// Resets every selection record the frame keeps: point flags, selected-line highlights,
        /// control-line highlights and pointsOnSelectedLines.
        /// </summary>
        public void ClearSelectionPoint()
        {
            foreach (UIFreeFormElementPoint point in this.pointList)
            {
                point.SetSelected(false);
            }
            this.SelectedLines.Clear();
            foreach (var line in this.ControlLines)
            {
                line.SetSelected(false);
            }
            this.pointsOnSelectedLines.Clear();
        }

        /// <summary>
        /// Marks one handle and adds a highlight for the segment from GetSelectionSegment, if there
        /// is one. For a control handle it also highlights the control lines that contain it.
        /// Unlike SelectSegment, it does not touch pointsOnSelectedLines.
        /// </summary>
        public void SelectPoint(IUIFreeFormElementPoint point)
        {
            var s = (UIFreeFormElementPoint)point;
            s.SetSelected(true);
            var sl = s.GetSelectionSegment();

            if (sl != null)
            {
                this.SelectedLines.Add(new UIFreeFormSelectedLine(new Path(), Canvas?.Owner?.Owner, s.Figure, sl));
            }

            if (point.IsControlPoint)
            {
                foreach (var ctrlLine in this.ControlLines)
                {
                    if (ctrlLine.HasPoint(point))
                    {
                        ctrlLine.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Clears only the flag; highlights and lists are left as they are.
        /// </summary>
        public void DeselectPointOnly(IUIFreeFormElementPoint point)
        {
            ((UIFreeFormElementPoint)point).SetSelected(false);
        }

        public void InsertSegment()
        {
            // The query is lazy and reads the selected lines when FreeForm.InsertSegment
            // enumerates it.
            var segments = this.SelectedLines.Items.Select(line => line.Segment);
            FreeForm.InsertSegment(segments);
        }

        /// <summary>
        /// Removes the chosen points under each key grouped by ExcludeStartPoint. It then drops any
        /// figure left with no segments, so later InitPath runs can read Items[0].
        /// </summary>
        public void DeleteSegment(ScanCanvas.UI.Figure.UIFreeFormElementPointList items)
        {
            // Startポイントは除外する
            var startPointList = items.ExcludeStartPoint();

            foreach (var key in startPointList.Keys)
            {
                key.RemovePoints(startPointList[key]);
            }

            // ToList takes a snapshot, because the loop below removes from Figures while the live
            // query would still be enumerating it.
            var deleteItemList = this.FreeForm.Figure.Figures.Figures
                .Where(line => line.Items.Count == 0)
                .ToList();

            while (deleteItemList.Count > 0)
            {
                var deleteItem = deleteItemList[0];
                deleteItemList.RemoveAt(0);

                this.FreeForm.Figure.Figures.Figures.Remove(deleteItem);
            }
        }

        public IList<IUIFreeFormElementPoint> GetElementPointList()
        {
            // Returns a new list, so callers may change it without affecting the frame.
            return this.pointList.ToList<IUIFreeFormElementPoint>();
        }

        public IUIFreeFormElementPoint GetPoint(IFreeFormSegment segment, FreeFormPointRelation.PointKind pointKind)
        {
            // Returns the handle carrying the given role in the given segment, or null. A shared
            // anchor matches in both neighbouring segments under different roles.
            return this.pointList.FirstOrDefault(p => p.Segments.Contains(segment, pointKind));
        }

        /// <summary>
        /// Selects every handle of each segment and adds an undrawn highlight per segment.
        /// points[0] requires each segment to have at least one handle in this frame.
        /// </summary>
        public void SelectSegments(IFreeFormSegment[] segments)
        {
            foreach (IFreeFormSegment segment in segments)
            {
                var points = GetSegmentPoints(segment);
                foreach (var point in points)
                {
                    point.SetSelected(true);
                    this.pointsOnSelectedLines.Add(point);
                }

                this.SelectedLines.Add(new UIFreeFormSelectedLine(new Path(), this.Canvas?.Owner?.Owner, points[0].Figure, segment));
            }
        }

        /// <summary>
        /// 選択枠をセグメント(線・ベジェ)ごとに行う
        /// </summary>
        /// <param name="segment"></param>
        public void SelectSegment(IFreeFormSegment segment, DoublePoint centerPoint, double angle)
        {
            // Does the same as SelectSegments for one segment, but draws the new highlight at once
            // with the canvas scale and the given centre and angle.
            var points = GetSegmentPoints(segment);
            foreach (var point in points)
            {
                point.SetSelected(true);
                this.pointsOnSelectedLines.Add(point);
            }

            var selectedLine = new UIFreeFormSelectedLine(new Path(), this.Canvas?.Owner?.Owner, points[0].Figure, segment);
            this.SelectedLines.Add(selectedLine);

            if (this.Canvas != null)
            {
                selectedLine.Update(this.Canvas.Owner.Scale,centerPoint,angle);
            }
            
        }

        /// <summary>
        /// Clears the flags of all the segment's handles, including anchors shared with a
        /// still-selected neighbour, and removes its highlight.
        /// </summary>
        public void DeselectSegment(IFreeFormSegment segment)
        {
            var points = GetSegmentPoints(segment);
            foreach (var point in points)
            {
                point.SetSelected(false);
                this.pointsOnSelectedLines.Remove(point);
            }

            this.SelectedLines.Remove(segment);
        }

        /// <summary>
        /// Returns every handle related to the segment: two anchors for a line, and two anchors
        /// plus two control handles for a Bezier.
        /// </summary>
        private List<UIFreeFormElementPoint> GetSegmentPoints(IFreeFormSegment segment)
        {
            return this.pointList
                .Where(point => point.Segments.Contains(segment))
                .ToList();
        }

        /// <summary>
        /// Does the control-line part of SelectPoint without changing any point flags.
        /// </summary>
        public void SelectControlLine(IUIFreeFormElementPoint point)
        {
            // コントロールポイントならセグメント以外の線も表示
            if (point.IsControlPoint)
            {
                foreach (var ctrlLine in this.ControlLines)
                {
                    if (ctrlLine.HasPoint(point))
                    {
                        ctrlLine.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live list, so the caller sees later changes and may see a shared handle
        /// twice.
        /// </summary>
        public IEnumerable<IUIFreeFormElementPoint> GetPointsOnSelectedLines()
        {
            return this.pointsOnSelectedLines;
        }

        /// <summary>
        /// ポイントを選択する
        /// </summary>
        /// <param name="points"></param>
        public void SelectPoint(IUIFreeFormElementPoint[] points)
        {
            foreach (var point in points)
            {
                ((UIFreeFormElementPoint)point).SetSelected(true);
            }
        }

        public void SelectPoint(IEnumerable<IUIFreeFormElementPoint> points) { SelectPoint(points.ToArray()); }

        public IEnumerable<IUIFreeFormElementPoint> GetRepaintPoint(IUIFreeFormElementPoint dragingPoint)
        {
            // An unregistered handle gives an empty list; a registered one yields itself plus its
            // linked handles.
            return this.pointMoveTogether.Get(dragingPoint);
        }

        /// <summary>
        /// Identifies one figure from the selection. More than one selected line gives null, and
        /// exactly one gives its figure. With no selected lines, exactly one selected handle is
        /// required, so two handles selected in the same figure still give null.
        /// </summary>
        private PathSegmentCollection GetSelectedPathSegmentCollection()
        {
            if (this.SelectedLines.Items.Count > 1)
            {
                return null;
            }

            if (this.SelectedLines.Items.Count == 1)
            {
                return SelectedLines.Items[0].Figure;
            }

            var selectedPoints = this.pointList
                .Where(p => p.IsSelected)
                .ToList();

            if (selectedPoints.Count() != 1)
            {
                return null;
            }

            return selectedPoints[0].Figure;
        }

        public bool CanClosePath()
        {
            var figure = GetSelectedPathSegmentCollection();
            if (figure == null)
            {
                return false;
            }

            // Only an open figure can be closed.
            return figure.Closed == false;
        }

        /// <summary>
        /// Opening needs exactly one selected line, whose segment is passed to Open; this check
        /// does not look at whether the figure is closed.
        /// </summary>
        public bool CanOpenPath()
        {
            if (this.SelectedLines.Items.Count != 1)
            {
                return false;
            }
            return true;
        }

        public void ClosePath()
        {
            var figure = GetSelectedPathSegmentCollection();
            if (figure == null)
            {
                return;
            }
            figure.Close();
        }

        public void OpenPath()
        {
            if (this.SelectedLines.Items.Count != 1)
            {
                return;
            }

            var line = this.SelectedLines.Items[0];
            var segment = line.Segment;

            line.Figure.Open(segment);
        }

        /// <summary>
        /// Mirrors a control handle through its anchor by turning its position 180 about
        /// StartEndPoint and moving the first opposite handle there. Anchors and handles without an
        /// opposite are ignored, and only the first opposite is moved.
        /// </summary>
        public void MoveSymmetricalPoint(IUIFreeFormElementPoint point)
        {
            var ctrlPoint = point as UIFreeFormElementConrtolPoint;

            if (ctrlPoint == null)
            {
                return;
            }

            if (ctrlPoint.OppositePoints.Count == 0)
            {
                // 対象のポイントが無い場合は処理なし
                return;
            }

            var opposite = ctrlPoint.OppositePoints.First();
            var anchorPoint = ctrlPoint.StartEndPoint.Segments.Points[0].GetPoint();
            var currentPoint = ctrlPoint.Segments.Points[0].GetPoint();
            var rotate = 180.0;

            var d = currentPoint.RotateAround(rotate, anchorPoint);
            opposite.MoveTo(d);
        }

        /// <summary>
        /// 選択したセグメントの種類を変更する
        /// </summary>
        /// <param name="freeFormSegmentType"></param>
        public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
        {
            // Changes the type of the selected segments, then rebuilds every handle, since a
            // Bezier carries control handles that a line lacks.
            this.SelectedLines.SetSegmentType(freeFormSegmentType);

            // ToArray takes a snapshot before ClearSelectionPoint and the Clear below empty
            // SelectedLines; a lazy query would then yield nothing.
            var segments =
                this.SelectedLines.Items.Select(line => line.Segment).ToArray();

            ClearSelectionPoint();

            // The frame is taken off the canvas because InitPath adds it back after rebuilding
            // from the updated figure.
            this.Canvas.Remove(this);
            FreeForm.UpdateFigurePoint();
            InitPath();

            SetControlPointVisibility(this.controlPointVisibility);

            this.SelectedLines.Clear();
            // Control点による更新が最後に行われるようにしたい
            var em = ((IScanCanvasObject)this.FreeForm).Manager.ElementManager as ElementManager;
            // The manager's link flag is off only while the segments are reselected, then set back
            // to its earlier value.
            var bb = em.IsControlPointLink;
            em.IsControlPointLink = false;
            UpdateSelectStatus(segments);
            em.IsControlPointLink = bb;

            // Redraws everything at the last stored scale.
            Update(this.Scale);
        }

        private void UpdateSelectStatus(IFreeFormSegment[] segments)
        {
            // Reselects only the anchors of the given segments through the element manager, with
            // control handles filtered out. An anchor shared by two segments appears twice in the
            // sequence.
            var elementManager = ((IScanCanvasObject)this.FreeForm).Manager.ElementManager as ElementManager;
            var points = segments
                .SelectMany(segment => GetSegmentPoints(segment))
                .Where(point => (point is UIFreeFormElementConrtolPoint) == false);

            elementManager.Select(points);
        }

        public IEnumerable<IFreeFormSegment> GetSelectedSegments()
        {
            return SelectedLines.Items.Select(line => line.Segment);
        }

        public IEnumerable<IUIFreeFormElementPoint> GetSelectedPoints()
        {
            // The query is lazy, so it reflects the selection at the time it is enumerated.
            return this.pointList.Where(p => p.IsSelected);
        }

        /// <summary>
        /// Changes only the caller's set. For a control handle, every handle of the segment is
        /// removed from it; otherwise only the point itself is removed.
        /// </summary>
        public void DeselectPoint(IUIFreeFormElementPoint point, IFreeFormSegment segment, HashSet<IUIFreeFormElementPoint> selectedPoints)
        {
            if (point.IsControlPoint)
            {
                // ハンドルポイントは前後のセグメントを解除する
                GetSegmentPoints(segment).ForEach(p => selectedPoints.Remove(p));
            }
            else
            {
                selectedPoints.Remove(point);
            }
        }

        /// <summary>
        /// ポイントの線の上で、一緒に動くポイント情報を保持するオブジェクト
        /// </summary>
        private class PointToPoints
        {
            /// <summary>
            /// Links value to key one way. Registering key first means its set also holds key
            /// itself, and a repeated link collapses in the HashSet.
            /// </summary>
            public void Add(IUIFreeFormElementPoint key, IUIFreeFormElementPoint value)
            {
                Add(key);
                this.pointMoveTogether[key].Add(value);
            }

            public IEnumerable<IUIFreeFormElementPoint> Get(IUIFreeFormElementPoint key)
            {
                if (this.pointMoveTogether.TryGetValue(key, out var result))
                {
                    return result;
                }

                return new List<IUIFreeFormElementPoint>();
            }

            /// <summary>
            /// A new key starts with a set containing only itself; a repeat call keeps the existing
            /// links.
            /// </summary>
            public void Add(IUIFreeFormElementPoint key)
            {
                if (this.pointMoveTogether.ContainsKey(key) == false)
                {
                    this.pointMoveTogether.Add(key, new HashSet<IUIFreeFormElementPoint>());
                    this.pointMoveTogether[key].Add(key);
                }
            }

            public void Clear()
            {
                this.pointMoveTogether.Clear();
            }

            private Dictionary<IUIFreeFormElementPoint, HashSet<IUIFreeFormElementPoint>> pointMoveTogether = new Dictionary<IUIFreeFormElementPoint, HashSet<IUIFreeFormElementPoint>>();
        }
    }
}
