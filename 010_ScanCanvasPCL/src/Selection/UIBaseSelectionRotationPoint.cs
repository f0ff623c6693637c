/*
 * Abstract base for the rotation point of a selected object; the subclass places it through Center
 * and owns the native shape. Press and right-button handlers forward to the object's frame only
 * while the select tool is active, and otherwise return false so the event is left unhandled.
 * Hover sets FrameOn to RotatePoint, and leaving resets it to None and clears the cursor.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionRotationPoint : INativeShapeOwner
	{
		//--- 各クラスからセットされる
		protected static readonly long BorderColor = 0xff0000ff, FillColor = 0xffffffff;
		protected static readonly int BorderWidth = 2, BorderSize = 8;
		protected static readonly int StrokeThicknessExpand = 4;

		//描画の１ 表示・非表示
		public abstract bool IsVisible { get; set; }
		//描画の2 データ +選択WPF内にて設定
		public abstract DoublePoint Center {set;}
		public abstract object NativeShape { get; }
		
		//選択WPF内にて設定
		protected IScanCanvasObject SCObject;
		
		//-----
		
		protected abstract void SetCursor(bool global);
		protected abstract void ClearCursor();
				
		//------
		protected UIBaseSelectionRotationPoint(IScanCanvasObject scobject) 
		{
			this.SCObject = scobject;
		}

		//------
		
		protected bool OnMouseDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnRotationPointMouseDown(sender, e);
			// A press sets the cursor with the global flag true, while hovering uses false; which
			// cursor appears is left to the subclass.
			SetCursor(true);
			return true;
		}
		protected bool OnMouseRightButtonDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnRotationPointMouseRightButtonDown(sender, e);
			return true;
		}
		protected bool OnMouseRightButtonUp(object sender, SCSelectionFrameRotationPointMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnRotationPointMouseRightButtonUp(sender, e);
			return true;
		}
		protected bool OnMouseEnter() {
			SCObject.Manager.SelectionManager.FrameOn = SelectingFrameOn.RotatePoint;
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
