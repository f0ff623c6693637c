/*
 * Abstract base for the hit-test line drawn along a free-form path. Update converts the form's
 * path data into selection coordinates and hands it to the subclass. A press is forwarded to the
 * element only while the select tool is active. Hovering shows the frame's add-point marker at the
 * pointer, and leaving hides it again.
 */
using System;
using ScanCanvas.Structures;
using ScanCanvas.Geometry;
using ScanCanvas.UI.Figure;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseFreeFormElementLines
	{
		//------
		private readonly UIBaseFreeFormElementFrame frame;
		
		//-----
		protected readonly IFreeForm FreeForm;
		
		//描画の１ 表示・非表示
		public abstract bool IsVisible{
			set;
		}
		
		protected static readonly long PathStroke = ElementPointColor.PATH_STROKE;
		//------
		protected static readonly int BorderWidth = 1;
		protected static readonly int StrokeThicknessExpand = 20;
		
						
		//-----
		protected abstract void InnerUpdate(PathGeometry geometry);
		protected abstract void SetCursor(bool global);
		protected abstract void ClearCursor();
		

		//------
		
		//----
		private UIBaseFreeFormElementAddPoint AddPoint {
			// Read through the frame on each access, so it follows whichever marker the frame
			// holds at that moment.
			get{return frame.AddPoint;}
		}

		//------
		protected UIBaseFreeFormElementLines(UIBaseFreeFormElementFrame frame, IFreeForm form)
		{
			this.frame = frame;
			this.FreeForm = form;
		}
		
		public void Update() {
			//変換する
			InnerUpdate(FreeForm.GetPathData().Convert(FreeForm.Manager.CanvasManager.ConvertPointToSelect));
		}

		protected bool OnMouseDown(object sender, SCElementLineMouseEventArgs e) {
			
			// Returning false when another tool is active leaves the event unhandled, and the
			// cursor is not changed.
			if(!FreeForm.Manager.ToolManager.ToolIsSelect)return false;
			
			FreeForm.Element.OnElementLineMouseDown(sender, e);
			this.SetCursor(true);
			return true;
		}
		protected bool OnMouseEnter(object sender, SCElementLineMouseEventArgs e) {
			this.AddPoint.IsVisible = true;
			this.AddPoint.Center = e.SelectPosition;
			this.SetCursor(false);
			return true;
		}
		protected bool OnMouseLeave() {
			this.AddPoint.IsVisible = false;
			this.ClearCursor();
			return false;
		}
	}
}
