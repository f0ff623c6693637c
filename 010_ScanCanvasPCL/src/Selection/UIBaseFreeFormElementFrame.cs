/*
 * Builds and manages the editable handles of a free-form shape's path on a selection canvas.
 * InitPath walks each figure's segments and creates anchor points, two control points per Bezier
 * and the control lines. Anchors are shared between consecutive segments, and in a closed figure
 * between the last segment and the first. pointMoveTogether maps each point to the points dragged
 * with it. Selection lives in each point's flag, SelectedLines and pointsOnSelectedLines, which
 * change together; SetSegmentType rebuilds all handles and then restores the selection.
 */
using ScanCanvas.UI.Figure;
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseFreeFormElementFrame : IUIFreeFormElementFrame
	{
		public ISelectionCanvasContainer Canvas { get; }

		public UIFreeFormSelectedLineList SelectedLines { get; }
		public UIBaseFreeFormElementLines Line { get; private set; }
		public UIBaseFreeFormElementAddPoint AddPoint { get; private set; }

		public bool ControlPointVisibility
		{
			get { return controlPointVisibility; }
			set { SetControlPointVisibility( value ); }
		}

		/// <summary>
		/// Only control lines and control points are affected; anchors keep their visibility. The
		/// canvas redraws once, after all changes.
		/// </summary>
		void SetControlPointVisibility(bool value)
		{
			controlPointVisibility = value;

			foreach (var c in ControlLines)
			{
				c.IsVisible = value;
			}

			foreach (var p in Points.Where(p => p.IsControlPoint))
			{
				p.IsVisible = value;
			}
			Canvas.Update();
		}

		protected abstract IUIFreeFormElementStartEndPoint InitStartEndPoint(PathSegmentCollection figure);

		protected abstract IUIFreeFormElementControlPoint InitControlPoint(PathSegmentCollection figure);

		protected abstract IUIFreeFormBezierControlLine InitControlLine(IUIFreeFormElementStartEndPoint end,
			IUIFreeFormElementControlPoint ctrl);

		protected abstract IUIFreeFormSelectedLine InitSelectedLine(PathSegmentCollection figure, IFreeFormSegment segment);

		protected abstract UIBaseFreeFormElementLines InitElementLine();

		protected abstract UIBaseFreeFormElementAddPoint InitElementAddPoint();

		protected IFreeForm FreeForm { get; }

		public IList<IUIFreeFormElementPoint> Points { get; } = new List<IUIFreeFormElementPoint>();
		public IList<IUIFreeFormBezierControlLine> ControlLines { get; } = new List<IUIFreeFormBezierControlLine>();

		/// <summary>
		/// Points selected through whole segments. A point shared by two selected segments is
		/// listed twice.
		/// </summary>
		private List<IUIFreeFormElementPoint> pointsOnSelectedLines = new List<IUIFreeFormElementPoint>();

		public bool IsControlPointLink { get; set; } = true;
		private bool controlPointVisibility = true;
		/// <summary>
		/// Maps each point to the points repainted with it while it is dragged; InitPath rebuilds
		/// it.
		/// </summary>
		PointToPoints pointMoveTogether = new PointToPoints();

		public UIBaseFreeFormElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvas)
		{
			var c = canvas;

			// SelectedLines, FreeForm and Canvas must be set before InitPath, which reads FreeForm
			// and adds this frame to Canvas. InitPath calls the abstract Init methods, so the
			// overrides run before a subclass constructor body.
			SelectedLines = new UIFreeFormSelectedLineList(c);
			FreeForm = freeForm;
			Canvas = c;

			InitPath();
		}

		void InitPathLine(PathSegmentCollection figure, IFreeFormSegment segment, bool last,
			ref IUIFreeFormElementStartEndPoint startPoint, ref IUIFreeFormElementStartEndPoint endPoint)
		{
			// The previous segment's end anchor becomes this segment's start, so adjacent segments
			// share one point. Only a figure's first segment creates a new start anchor.
			if (endPoint != null)
			{
				endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.LineStart));
			}
			else
			{
				startPoint = InitStartEndPoint(figure);
				startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.LineStart));
				Points.Add(startPoint);
				pointMoveTogether.Add(startPoint);
			}

			// On the last segment of a closed figure, the end is the figure's start anchor, so no
			// extra point is made.
			if (last && figure.Closed)
			{
				startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.LineEnd));
			}
			else
			{
				endPoint = InitStartEndPoint(figure);
				endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.LineEnd));
				Points.Add(endPoint);
				pointMoveTogether.Add(endPoint);
			}
		}

		void InitPathBezier(PathSegmentCollection figure, IFreeFormSegment segment, bool first, bool last,
			ref IUIFreeFormElementStartEndPoint startPoint, ref IUIFreeFormElementStartEndPoint endPoint,
			ref IUIFreeFormElementControlPoint preBezierCtrlPoint2, ref IUIFreeFormElementControlPoint startCtrlPoint1)
		{
			if (endPoint != null)
			{
				endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierStart));
			}
			else
			{
				startPoint = InitStartEndPoint(figure);
				startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierStart));
				Points.Add(startPoint);
				// A new start anchor also becomes endPoint, so bc1 below attaches to it.
				endPoint = startPoint;
			}

			// bc1 belongs to the start anchor; dragging that anchor drags bc1 through
			// RelationPoints and pointMoveTogether.
			var bc1 = InitControlPoint(figure);
			bc1.StartEndPoint = endPoint;
			bc1.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierControl1));
			Points.Add(bc1);
			ControlLines.Add(InitControlLine(endPoint, bc1));
			pointMoveTogether.Add(bc1);

			// bc2's anchor is not known yet; its StartEndPoint is set once the end anchor is
			// chosen below.
			var bc2 = InitControlPoint(figure);
			bc2.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierControl2));
			Points.Add(bc2);
			pointMoveTogether.Add(bc2);

			endPoint.RelationPoints.Add(bc1.Segments.Points[0]);
			pointMoveTogether.Add(endPoint, bc1);

			if (last && figure.Closed)
			{
				startPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierEnd));
				endPoint = startPoint;
			}
			else
			{
				endPoint = InitStartEndPoint(figure);
				endPoint.Segments.Add(new FreeFormPointRelation(figure, segment, FreeFormPointRelation.PointKind.BezierEnd));
				Points.Add(endPoint);
			}
			ControlLines.Add(InitControlLine(endPoint, bc2));
			
			bc2.StartEndPoint = endPoint;
			endPoint.RelationPoints.Add(bc2.Segments.Points[0]);
			pointMoveTogether.Add(endPoint, bc2);

			// For two Beziers in a row, this bc1 and the previous bc2 sit on opposite sides of the
			// shared anchor and are linked both ways. A Line in between resets preBezierCtrlPoint2
			// to null, so no link is made.
			if (preBezierCtrlPoint2 != null)
			{
				bc1.OppositePoints.Add(preBezierCtrlPoint2.Segments.Points[0]); 
				preBezierCtrlPoint2.OppositePoints.Add(bc1.Segments.Points[0]);
				pointMoveTogether.Add(bc1, preBezierCtrlPoint2);
				pointMoveTogether.Add(preBezierCtrlPoint2, bc1);
			}
			// When a closed figure of two or more segments starts with a Bezier, its last bc2 and
			// first bc1 share the start anchor and are linked the same way.
			if (last && !first && figure.Closed && startCtrlPoint1 != null)
			{
				bc2.OppositePoints.Add(startCtrlPoint1.Segments.Points[0]);
				startCtrlPoint1.OppositePoints.Add(bc2.Segments.Points[0]);
				pointMoveTogether.Add(bc2, startCtrlPoint1);
				pointMoveTogether.Add(startCtrlPoint1, bc2);
			}

			if (first)
			{
				startCtrlPoint1 = bc1;
			}
			preBezierCtrlPoint2 = bc2;
		}

		void InitPath()
		{
			// Cleared so that a rebuild from SetSegmentType does not keep entries for the old
			// points.
			pointMoveTogether.Clear();
			foreach (var fig in FreeForm.Figure.Figures.Figures)
			{
				IUIFreeFormElementStartEndPoint startPoint = null;
				IUIFreeFormElementStartEndPoint endPoint = null;
				IUIFreeFormElementControlPoint preBezierCtrlPoint2 = null;
				IUIFreeFormElementControlPoint startCtrlPoint1 = null;
				// Needs every figure to have at least one segment. The first and last segments are
				// identified by reference.
				var first = fig.Items[0];
				var last = fig.Items[fig.Items.Count - 1];
				foreach (var segment in fig.Items)
				{
					var isFirst = segment == first;
					var isLast = segment == last;
					// Segments that are neither Line nor Bezier get no handles.
					if (segment is Line)
					{
						InitPathLine(fig, segment, isLast, ref startPoint, ref endPoint);
						preBezierCtrlPoint2 = null;
					}
					else if (segment is Bezier)
					{
						InitPathBezier(fig, segment, isFirst, isLast, ref startPoint, ref endPoint, ref preBezierCtrlPoint2, ref startCtrlPoint1);
					}
				}
			}

			Line = InitElementLine();
			AddPoint = InitElementAddPoint();
			Canvas.Add(this);
		}

		public void Update()
		{
			Update(Points);
		}

		/// <summary>
		/// Each point is refreshed together with its lines. The path line and the selected-line
		/// overlays follow, placed with the object's centre and angle.
		/// </summary>
		public void Update(IEnumerable<IUIFreeFormElementPoint> points)
		{
			foreach (var p in points)
			{
				p.Update();
				foreach (var l in p.Lines)
				{
					l.Update();
				}
			}

			Line.Update();

			var centerPoint = FreeForm.ObjFrame.GetCenterPoint();
			SelectedLines.Update(centerPoint, FreeForm.Angle);
		}

		public void ClearSelectionPoint()
		{
			foreach (var p in Points)
			{
				p.SetSelected(false);
			}
			SelectedLines.Clear();
			foreach (var c in ControlLines)
			{
				c.SetSelected(false);
			}
			pointsOnSelectedLines.Clear();
		}

		/// <summary>
		/// A selected-line overlay is added only when the point reports a segment; a control point
		/// also selects its control lines.
		/// </summary>
		public void SelectPoint(IUIFreeFormElementPoint point)
		{
			point.SetSelected(true);
			var segment = point.GetSelectionSegment();
			if (segment != null)
			{
				SelectedLines.Add(InitSelectedLine(point.Figure, segment));
			}

			// BともB'もセレクトの場合のみ
			if (point.IsControlPoint)
			{
				foreach (var l in ControlLines)
				{
					if (l.HasPoint(point))
					{
						l.SetSelected(true);
					}
				}
			}
		}

		public void DeselectPointOnly(IUIFreeFormElementPoint point)
		{
			point.SetSelected(false);
		}

		public void InsertSegment()
		{
			FreeForm.InsertSegment(GetSelectedSegments());
		}

        public void DeleteSegment(UIFreeFormElementPointList items)
        {
			// 削除したセグメントに紐付いている点の点情報を削除する
			foreach (var item in items.ExcludeStartPoint())
			{
				// Entries for start points are skipped. Figures left with no segments are then
				// removed, which keeps InitPath's rule of at least one segment per figure.
				item.Key.RemovePoints(item.Value);
			}

			// 空になったセグメント削除
			FreeForm.Figure.Figures.Figures.RemoveAll(line => line.Items.Count == 0);
        }

		public IList<IUIFreeFormElementPoint> GetElementPointList()
		{
			return Points;
		}

		/// <summary>
		/// パスの点情報取得
		/// </summary>
		/// <param name="segment">パスの要素</param>
		/// <param name="pointKind">指定したパスに紐付いている点の種別</param>
		public IUIFreeFormElementPoint GetPoint(IFreeFormSegment segment, FreeFormPointRelation.PointKind pointKind)
		{
			// Returns the first point tied to the segment in that role, or null if there is none.
			return Points.FirstOrDefault(p => p.Segments.Contains( segment, pointKind ));
		}

		public void SelectSegments(IFreeFormSegment[] segments)
		{
			foreach (var s in segments)
			{
				// 選択セグメントの点情報を取得
				var segmentPoints = GetSegmentPoints( s );

				foreach (var p in segmentPoints)
				{
					p.SetSelected(true);
					pointsOnSelectedLines.Add(p);
				}

				// segmentPoints[0] needs the segment to have at least one handle; all of them
				// share its figure.
				SelectedLines.Add(InitSelectedLine(segmentPoints[0].Figure, s));
			}
		}

		public void SelectSegment(IFreeFormSegment segment, DoublePoint centerPoint, double angle)
		{
			var points = GetSegmentPoints(segment);
			foreach (var p in points)
			{
				p.SetSelected(true);
				pointsOnSelectedLines.Add(p);
			}

			var selectedLine = InitSelectedLine(points[0].Figure, segment);
			SelectedLines.Add(selectedLine);

			// Unlike SelectSegments, this places the new overlay right away with the given centre
			// and angle.
			if (Canvas != null)
			{
				selectedLine.Update(centerPoint, angle);
			}
		}

		public void DeselectSegment(IFreeFormSegment segment)
		{
			foreach (var p in GetSegmentPoints(segment))
			{
				p.SetSelected(false);
				// List.Remove drops only one occurrence, so a point that also lies on another
				// selected segment stays listed.
				pointsOnSelectedLines.Remove(p);
			}

			SelectedLines.Remove(segment);
		}

		List<IUIFreeFormElementPoint> GetSegmentPoints(IFreeFormSegment segment)
		{
			return Points.Where(point => point.Segments.Contains(segment)).ToList();
		}

		public void SelectControlLine(IUIFreeFormElementPoint point)
		{
			// BともB'もセレクトの場合のみ
			if (point.IsControlPoint)
			{
				foreach (var l in ControlLines)
				{
					if (l.HasPoint(point))
					{
						l.SetSelected(true);
					}
				}
			}
		}

		public IEnumerable<IUIFreeFormElementPoint> GetPointsOnSelectedLines()
		{
			return pointsOnSelectedLines;
		}

		public void SelectPoint(IEnumerable<IUIFreeFormElementPoint> points)
		{
			foreach (var point in points)
			{
				point.SetSelected(true);
			}
		}

		// ドラッグ中に移動させる点を取得
		public IEnumerable<IUIFreeFormElementPoint> GetRepaintPoint(IUIFreeFormElementPoint dragingPoint)
		{
			// A point missing from the map gets an empty set; a mapped point's set always includes
			// the point itself.
			return pointMoveTogether.Get(dragingPoint);
		}

		/// <summary>
		/// One selected line gives its figure and several give null. With none, the figure of the
		/// single selected point is used, and zero or several selected points give null.
		/// </summary>
		PathSegmentCollection GetSelectedPathSegmentCollection()
		{
			if (SelectedLines.Items.Count > 1)
			{
				return null;
			}

			if (SelectedLines.Items.Count == 1)
			{
				return SelectedLines.Items[0].Figure;
			}

			var points = Points.Where(p => p.IsSelected).ToList();
			if (points.Count() != 1)
			{
				return null;
			}

			return points[0].Figure;
		}

		public bool CanClosePath()
		{
			var selected = GetSelectedPathSegmentCollection();
			if (selected == null)
			{
				return false;
			}

			return !selected.Closed;
		}

		public bool CanOpenPath()
		{
			if (SelectedLines.Items.Count != 1)
			{
				return false;
			}

			return true;
		}

		public void ClosePath()
		{
			var selected = GetSelectedPathSegmentCollection();
			if (selected == null)
			{
				return;
			}

			selected.Close();
		}

		public void OpenPath()
		{
			if (SelectedLines.Items.Count != 1)
			{
				return;
			}

			var i = SelectedLines.Items[0];
			var segment = i.Segment;
			i.Figure.Open(segment);
		}

		public void MoveSymmetricalPoint(IUIFreeFormElementPoint point)
		{
			var ctrlPoint = point as IUIFreeFormElementControlPoint;
			if (ctrlPoint == null)
			{
				return;
			}

			if (ctrlPoint.OppositePoints.Count == 0)
			{
				return;
			}

			// Mirrors the control point through its anchor: anchor (10, 10) and control (14, 13)
			// put the opposite point at (6, 7). Only the first opposite point is moved.
			var center = ctrlPoint.StartEndPoint.Segments.Points[0].GetPoint();
			var owner = ctrlPoint.Segments.Points[0].GetPoint();
			var opposite = owner.RotateAround(180.0, center);

			var oppositeRelationPoint = ctrlPoint.OppositePoints.First();
			oppositeRelationPoint.MoveTo(opposite);
		}

		public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
		{
			SelectedLines.SetSegmentType(freeFormSegmentType);
			// Captured before ClearSelectionPoint empties SelectedLines, so the selection can be
			// restored after the rebuild.
			var selectedSegments = GetSelectedSegments().ToArray();

			ClearSelectionPoint();

			// The old handles leave the canvas before the lists are cleared; InitPath adds this
			// frame back.
			Canvas.Remove(this);
			Points.Clear();
			ControlLines.Clear();

			FreeForm.UpdateFigurePoint();

			InitPath();

			// The stored flag is applied again to the rebuilt points and lines.
			SetControlPointVisibility(controlPointVisibility);

			SelectedLines.Clear();

			ElementManager manager = FreeForm.Manager.ElementManager as ElementManager;

			// Control-point linking is switched off while the selection is reapplied and then set
			// back to its previous value.
			bool isLink = manager.IsControlPointLink;
			manager.IsControlPointLink = false;
			UpdateSelectStatus(selectedSegments);
			manager.IsControlPointLink = isLink;

			Update();
		}

		void UpdateSelectStatus(IFreeFormSegment[] segments)
		{
			var manager = FreeForm.Manager.ElementManager as ElementManager;
			// Only the anchors of the remembered segments are reselected; control points are left
			// out.
			var points = segments.SelectMany(segment => GetSegmentPoints(segment))
								.Where(point => !point.IsControlPoint);
			manager.Select(points);
		}

		public IEnumerable<IFreeFormSegment> GetSelectedSegments()
		{
			return SelectedLines.Items.Select(line => line.Segment);
		}

		public IEnumerable<IUIFreeFormElementPoint> GetSelectedPoints()
		{
			return Points.Where(p => p.IsSelected);
		}

		public void DeselectPoint(IUIFreeFormElementPoint point, IFreeFormSegment segment, HashSet<IUIFreeFormElementPoint> selectedPoints)
		{
			// Bの場合はB'も同時に選択解除
			if (point.IsControlPoint)
			{
				// For a control point, every point tied to the segment is removed from the set,
				// not only the one given.
				selectedPoints.RemoveWhere(p => p.Segments.Contains(segment));
				return;
			}

			selectedPoints.Remove(point);
		}

		/// <summary>
		/// Each set starts with its own key, and adding a key again keeps the set it already has.
		/// </summary>
		class PointToPoints : Dictionary<IUIFreeFormElementPoint, HashSet<IUIFreeFormElementPoint>>
		{
			public void Add(IUIFreeFormElementPoint key, IUIFreeFormElementPoint value)
			{
				Add( key );
				this[key].Add( value );
			}

			public IEnumerable<IUIFreeFormElementPoint> Get(IUIFreeFormElementPoint key)
			{
				// Falls back to an empty set when the lookup yields null, so callers can enumerate
				// without a null check.
				return EnumExtension.Get( this, key ) ?? new HashSet<IUIFreeFormElementPoint>();
			}

			public void Add(IUIFreeFormElementPoint key)
			{
				if (ContainsKey( key ))
				{
					return;
				}

				this[key] = new HashSet<IUIFreeFormElementPoint>{ key };
			}
		}
	}
}
