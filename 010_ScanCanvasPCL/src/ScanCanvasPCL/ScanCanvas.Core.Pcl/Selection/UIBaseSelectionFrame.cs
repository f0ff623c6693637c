/*
 * Builds the selection frame drawn around a canvas object: corner and edge handles, a move point
 * and border, a rotation handle with its line, and a path-fitting handle. The abstract frame lets
 * a subclass create these parts in InitPath, then registers itself with the canvas container.
 * Update asks SelectionFrameCoordinate for the object's converted bounds and angle, and derives
 * the handle positions from one rotated path geometry. It uses FramePosition to skip the work when
 * nothing moved. The visibility properties spread one flag over groups of parts.
 */
using System;
using System.Collections.Generic;
using Geometry = ScanCanvas.Geometry;
using ScanCanvas.Structures;
using FIGURE = ScanCanvas.Figure;
using Points = ScanCanvas.Selection.UIBaseSelectionPoint;
using ScanCanvas.Geometry;
using ScanCanvas.Figure;
using ScanCanvas.Text;
using ScanCanvas.Canvas;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionFrame : IUISelectionFrame
	{
		/// <summary>
		/// Angle and bounds from the last Update that laid out the parts; null until then, so the
		/// first Update always proceeds.
		/// </summary>
		FramePosition oldFramePosition;

		public UIBaseSelectionLine Line{get;protected set;}
		//※固定 四角
		public Dictionary<FIGURE.PointPosition, UIBaseSelectionPoint> Points{get;private set;}
		public UIBaseSelectionRotationPoint RotationPoint{get; protected set;}
		public UIBaseSelectionRotationLine RotationLine{get; protected set;}
		public IUISelectionMovePoint MovePoint{get; protected set;}
		public IUISelectionMoveBorder MoveBorder{get; protected set;}
		public UIBaseSelectionPathFittingPoint PathFittingPoint{get; protected set;}
		
		protected IScanCanvasObject SCObject {get;}
		public DoubleRange RangeOfMaxSize { get; set; } = DoubleRange.Max;
		public DoubleSize RangeOfMinSize	{	get;	set;	} = new DoubleSize(1, 1);
		public ISelectionCanvasContainer Canvas{get;}
		
		//----
		public RotatedRect RotatedRect{
			// Reads group-aware bounds and angle straight from the object, without the point
			// conversion that SelectionFrameCoordinate applies.
			get{
				var angle = SCObject.GetAngleWithGroup();
				return new RotatedRect(SCObject.GetBoundsWithGroup(), angle);
			}
		}
		public bool IsLimitedSize {
			get;
			set;
		}
		//-------		
		public bool PointIsVisible {
			// The getter reports only the TopLeft handle, so InitPath must have added that key or
			// the dictionary indexer throws.
			get{
				return this.Points[FIGURE.PointPosition.TopLeft].IsVisible;
			}
			set{
				foreach(var p in this.Points.Values)
				{
					p.IsVisible = value;
				}
			}
		}
		/// <summary>
		/// X handles are the middles of the left and right edges; the getter reads only CenterLeft.
		/// </summary>
		public bool XPointIsVisible {
			get{
				return this.Points[FIGURE.PointPosition.CenterLeft].IsVisible;
			}
			set{
				this.Points[FIGURE.PointPosition.CenterLeft].IsVisible = value;
				this.Points[FIGURE.PointPosition.CenterRight].IsVisible = value;
			}
		}
		public bool YPointIsVisible {
			get{
				return this.Points[FIGURE.PointPosition.TopCenter].IsVisible;
			}
			set{
				this.Points[FIGURE.PointPosition.TopCenter].IsVisible = value;
				this.Points[FIGURE.PointPosition.BottomCenter].IsVisible = value;
			}
		}
		/// <summary>
		/// The getter reads TopLeft, the same handle as PointIsVisible, so both report the corner
		/// state.
		/// </summary>
		public bool XYPointIsVisible {
			get{
				return this.Points[FIGURE.PointPosition.TopLeft].IsVisible;
			}
			set{
				this.Points[FIGURE.PointPosition.TopLeft].IsVisible = value;
				this.Points[FIGURE.PointPosition.TopRight].IsVisible = value;
				this.Points[FIGURE.PointPosition.BottomLeft].IsVisible = value;
				this.Points[FIGURE.PointPosition.BottomRight].IsVisible = value;
			}
		}
		public bool MoveAreaIsVisible {
			get{
				return this.MovePoint.IsVisible;
			}
			set{
				this.MovePoint.IsVisible = value;
				this.MoveBorder.IsVisible = value;
			}
		}
		public bool RotationPointIsVisible {
			get{
				return this.RotationPoint.IsVisible;
			}
			set{
				this.RotationPoint.IsVisible = value;
				this.RotationLine.IsVisible = value;
			}
		}
		
		public bool PathFittingPointIsVisible {
			get{
				return this.PathFittingPoint.IsVisible;
			}
			set{
				this.PathFittingPoint.IsVisible = value;
			}
		}
		//------
		protected UIBaseSelectionFrame(IScanCanvasObject scObject, ISelectionCanvasContainer canvas)
		{
			this.SCObject = scObject;
			this.Canvas = canvas;
			// Created before InitPath so the subclass can fill it with handles.
			Points = new Dictionary<FIGURE.PointPosition, UIBaseSelectionPoint>();
			
			//interface 内部で生成している必要がある
			InitPath();
			
			// Runs after InitPath, so the container gets a frame whose parts exist; InitPath runs
			// before any subclass constructor body, so it cannot rely on fields set there.
			Canvas.Add(this); 
		}
		public void Remove() {
			Canvas.Remove(this);
		}
		
		//--------
		public void Hide() {
			PointIsVisible = false;
			MoveAreaIsVisible = false;
			RotationPointIsVisible = false;
			PathFittingPointIsVisible = false;
			Line.IsVisible = false;
		}
		/// <summary>
		/// lineOnly true shows just the outline and hides every handle; false shows everything.
		/// </summary>
		public void Show(bool lineOnly) {
			PointIsVisible = !lineOnly;
			MoveAreaIsVisible = !lineOnly;
			RotationPointIsVisible = !lineOnly;
			PathFittingPointIsVisible = !lineOnly;
			Line.IsVisible = true;
		}
		//--------
		public virtual void Update() {
			
			SelectionFrameCoordinate coordinates = new SelectionFrameCoordinate(SCObject);
			FramePosition newFramePosition = new FramePosition(coordinates.Angle, coordinates.Bounds);
			
			// Skips relayout when angle and bounds equal the last laid-out values, unless the
			// path-fitting handle is visible, because its place comes from the text path data
			// rather than from the bounds.
			if(!newFramePosition.IsChanged(oldFramePosition) && !PathFittingPointIsVisible)
			{
				return;
			}
			
			// Stored only when a relayout happens.
			oldFramePosition = newFramePosition;
			
			Line.Data = coordinates.GetLinePath();
			this.MoveBorder.Data = coordinates.GetLinePath();
			foreach(var pos in Points)
			{
				pos.Value.Center = coordinates.GetSelectionPoint(pos.Key);
			}
			this.MovePoint.Center = coordinates.GetMovePoint();
			this.RotationPoint.Center = coordinates.GetRotationPointCenter();
			// The rotation line runs from the rotation handle to the TopCenter handle.
			this.RotationLine.SetPoint(coordinates.GetRotationPointCenter(), coordinates.GetSelectionPoint(PointPosition.TopCenter));
			
			// Receives null when path fitting data is missing, its handle is hidden, or it has no
			// origin.
			this.PathFittingPoint.SetPositionAndAngle(coordinates.GetPathFittingPositionAndAngle());
			
		}
		//------
		abstract protected void InitPath();
	}
	
	
	//-------
	public class SelectionFrameCoordinate{
		/// <summary>
		/// Y offset from the top-center point to the rotation handle, added before rotation.
		/// </summary>
		public const int RotationPointTop = -20;
		//-----

		public Rect Bounds{get;}
		public double Angle{get;}
		public IScanCanvasObject SCObject{get;}
		
		/// <summary>
		/// Built once per instance and shared by every getter below.
		/// </summary>
		PathGeometry geometry;
		private PathGeometry Geometry{
			get{return geometry ?? (geometry = BaseFrame.GetPathGeometry(Bounds, Angle));}
		}
		
		//------------
		public SelectionFrameCoordinate(IScanCanvasObject obj)
		{
			SCObject = obj;
			Angle = SCObject.GetAngleWithGroup();
			//座標変換してセット。
			Rect bounds = SCObject.GetBoundsWithGroup();
			// Only the two corners pass through the selection conversion and the Rect is rebuilt
			// from them; the angle is left unconverted.
			Bounds = new Rect(Convert(bounds.TopLeft), Convert(bounds.BottomRight));
		}
		
		//------------
		System.Func<DoublePoint, DoublePoint> Convert {
			get{return SCObject.Manager.CanvasManager.ConvertPointToSelect;}
		}
		//-----
		public PathGeometry GetLinePath()
		{
			return this.Geometry.Clone();
		}
		public DoublePoint GetSelectionPoint(FIGURE.PointPosition pos)
		{
			// Recomputes the rotated bounds from the cached geometry on each call.
			return BaseFrame.GetRotatedBounds(this.Geometry).GetPoint(pos);
		}
		public DoublePoint GetMovePoint()
		{
			return BaseFrame.GetRotatedBounds(this.Geometry).Center;
		}
		public DoublePoint GetRotationPointCenter()
		{
			DoublePoint point = Bounds.TopCenter;
			point.AddXY(0, RotationPointTop);
			// With Angle 0 the handle stays straight above the top edge; otherwise it is turned
			// around the bounds center by Angle to follow the frame.
			return point.RotateAround(Angle, Bounds.CenterPoint);
		}
		public Tuple<DoublePoint, Geometry.Angle> GetPathFittingPositionAndAngle() {
			var pathData = this.SCObject.Manager.TextObjectImpl.GetPathFittingParam( SCObject );
			if(pathData == null)return null;
			if(!pathData.HandleVisible)return null;
			
			var tpl = pathData.GetOriginPointAndAngle();
			if(tpl == null)return null;
			
			// Only the point is converted to selection coordinates; the angle is passed through as
			// is.
			return Tuple.Create(Convert(tpl.Item1), tpl.Item2);
		}
	}
	
	
	public class FramePosition
	{
		double angle;
		Rect bounds;
		public FramePosition(double angle, Rect bounds)
		{
			this.angle = angle;
			this.bounds = bounds;
		}
		public bool IsChanged(FramePosition oldPosition) {
			if(oldPosition == null)return true;
				
			// Exact double comparison, so any tiny angle change counts as a move.
			return angle != oldPosition.angle || !Rect.Equals(bounds, oldPosition.bounds);
		}
	}
}
