/*
 * Abstract base for a handle drawn at one PointPosition of a selection frame. Center turns a point
 * into a square of BorderSize around it for the subclass's Data setter. The cursor is chosen from
 * the object's angle and the handle's position. Handlers forward to the object's frame only while
 * the select tool is active, and hover sets FrameOn to Point.
 */
using INPUTDEVICES = ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using ScanCanvas.UI.SelectionFrame;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionPoint : INativeShapeOwner
	{
		//描画の１ 表示・非表示
		public abstract bool IsVisible {get;set;}
		//描画の2 データ
		public abstract Rect Data {set;}
		public abstract object NativeShape { get; }
		
		//--- 各クラスからセットされる
		protected static readonly long BorderColor = 0xff0000ff, FillColor = 0xffffffff;
		protected static readonly int BorderWidth = 2;
		public const int BorderSize = 6;
		protected static readonly int StrokeThicknessExpand = 6;
		//選択WPF内にて設定
		protected ScanCanvas.Figure.PointPosition position;
		protected IScanCanvasObject SCObject;
				
		//-----
		protected abstract void SetCursor(bool global, INPUTDEVICES.CursorTypes cursor);
		protected abstract void ClearCursor();

		//--------

		//-----
		public DoublePoint Center {
			set{
				// BorderSize/2 is integer division, giving 3 for a size of 6, so a center of (10,
				// 10) yields a rectangle at (7, 7) that is 6 by 6.
				Data = new Rect(value.X - BorderSize/2, value.Y - BorderSize/2, BorderSize, BorderSize);
			}
		}
		private INPUTDEVICES.CursorTypes Cursor
		{
			// Recomputed on every read, so a rotated object gets a cursor that matches its current
			// angle when the handle is pressed or entered.
			get{return UISelectionFrameUtils.GetSelectionPointCursor(this.SCObject.Angle, position);}
		}
		//------
		protected UIBaseSelectionPoint(IScanCanvasObject scobject, ScanCanvas.Figure.PointPosition pointPosition) 
		{
			this.SCObject = scobject;
			this.position = pointPosition;
		}
		//------
				
		protected bool OnMouseDown(object sender, SCSelectionFramePointMouseEventArgs e) {

			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnSelectionPointMouseDown(sender, e);
			SetCursor(true, Cursor);
			
			return true;
		}
		protected bool OnMouseUp(object sender, SCSelectionFramePointMouseEventArgs e) {
			// Mouse-up forwards nothing to the frame; it only reports whether the select tool is
			// active.
			return SCObject.Manager.ToolManager.ToolIsSelect;
		}
		protected bool OnMouseRightButtonDown(object sender, SCSelectionFramePointMouseEventArgs e) {

			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnSelectionPointMouseRightButtonDown(sender, e);
			return true;
		}
		protected bool OnMouseRightButtonUp(object sender, SCSelectionFramePointMouseEventArgs e) {

			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnSelectionPointMouseRightButtonUp(sender, e);
			return true;
		}
		protected bool OnMouseEnter() {
			SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.Point;
			SetCursor(false, Cursor);
			return true;
		}
		protected bool OnMouseLeave() {
			SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.None;
			ClearCursor();
			return false;
		}

	}
}
