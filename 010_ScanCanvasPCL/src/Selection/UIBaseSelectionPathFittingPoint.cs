/*
 * Abstract base for a marker showing a path-fitting point on a selected object. Its shape is a
 * fixed cross built in the constructor. SetPositionAndAngle moves and rotates it through the
 * Transform setter the subclass supplies. Mouse handlers forward to the object's frame only while
 * the select tool is active, and hover sets FrameOn to Move, the same value the move area uses.
 */
using System;
using Geometry = ScanCanvas.Geometry;
using FIGURE = ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionPathFittingPoint : INativeShapeOwner
	{
		//--- 各クラスからセットされる
		protected static readonly long BorderColor = 0xff0000ff, FillColor = 0xffffffff;
		protected static readonly int BorderWidth = 2, BorderSize = 8;
		protected static readonly int StrokeThicknessExpand = 6;

		//描画の１ 表示・非表示
		public abstract bool IsVisible { get; set; }
		//描画の2 データ +選択WPF内にて設定
		protected Geometry.PathGeometry Data {get;} 
		//選択WPF内にて設定
		protected abstract Geometry.Transform Transform {set;}
		
		public abstract object NativeShape { get; }
		
		protected IScanCanvasObject SCObject;
		
		//-----
		
		protected abstract void SetCursor(bool global);
		protected abstract void ClearCursor();
				
		//------
		protected UIBaseSelectionPathFittingPoint(IScanCanvasObject scobject) 
		{
			this.SCObject = scobject;
			// Two zero-thickness rectangles form a cross centred on the origin: a horizontal
			// stroke from x -5 to 5 and a vertical one from y -5 to 5, so the transform alone
			// places it.
			this.Data = new Geometry.PathGeometry(new[]{
			                                      	FIGURE.PathSegmentCollection.FromRect(new Rect(-5, 0, 10, 0), false),
			                                      	FIGURE.PathSegmentCollection.FromRect(new Rect(0, -5, 0, 10), false),
			                                      });
		}

		//------
		public void SetPositionAndAngle(Tuple<DoublePoint, Geometry.Angle> info) {
			if(info == null)
			{
				// With no position, the marker is shifted to (-1000, -1000) rather than hidden
				// through IsVisible.
				this.Transform = new Geometry.TranslateTransform(-1000, -1000);
				return;
			}
			// The rotation comes first so the cross turns about its own centre, and the
			// translation then moves that centre to the point; for example, 45 degrees at (10, 20)
			// gives a diagonal cross centred there.
			this.Transform = new Geometry.TransformGroup(new Geometry.Transform[]{
			                                             	new Geometry.RotateTransform(info.Item2.Degrees),
			                                             	new Geometry.TranslateTransform(info.Item1.X, info.Item1.Y)});
		}
		
		//------
		
		protected bool OnMouseDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnPathFittingPointMouseDown(sender, e);
			SetCursor(true);
			return true;
		}
		protected bool OnMouseRightButtonDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnPathFittingPointMouseRightButtonDown(sender, e);
			return true;
		}
		protected bool OnMouseRightButtonUp(object sender, SCSelectionFramePathFittingPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnPathFittingPointMouseRightButtonUp(sender, e);
			return true;
		}
		protected bool OnMouseEnter() {
			SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.Move;
			SetCursor(false);
			return true;
		}
		protected bool OnMouseLeave() {
			SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.None;
			ClearCursor();
			return false;
		}
	}
}
