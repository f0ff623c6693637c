/*
 * Click-by-click path tool: each press and release commits a point, and dragging before the
 * release turns that segment into a cubic bezier. Points and the preview FreeForm use canvas
 * coordinates, and AddPoint rebuilds the preview from a copy of Points plus the pending point. An
 * IPathFigureMark shows the same vertices and handles in screen coordinates taken from the event's
 * SelectPosition. Pressing near the first point closes the path, a double click finishes it open,
 * and Began keeps Begin and End from running twice; UpdatePoints recomputes the screen-space state
 * after a zoom change.
 */
using ScanCanvas.Figure;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using static ScanCanvas.Global;

namespace ScanCanvas.FigureCreator
{
	/// <summary>
	///   FigureCreatorBase을 상속받는 pathfigure 생성자.
	/// </summary>
	public class PathFigureCreator : FigureCreatorBase
	{
		#region Properties (Public)

		/// <summary>
		/// Set by the first Begin and cleared by End, so repeated calls in between do nothing.
		/// </summary>
		public bool Began
		{
			get;
			private set;
		}

		#endregion

		#region Constructors (Public)

		public PathFigureCreator(ICanvasManager man)
			: base(man)
		{
		}

		#endregion

		#region Methods (Private)

		IPathFigureMark mMark;
		bool mEliminated;
		/// <summary>
		/// Result of CheckClose at the last press: true closes the path, false finishes it open,
		/// null keeps drawing. While it is not null, MouseMove does nothing.
		/// </summary>
		bool? mCloseStatus;
		/// <summary>
		/// Point that the next release commits.
		/// </summary>
		PathPoint mCurrent;
		/// <summary>
		/// Bezier point built by the last drag; the next press reuses it as its current point.
		/// </summary>
		PathPoint mLast;

		bool mDragging;
		/// <summary>
		/// mIsBezier marks the current segment as dragged into a curve. mOldIsBezier records that
		/// the previous segment was a curve, which makes MouseMove mirror that curve's stored
		/// handle.
		/// </summary>
		bool mIsBezier;
		bool mOldIsBezier;
		double mStartX;
		double mStartY;
		double mSelectionX;
		double mSelectionY;
		double mOldSelectionX;
		double mOldSelectionY;
		/// <summary>
		/// Offset from Prev's second control point to Prev. Adding it to Prev reflects that control
		/// point through Prev, and the result is the first control of the next curve.
		/// </summary>
		double mPrevDX;
		double mPrevDY;
		/// <summary>
		/// Screen-space anchor and first handle last sent to the mark by MoveCurrent; MouseUp
		/// copies them into the mOld fields.
		/// </summary>
		double mX1;
		double mY1;
		double mCX1;
		double mCY1;
		double mOldX1;
		double mOldY1;
		double mOldCX1;
		double mOldCY1;

		/// <summary>
		/// Clears the points, the pending point, the close status and the mark, but not the drag
		/// and bezier flags.
		/// </summary>
		void InnerFinal()
		{
			this.mCloseStatus = null;
			this.mCurrent = null;
			this.Points.Clear();
			this.mMark?.Clear();
		}
		#endregion

		#region Methods (Public)

		/// <summary>
		/// An unfinished path is finished open. base.Final then calls End, which does nothing once
		/// Close has already ended the drawing.
		/// </summary>
		public override void Final()
		{
			if (this.Began)
			{
				this.Close(false);
			}
			base.Final();

			this.InnerFinal();
		}

		protected override void OnReady()
		{
			this.mMark = Global.NativeOperator.CreatePathFigureMark(this.Manager);
		}

		protected override void Begin(SCMessageBase message, bool needBeginUpdate)
		{
			if (this.Began)
			{
				return;
			}
			base.Begin(message, needBeginUpdate);
			this.Began = true;
		}

		protected override void End(SCMessageBase message, bool needBeginUpdate)
		{
			if (this.Began)
			{
				this.Began = false;
				base.End(message, needBeginUpdate);
			}
		}

		/// <summary>
		///   시작점과 동일한 좌표의 점을 넣으려 하면 걸러낸다.
		/// </summary>
		bool CheckSameAsStartPoint(double x, double y)
		{
			// Only checked while the start point is the only point. The flag is kept so that
			// MouseUp ignores the release of a filtered press.
			this.mEliminated = false;

			if (this.Count == 1)
			{
				var point = this.Points[0];
				if (point.X == x && point.Y == y)
				{
					this.mEliminated = true;
				}
			}
			return this.mEliminated;
		}

		protected override void MouseDown(double x, double y)
		{
			// The press is snapped first, so the close and duplicate checks see the snapped
			// position.
			var pt = this.MouseArgs.SelectPosition;
			this.AdjustPoint(ref x, ref y, ref pt);
			if (this.CheckSameAsStartPoint(x, y))
			{
				return;
			}

			this.mStartX = x;
			this.mStartY = y;
			this.mDragging = true;
			this.mIsBezier = false;

			this.mOldSelectionX = this.mSelectionX;
			this.mOldSelectionY = this.mSelectionY;
			this.mSelectionX = pt.X;
			this.mSelectionY = pt.Y;

			// After a dragged curve, the press continues from the bezier point built during the
			// drag instead of creating a new corner point.
			if (this.mLast == null)
			{
				this.mCurrent = this.CreatePathPoint(x, y);
			}
			else
			{
				this.mCurrent = this.mLast;
			}
			this.mLast = null;

			this.mMark.ClearControlPoints();
			// Within range of the first point, the pending point is pinned exactly onto it, so a
			// closed path ends where it started.
			this.mCloseStatus = this.CheckClose(x, y, (x0, y0) =>
			{
				// 인식범위 내이면 끝점을 시작점과 같게 맞춰준다.
				this.mCurrent.X = x0;
				this.mCurrent.Y = y0;
			});

			if (!this.mCloseStatus.HasValue)
			{
				// The first point of a path starts the mark and begins the drawing session.
				if (this.Count == 0)
				{
					// add start point
					this.mMark.AddStart(pt.X, pt.Y);
					this.Begin(new InputPathMessage_BeginInput(), true);
				}
				// add point
				this.mMark.Add(pt.X, pt.Y);
			}
		}

		protected override void MouseUp(double x, double y)
		{
			if (this.mEliminated)
			{
				return;
			}

			var pt = this.MouseArgs.SelectPosition;
			this.AdjustPoint(ref x, ref y, ref pt);

			// A normal release commits mCurrent; a pending close status finishes the path instead.
			if (!this.mCloseStatus.HasValue)
			{
				this.AddPoint();
			}
			else
			{
				this.Close(this.mCloseStatus);
			}
			this.mDragging = false;
			this.mStartX = x;
			this.mStartY = y;

			this.mPrevDX = 0;
			this.mPrevDY = 0;
			// Right after a curve, the release adds one straight preview point at the release
			// position, so the next drag mirrors the handle of that curve. On the following
			// release the flag is reset.
			if (this.mOldIsBezier)
			{
				this.mOldIsBezier = false;
			}
			else
			{
				this.mOldIsBezier = this.mIsBezier;
				if (this.mOldIsBezier)
				{
					this.mLast = null;
					this.mCurrent = this.CreatePathPoint(x, y);
					this.AddPoint(this.mCurrent, false);
				}
			}

			// Shift angle snapping stays off right after a curve.
			this.NeedSnap = !this.mOldIsBezier;

			this.mOldX1 = this.mX1;
			this.mOldY1 = this.mY1;
			this.mOldCX1 = this.mCX1;
			this.mOldCY1 = this.mCY1;
		}

		protected override void MouseMove(double x, double y)
		{
			if (this.mMark == null)
			{
				return;
			}

			// Inrange 내이면 MouseMove를 막는다...;
			if (this.mCloseStatus.HasValue)
			{
				return;
			}

			var pt = this.MouseArgs.SelectPosition;
			var snap = this.AdjustPoint(ref x, ref y, ref pt);

			var count = this.Count;
			if (count > 0 && (this.mDragging || this.mIsBezier))
			{
				// DragRange 내이면 로직을 처리하지 않는다.
				if (this.Prev == null || this.CheckInRange(this.mStartX, this.mStartY, x, y, this.DragRange))
				{
					return;
				}

				if (!this.mIsBezier)
				{
					this.mIsBezier = true;
					this.NeedSnap = false;
					if (this.mOldIsBezier)
					{
						this.mPrevDX = this.Prev.X - this.Prev.CX2;
						this.mPrevDY = this.Prev.Y - this.Prev.CY2;
					}

					this.mOldIsBezier = false;
				}

				if (this.mIsBezier)
				{
					var dx = x - this.mStartX;
					var dy = y - this.mStartY;
					double px1, py1, cx1, cy1, cx2, cy2;
					double x1, y1;

					// After a previous curve, the endpoint follows the pointer and the mark
					// redraws the earlier handle from its stored values. Otherwise the endpoint
					// stays at the press and the handle follows the drag, mirrored about the press
					// in screen space.
					if (this.mOldIsBezier)
					{
						x1 = x;
						y1 = y;
						dx = this.mOldCX1 - this.mOldX1;
						dy = this.mOldCY1 - this.mOldY1;
						px1 = this.mOldX1;
						py1 = this.mOldY1;
						cx1 = this.mOldCX1;
						cy1 = this.mOldCY1;
						cx2 = this.mOldX1 - dx;
						cy2 = this.mOldY1 - dy;
					}
					else
					{
						x1 = this.mStartX;
						y1 = this.mStartY;
						var dpx = pt.X - this.mSelectionX;
						var dpy = pt.Y - this.mSelectionY;

						px1 = this.mSelectionX;
						py1 = this.mSelectionY;
						cx1 = this.mSelectionX + dpx;
						cy1 = this.mSelectionY + dpy;
						cx2 = this.mSelectionX - dpx;
						cy2 = this.mSelectionY - dpy;
					}

					// The second control mirrors the drag about the press. With no preceding
					// curve, a press at (100, 100) dragged to (130, 110) gives dx = 30, dy = 10
					// and a control point at (70, 90).
					var pp1 = this.CreatePathPoint(x1, y1, this.Prev.X + this.mPrevDX, this.Prev.Y + this.mPrevDY, this.mStartX - dx, this.mStartY - dy);
					this.AddPoint(pp1, false);

					// 기존 커맨드 삭제. 베지어 계산후 추가하는 것 때문. 바뀐 좌표 넣어준다.
					this.mMark.DeleteCurrent();
					this.MoveCurrent(px1, py1, cx1, cy1, cx2, cy2);

					// 이제 커맨드 추가한다.
					this.mMark.Add(pt.X, pt.Y);

					// The curve point becomes the pending point, and mLast lets the next press
					// continue from it.
					this.mCurrent = pp1;
					this.mLast = pp1;
				}
			}
			else
			{
				if (count > 0)
				{
					// Plain move: a straight preview segment to the pointer, not yet committed.
					var pp1 = this.CreatePathPoint(x, y);
					this.mCurrent = pp1;
					this.AddPoint(pp1, false);
				}

				this.mMark.MoveCurrent(pt.X, pt.Y);
			}

			// The mark shows a snapped indicator only when AdjustPoint snapped to a path point or
			// to a PointSnapper point.
			if (snap)
			{
				this.mMark.CreateSnapped(pt.X, pt.Y);
			}
			else
			{
				this.mMark.DeleteSnapped();
			}
		}

		/// <summary>
		///   더블클릭하면 path를 닫지 않고 입력을 마친다.
		/// </summary>
		protected override void MouseDoubleClick(double x, double y)
		{
			if (this.CheckSameAsStartPoint(x, y))
			{
				return;
			}
			// Needs at least two committed points; with fewer the double click is ignored.
			if (this.Count > 1)
			{
				this.mCurrent = null;
				this.Close(false);
			}
		}

		void MoveCurrent(double x1, double y1, double cx1, double cy1, double cx2, double cy2)
		{
			this.mX1 = x1;
			this.mY1 = y1;
			this.mCX1 = cx1;
			this.mCY1 = cy1;
			this.mMark.MoveCurrent(x1, y1, cx1, cy1, cx2, cy2);
		}

		protected override void PreCreatePathPoint(ref double x, ref double y)
		{
			// Every point created here passes through the canvas's simple grid snap.
			this.Manager.CanvasManager.GridSnapSimple(ref x, ref y);
		}

		void SetAdjustPoint(double x, double y, ref DoublePoint p)
		{
			var newPoint = Global.NativeOperator.CanvasToScreen(this.Manager, x, y);
			p.X = newPoint.X;
			p.Y = newPoint.Y;
		}

		/// <summary>
		/// Snaps in order: first to an existing point of this path, then to a PointSnapper point,
		/// then to the grid only if neither matched. x and y are canvas coordinates and p is the
		/// matching screen position. For the first path point the screen position is recomputed
		/// from canvas coordinates, while other points reuse their stored selection position.
		/// Returns whether a point snap happened.
		/// </summary>
		bool AdjustPoint(ref double x, ref double y, ref DoublePoint p)
		{
			var snap = false;

			for (int i = 0; i < Points.Count; ++i)
			{
				var point = Points[i];
				if (this.CheckInRange(point.X, point.Y, x, y, this.AllowedRange))
				{
					x = point.X;
					y = point.Y;
					if (i == 0)
					{
						SetAdjustPoint(x, y, ref p);
					}
					else
					{
						p.X = point.SelectionX;
						p.Y = point.SelectionY;
					}
					snap = true;
					break;
				}
			}

			var pointSnapper = new PointSnapper(this.Manager);
			var snapPoint = pointSnapper.GetSnapPoint(x, y, this.AllowedRange);
			if (snapPoint != null)
			{
				x = snapPoint.Pt.X;
				y = snapPoint.Pt.Y;
				this.SetAdjustPoint(x, y, ref p);
				snap = true;
			}

			if (!snap && this.Manager.CanvasManager.IsGridSnap)
			{
				// The screen position is converted to canvas, snapped and converted back, so the
				// mark lands on the same grid node as x and y.
				var pt = Global.NativeOperator.ScreenToCanvas(this.Manager, p.X, p.Y);
				var xx = pt.X;
				var yy = pt.Y;
				this.Manager.CanvasManager.GridSnapSimple(ref xx, ref yy);
				pt = Global.NativeOperator.CanvasToScreen(this.Manager, xx, yy);
				p.X = pt.X;
				p.Y = pt.Y;
				this.Manager.CanvasManager.GridSnapSimple(ref x, ref y);
			}
			return snap;
		}

		void AddPoint()
		{
			if (this.mCurrent == null)
			{
				return;
			}
			if (this.mCurrent.IsBezier)
			{
				this.AddPoint(this.mCurrent.X, this.mCurrent.Y, this.mCurrent.CX1, this.mCurrent.CY1, this.mCurrent.CX2, this.mCurrent.CY2, true, true);
			}
			else
			{
				this.AddPoint(this.mCurrent.X, this.mCurrent.Y, 0, 0, 0, 0, false, true);
			}
		}

		void AddPoint(PathPoint pp, bool needAdd)
		{
			if (pp == null)
			{
				return;
			}
			this.AddPoint(pp.X, pp.Y, pp.CX1, pp.CY1, pp.CX2, pp.CY2, pp.IsBezier, needAdd);
		}

		void AddPoint(double x, double y, double cx1, double cy1, double cx2, double cy2, bool isBezier, bool needAdd)
		{
			// The preview is built from a copy of Points plus the new point; the point is
			// committed to Points only when needAdd is set.
			var newPoints = this.ClonePoints();
			PathPoint pp;
			if (isBezier)
			{
				pp = this.CreatePathPoint(x, y, cx1, cy1, cx2, cy2);
			}
			else
			{
				pp = this.CreatePathPoint(x, y);
			}
			if (needAdd)
			{
				this.Add(pp);
			}
			newPoints.Add(pp);
			this.CreateFigure(newPoints, true);
		}
		protected override void Close(bool? isClose)
		{
			if (!isClose.HasValue)
			{
				return;
			}
			// Two identical points make no shape, so the path is left unfinished.
			if (this.Count == 2)
			{
				var one = this.Points[0];
				var two = this.Points[1];
				if (one.X == two.X && one.Y == two.Y)
				{
					return;
				}
			}

			// Closing commits the pending point. Finishing open rebuilds from the committed points
			// only, with fill 0, and the finally block restores the fill color even if the build
			// throws.
			if (isClose.Value)
			{
				this.AddPoint(this.mCurrent, true);
			}
			else
			{
				var fillColor = this.FillColor;
				try
				{
					this.FillColor = 0;
					this.CreateFigure(false);
				}
				finally
				{
					this.FillColor = fillColor;
				}
			}

			// The first figure of the built geometry is marked closed only when the path was
			// closed.
			var collection = this.FreeForm?.Figure?.Figures?.Figures[0];
			if (isClose.Value && collection != null)
			{
				collection.Closed = true;
			}
			this.InnerFinal();
			this.End(new InputPathMessage_EndInput(), true);
		}

		DoublePoint CanvasToScreen(double x, double y)
		{
			return Global.NativeOperator.CanvasToScreen(this.Manager, x, y);
		}

		/// <summary>
		/// Rebuilds the mark from canvas points converted to the current screen scale and re-adds
		/// each point, which rebuilds the preview once per point. The last point is added to the
		/// mark again as the moving vertex, and the stored screen-space handle state of the current
		/// curve is recomputed from canvas values.
		/// </summary>
		public override void UpdatePoints()
		{
			var points = this.ClonePoints();
			if (points.Count == 0)
			{
				return;
			}

			this.mMark.Clear();
			this.mMark.ClearControlPoints();
			this.Points.Clear();

			for (var i = 0; i < points.Count; ++i)
			{
				var pp = points[i];
				var pt = this.CanvasToScreen(pp.X, pp.Y);
				if (i == 0)
				{
					this.mMark.AddStart(pt.X, pt.Y);
				}
				else
				{
					this.mMark.Add(pt.X, pt.Y);
				}
				this.AddPoint(pp.X, pp.Y, pp.CX1, pp.CY1, pp.CX2, pp.CY2, pp.IsBezier, true);
			}

			var last = points[points.Count - 1];
			var pt2 = this.CanvasToScreen(last.X, last.Y);
			this.mMark.Add(pt2.X, pt2.Y);

			if (this.mIsBezier)
			{
				if (!this.mDragging && this.mOldIsBezier)
				{
					this.mOldX1 = pt2.X;
					this.mOldY1 = pt2.Y;
					var pt3 = this.CanvasToScreen(last.CX2, last.CY2);
					this.mOldCX1 = pt3.X;
					this.mOldCY1 = pt3.Y;
				}
				else if (this.mDragging && !this.mOldIsBezier)
				{
					var pt3 = this.CanvasToScreen(mLast.X, this.mLast.Y);
					this.mSelectionX = pt3.X;
					this.mSelectionY = pt3.Y;
				}
			}
		}

		#endregion
	}
}
