/*
 * Turns mouse input on a canvas into a path figure built from a list of PathPoint values, and
 * leaves the gesture logic to subclasses through the protected virtual MouseDown, MouseUp,
 * MouseMove and MouseDoubleClick overloads. The public mouse handlers resolve the Manager lazily
 * and, while Shift is held, snap the pointer to horizontal, vertical or diagonal lines; they then
 * pass canvas coordinates to those overloads. Subclasses call Begin to suspend messages, history
 * and canvas updates, add points with Add, and rebuild the preview FreeForm with CreateFigure. End
 * then moves the finished FreeForm onto the canvas, restores messages and history, selects the
 * result and clears all drawing state.
 */
using System;
using System.Collections.Generic;
using static ScanCanvas.Global.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Figure;
using ScanCanvas.Collections;
using ScanCanvas.Selection;
using ScanCanvas.Misc;
using ScanCanvas.History;
using ScanCanvas.Group;

namespace ScanCanvas.FigureCreator
{
	/// <summary>
	///   [METHODS]
	///   
	///     FigureCreatorBase(ICanvasManager)
	///       Constructor.
	///       
	///     MouseDown(SCMouseEventArgs e)
	///       Invokes when mouse down on canvas.
	///       
	///     MouseUp(SCMouseEventArgs e)
	///       Invokes when mouse up on canvas.
	///       
	///     MouseDoubleClick(SCMouseEventArgs e)
	///       Invokes when mouse double clicking on canvas.
	///       
	///     MouseMove(SCMouseEventArgs e)
	///       Invokes when mouse move over canvas.
	///       
	///     CreatePathPoint(x, y)
	///       Creates path point.
	///       
	///     CreatePathPoint(x, y, cx1, cy1, cx2, cy2)
	///       Creates beziered path point.
	///       
	///     Add(item)
	///       Adds path point to the list.
	///       
	///     Add(x, y)
	///       Creates path point and Add(item).
	///       
	///     Add(x, y, cx1, cy1, cx2, cy2)
	///       Creates beziered path point and Add(item).
	///       
	///     UpdatePoints()
	///       Call to update all points by scale value.
	/// </summary>
	public class FigureCreatorBase
	{
		#region Fields (Protected)

		/// <summary>
		/// Pointer tolerances in screen pixels. Init copies them into AllowedRange and DragRange,
		/// and CheckInRange divides them by the canvas scale.
		/// </summary>
		private const int ALLOWED_RANGE = 8;
		private const int DRAG_RANGE = 8;

		/// <summary>
		/// Half-width in degrees of each window that InAngle tests around a target direction, so
		/// the window around 0 is [-23, 23).
		/// </summary>
		private const int SNAP_ANGLE = 23;

		private const long DEFAULT_FILL_COLOR = 0xffffffff;
		private const long DEFAULT_STROKE_COLOR = 0xff000000;

		/// <summary>
		/// Committed points of the figure in progress, in canvas coordinates; End clears them.
		/// </summary>
		protected List<PathPoint> Points;

		#endregion

		#region Fields (Private)

		/// <summary>
		/// Collectable id reserved on the first MouseDown of a figure and passed to every Build; -1
		/// means no id is reserved yet, and End sets it back to -1.
		/// </summary>
		private int mId = -1;
		/// <summary>
		/// Set by CheckReady once a Manager is found, so Init and OnReady run only once per
		/// instance.
		/// </summary>
		private bool mReady;
		
		#endregion

		#region Properties (Public)

		/// <summary>
		///   Returns His system's Manager
		/// </summary>
		public IManager Manager
		{
			get;
			private set;
		}

		/// <summary>
		///   Returns His system's CanvasManager
		/// </summary>
		public ICanvasManager CanvasManager
		{
			get;
			private set;
		}

		public long FillColor
		{
			get;
			set;
		}

		public long StrokeColor
		{
			get;
			set;
		}

		/// <summary>
		/// True between a Begin and an End that were both called with needBeginUpdate set.
		/// </summary>
		public bool IsActive
		{
			get;
			private set;
		}

		#endregion

		#region Properties (Protected)

		/// <summary>   
		///   Returns points list's count
		/// </summary>
		protected int Count
		{
			get
			{
				return this.Points.Count;
			}
		}

		/// <summary>
		///   Returns previous added pathpoint.
		/// </summary>
		protected PathPoint Prev
		{
			// Last point passed to Add, or null after End.
			get;
			private set;
		}
		
		protected FreeFormBuilder Builder
		{
			get;
			private set;
		}

		/// <summary>
		///   Returns the ScanCanvas FreeForm
		/// </summary>
		internal IFreeForm FreeForm
		{
			get;
			private set;
		}

		/// <summary>
		/// Latest event seen by EventToSC, so subclasses can read its already snapped
		/// SelectPosition.
		/// </summary>
		protected SCMouseEventArgs MouseArgs
		{
			get;
			private set;
		}

		/// <summary>
		///   Returns Downed point's X.
		/// </summary>
		protected double DownedX
		{
			get;
			private set;
		}

		/// <summary>
		///   Returns Downed point's Y.
		/// </summary>
		protected double DownedY
		{
			get;
			private set;
		}

		/// <summary>
		///   Returns Downed point's X.
		/// </summary>
		protected double SelectionDownedX
		{
			// Taken from the event's SelectPosition at mouse down, and Add stamps it onto each new
			// point.
			get;
			private set;
		}

		/// <summary>
		///   Returns Downed point's Y.
		/// </summary>
		protected double SelectionDownedY
		{
			get;
			private set;
		}

		/// <summary>
		/// Turns the Shift angle snap in SnapAngle on or off; the freehand creator turns it off,
		/// and the path creator turns it off while a curve is dragged.
		/// </summary>
		protected bool NeedSnap
		{
			get;
			set;
		}

		protected double DragRange
		{
			get;
			private set;
		}

		protected double AllowedRange
		{
			get;
			private set;
		}
		#endregion

		#region Constructors (Public)

		/// <summary>
		///   Constructoru.
		/// </summary>
		public FigureCreatorBase(ICanvasManager man)
		{
			// Only CanvasManager is set here. Manager stays null until a MouseDown or MouseMove
			// runs CheckReady, and End, CheckInRange and CreateFigure all read Manager.
			this.CanvasManager = man;
			this.Points = new List<PathPoint>();
			this.FillColor = DEFAULT_FILL_COLOR;
			this.StrokeColor = DEFAULT_STROKE_COLOR;
			this.NeedSnap = true;
			mId = -1;
			this.mReady = false;
		}

		#endregion

		#region Methods (Private)

		void Init()
		{
			this.AllowedRange = ALLOWED_RANGE;
			this.DragRange = DRAG_RANGE;
		}
		#endregion
		#region Methods (Public)
		/// <summary>
		///   Finalize call from designated manager.
		/// </summary>
		public virtual void Final()
		{
			// Ends any drawing in progress without a closing message; End does nothing if no
			// Manager has been resolved yet.
			End(null, true);
		}
		#endregion

		#region Methods (Internal)

		ICanvasContainer GetCanvas()
		{
			return this.CanvasManager.CanvasView;
		}

		/// <summary>
		///   Preparation maybe anything for manual drawing process
		///   but perhaps messages and locks for the designer are most important.
		/// </summary>
		protected virtual void Begin(SCMessageBase message, bool needBeginUpdate)
		{
			// With needBeginUpdate false nothing happens, and IsActive is left unchanged.
			if (needBeginUpdate)
			{
				this.IsActive = true;
				if (message != null)
				{
					this.Manager.MessageCenter.Send(message);
				}
				// Pending messages, including the begin message, are flushed before the message
				// center is switched off for the drawing.
				this.Manager.MessageCenter.Flush();
				this.Manager.MessageCenter.Enabled = false;
				// History stays prohibited until End calls Unprohibit.
				this.Manager.HistoryManager.Prohibit(true);

				this.Manager.CanvasManager.BeginUpdate();
				ZIndexSolver.BeginUpdate();
			}
		}

		/// <summary>
		///   End method would realize manual drawing designation.
		/// </summary>
		protected virtual void End(SCMessageBase message, bool needBeginUpdate)
		{
			// Begin needs Manager, so with no Manager there is no begun state to undo.
			if (this.Manager == null)
			{
				return;
			}
			if (needBeginUpdate)
			{
				this.CanvasManager.ReleaseMouse();

				this.Manager.ElementManager.EndMode();

				// CreateFigure put the preview on the selected layer. The preview is taken off
				// that layer and off the canvas, then added again through AddFreeForm.
				var selected = this.Manager.LayerManager.Selected;
				if (selected != null)
				{
					selected.RemoveSimple(this.FreeForm);
				}
				this.CanvasManager.Remove(this.FreeForm?.GetFigure(), this.GetCanvas());
				this.CanvasManager.Add(this.FreeForm?.GetFigure());
				this.CanvasManager.AddFreeForm(this.FreeForm, null as IGroup, false, true, true);

				// Z-index updates resume and are sorted after the re-add, so the new figure is
				// part of the sort.
				ZIndexSolver.EndUpdate();
				ZIndexSolver.Sort(this.Manager);

				this.Manager.CanvasManager.EndUpdate();
				// Unprohibit receives whether a FreeForm was produced.
				this.Manager.HistoryManager.Unprohibit(this.FreeForm != null);
				// Messages are re-enabled before the add message and the end message are sent.
				this.Manager.MessageCenter.Enabled = true;
				if (this.FreeForm != null)
				{
					SCObjectContainerUtils.SendAddMessage(this.Manager, this.Manager.FindContainer(this.FreeForm), this.FreeForm);

					this.Manager.SelectionManager.SelectAndClear(this.FreeForm);
					this.Manager.SelectionImpl.SetSelectionStatus();
				}
				if (message != null)
				{
					this.Manager.MessageCenter.Send(message);
				}
				// Reset so that the next MouseDown starts a new figure and reserves a new
				// collectable id.
				this.Points.Clear();
				this.Prev = null;
				this.Builder = null;
				this.FreeForm = null;
				this.mId = -1;
				this.IsActive = false;
			}
		}

		protected virtual void MouseDown(double x, double y)
		{
		}

		protected virtual void MouseUp(double x, double y)
		{
		}

		protected virtual void MouseMove(double x, double y)
		{
		}

		protected virtual void MouseDoubleClick(double x, double y)
		{
		}

		protected virtual void OnReady()
		{
		}

		/// <summary>
		/// Snaps both the canvas position and the selection position against the last mouse-down
		/// points, writes the snapped selection position back into the event and returns the canvas
		/// point. In MouseDown this runs before DownedX and DownedY are updated, so a press is
		/// snapped against the previous press.
		/// </summary>
		DoublePoint EventToSC(SCMouseEventArgs e)
		{
			this.MouseArgs = e;
			var pt = e.CanvasPosition;
			this.SnapAngle(ref pt, DownedX, DownedY);
			var selPoint = e.SelectPosition;
			this.SnapAngle(ref selPoint, SelectionDownedX, SelectionDownedY);
			e.SelectPosition = selPoint;
			return new DoublePoint(pt.X, pt.Y);
		}

		void CheckReady()
		{
			// Manager is taken from CanvasManager.Owner on first use; if it is still null,
			// readiness is tried again on the next event.
			if (this.Manager == null)
			{
				this.Manager = this.CanvasManager.Owner;
			}
			if (this.Manager == null)
			{
				return;
			}
			if (!this.mReady)
			{
				this.mReady = true;
				this.Init();
				this.OnReady();
			}
		}

		public void MouseDown(SCMouseEventArgs e)
		{
			this.CheckReady();
			// Only the first press of a figure reserves an id; later presses keep it until End
			// resets mId.
			if (this.mId < 0)
			{
                this.mId = CollectableBase.GetCollectableId();
			}
			// The mouse is captured here and released in End.
			this.CanvasManager.CaptureMouse(e);
			var p = this.EventToSC(e);
			this.DownedX = p.X;
			this.DownedY = p.Y;
			this.SelectionDownedX = e.SelectPosition.X;
			this.SelectionDownedY = e.SelectPosition.Y;
			this.MouseDown(p.X, p.Y);
		}

		public void MouseUp(SCMouseEventArgs e)
		{
			// MouseUp and MouseDoubleClick do not call CheckReady; only MouseDown and MouseMove
			// resolve the Manager.
			var p = this.EventToSC(e);
			this.MouseUp(p.X, p.Y);
		}

		public void MouseDoubleClick(SCMouseEventArgs e)
		{
			var p = this.EventToSC(e);
			this.MouseDoubleClick(p.X, p.Y);
		}

		public void MouseMove(SCMouseEventArgs e)
		{
			this.CheckReady();
			var p = this.EventToSC(e);
			this.MouseMove(p.X, p.Y);
		}

		/// <summary>
		/// Acts only while Shift is held, at least one point exists and NeedSnap is set. It classes
		/// the offset from (sx, sy) by angle as horizontal, diagonal or vertical and moves the
		/// point onto that line. The diagonal case uses the larger offset on both axes, so dx = 10,
		/// dy = -7 gives (sx + 10, sy - 10).
		/// </summary>
		void SnapAngle(ref DoublePoint pt, double sx, double sy)
		{
			if (Keyboard.Shift && this.Count > 0 && this.NeedSnap)
			{
				var dx = pt.X - sx;
				var dy = pt.Y - sy;
				var one = Math.Max(Math.Abs(dx), Math.Abs(dy));
				var theta = Math.Atan2(dy, dx) * 180 / Math.PI;
				// The raw Atan2 angle goes through Utils.SnapAngle with a 45-degree step before
				// the windows are tested.
				theta = Utils.SnapAngle(theta, 45);
				if (this.InAngle(theta, 0.0, 180.0, 360.0))
				{
					pt.Y = sy;
				}

				if (this.InAngle(theta, 45.0, 135.0, 225.0, 315.0))
				{
					pt.X = sx + Math.Sign(dx) * one;
					pt.Y = sy + Math.Sign(dy) * one;
				}

				if (this.InAngle(theta, 90.0, 270.0))
				{
					pt.X = sx;
				}
			}
		}

		/// <summary>
		/// True if theta lies in the half-open window [target - 23, target + 23) of any of the
		/// targets.
		/// </summary>
		bool InAngle(double theta, params double[] targets)
		{
			var result = false;
			foreach (var target in targets)
			{
				var start = target - SNAP_ANGLE;
				var end = target + SNAP_ANGLE;
				result = result || (theta >= start && theta < end);
			}
			return result;
		}

		protected bool CheckInRange(double x1, double y1, double x2, double y2, double range)
		{
			// Converts the screen-pixel range to canvas units, so range 8 at scale 2 becomes 4.
			// The test is a square box on both axes, not a circle.
			range /= this.Manager.CanvasManager.Scale;
			return (Math.Abs(x1 - x2) < range) && (Math.Abs(y1 - y2) < range);
		}

		protected virtual void Close(bool? isClose)
		{
		}

		/// <summary>
		/// Returns true when (x, y) is within AllowedRange of the first point, after handing that
		/// point's coordinates to callback. Returns false when it is near any other point, and null
		/// when it is near no point or the list is empty.
		/// </summary>
		protected bool? CheckClose(double x, double y, CheckCloseCallback callback)
		{
			bool? result = null;
			if (this.Points.Count > 0)
			{
				var pp = this.Points[0];
				if (this.CheckInRange(pp.X, pp.Y, x, y, this.AllowedRange))
				{
					if (callback != null)
					{
						callback(pp.X, pp.Y);
					}
					result = true;
				}
				else
				{
					foreach (var p in this.Points)
					{
						if (this.CheckInRange(p.X, p.Y, x, y, this.AllowedRange))
						{
							result = false;
							break;
						}
					}
				}
			}
			return result;
		}

		protected void CreateFigure(bool needEditMode)
		{
			this.CreateFigure(this.Points, needEditMode);
		}

		protected void CreateFigure(IList<PathPoint> points, bool needEditMode)
		{
			// Any earlier preview is removed first, so each call replaces the figure instead of
			// adding another one.
			if (this.FreeForm != null)
			{
				this.FreeForm.Remove();
                this.CanvasManager.Remove(this.FreeForm.GetFigure(), this.GetCanvas());
                this.FreeForm = null;
			}

			// With fewer than two points no figure is built and FreeForm stays null.
			if (points == null || points.Count < 2)
			{
				return;
			}

			// Create FreeForm 
			var pp = points[0];
			// The first point starts the path. Each later point adds a cubic bezier through its
			// two control points when IsBezier is set, or a straight line otherwise.
			Builder = new FreeFormBuilder(FigureType.path, "").AddStart(pp.X, pp.Y);
			for (var i = 1; i < points.Count; i++)
			{
				pp = points[i];
				if (pp.IsBezier)
				{
					Builder = Builder.AddBezier(pp.CX1, pp.CY1, pp.CX2, pp.CY2, pp.X, pp.Y);
				}
				else
				{
					Builder = Builder.AddLine(pp.X, pp.Y);
				}
			}

            // The id reserved in MouseDown is set before every Build, and every preview rebuild
            // calls Build.
            CollectableBase.ForceSetCollectableId(this.mId);
            this.FreeForm = Builder.Build(this.Manager, true);
            this.FreeForm.FillColor = FillColor;
			this.FreeForm.StrokeColor = StrokeColor;
			this.FreeForm.Show();
			var selected = this.Manager.LayerManager.Selected;
			if (selected != null)
			{
				// The preview goes on the selected layer with the highest possible z-index; End
				// takes it off again.
				selected.AddSimple(this.FreeForm);
				var figure = this.FreeForm.GetFigure();
				if (figure != null)
				{
					figure.ZIndex = Int32.MaxValue;
				}
			}
		}

		protected List<PathPoint> ClonePoints()
		{
			// Shallow copy: the list is new, but its PathPoint objects are the same ones held in
			// Points.
			return new List<PathPoint>(this.Points);
		}

		/// <summary>
		/// Hook that lets subclasses adjust the anchor coordinates of every point made by
		/// CreatePathPoint; control points are not passed to it.
		/// </summary>
		protected virtual void PreCreatePathPoint(ref double x, ref double y)
		{
		}

		protected PathPoint CreatePathPoint(double x, double y)
		{
			this.PreCreatePathPoint(ref x, ref y);
			return new PathPoint(x, y);
		}

		protected PathPoint CreatePathPoint(double x, double y, double cx1, double cy1, double cx2, double cy2)
		{
			this.PreCreatePathPoint(ref x, ref y);
			return new PathPoint(x, y, cx1, cy1, cx2, cy2);
		}

		protected void Add(PathPoint pp)
		{
			this.Points.Add(pp);
			// Each point stores the selection-space position of the latest mouse down, which the
			// path creator reuses when snapping back to that point.
			pp.SelectionX = SelectionDownedX;
			pp.SelectionY = SelectionDownedY;
			this.Prev = pp;
		}

		protected void Add(double x, double y)
		{
			this.Add(this.CreatePathPoint(x, y));
		}

		protected void Add(double x, double y, double cx1, double cy1, double cx2, double cy2)
		{
			this.Add(this.CreatePathPoint(x, y, cx1, cy1, cx2, cy2));
		}

		/// <summary>
		///   Return PathPoint of 'Count - 1'.
		/// </summary>
		protected PathPoint GetLastPoint()
		{
			return this.GetPoint(this.Count - 1);
		}

		/// <summary>
		///   Returns PathPoint of 'index'.
		/// </summary>
		protected PathPoint GetPoint(int index)
		{
			// An out-of-range index yields null, so GetLastPoint returns null on an empty list.
			if (index < 0 || index >= this.Count)
			{
				return null;
			}
			return this.Points[index];
		}

		/// <summary>
		///   Need to rebuild whenever scale changed.
		/// </summary>
		public virtual void UpdatePoints()
		{
		}

		/// <summary>
		/// Receives the first point's coordinates when CheckClose finds the pointer close enough to
		/// it.
		/// </summary>
		protected delegate void CheckCloseCallback(double x0, double y0);

		#endregion
	}
}
