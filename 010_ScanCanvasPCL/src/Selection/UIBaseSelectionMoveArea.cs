/*
 * Abstract base for the area that drags a selected object. Press and right-button handlers forward
 * to the object's frame only while the select tool is active, and they return whether they acted.
 * Enter and leave set the selection manager's FrameOn to Move or None, and set or clear the
 * cursor.
 */
using ScanCanvas.Structures;
using ScanCanvas.Geometry;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseSelectionMoveArea : INativeShapeOwner
	{
		public abstract object NativeShape { get; }
		//描画の１ 表示・非表示
		public abstract bool IsVisible {
			get;set;
		}

		protected IScanCanvasObject SCObject;
		
		protected abstract void SetCursor(bool global);
		protected abstract void ClearCursor();
				
		//------
		protected UIBaseSelectionMoveArea(IScanCanvasObject scobject) 
		{
			this.SCObject = scobject;
		}

		//------
		
		protected bool OnMouseDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnMoveAreaMouseDown(sender, e);
			SetCursor(true);
			return true;
		}
		protected bool OnMouseRightButtonDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnMoveAreaMouseRightButtonDown(sender, e);
			return true;
		}
		protected bool OnMouseRightButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e) {
			if(!SCObject.Manager.ToolManager.ToolIsSelect)return false;
			
			SCObject.ObjFrame.OnMoveAreaMouseRightButtonUp(sender, e);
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
			// Unlike the other handlers, leave returns false, so this event is reported as not
			// handled.
			return false;
		}
	}
}
