/*
 * Abstract base for a control line joining a free-form start/end point to a control point. A
 * subclass supplies visibility and the stroke setter. This base keeps both endpoints and switches
 * the stroke between the two control-line colors when selection changes.
 */
using Geometry = ScanCanvas.Geometry;
using ScanCanvas.Structures;
using FIGURE = ScanCanvas.Figure;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseFreeFormBezierControlLine : IUIFreeFormBezierControlLine
	{
		//描画の１ 表示・非表示
		public abstract bool IsVisible {set;}
		//描画の2 データ
		protected abstract long Stroke {set;}
		protected const int BorderWidth = 1;
		protected static readonly long BorderColor = ElementLineColor.CONTROL_LINE;
		protected static readonly long SelectedBorderColor = ElementLineColor.SELECTED_CONTROL_LINE;
		
		protected IUIFreeFormElementStartEndPoint point1;
		protected IUIFreeFormElementControlPoint point2;
		
		public UIBaseFreeFormBezierControlLine(IUIFreeFormElementStartEndPoint point1, IUIFreeFormElementControlPoint point2) {
			this.point1 = point1;
			this.point2 = point2;
			
			// Registering with both endpoints lets each point reach this line through its Lines
			// collection, so constructing the line is enough to link it.
			point1.Lines.Add(this);
			point2.Lines.Add(this);
		}
		
		public bool HasPoint(IUIFreeFormElementPoint point) {
			return this.point1 == point || this.point2 == point;
		}
		public void SetSelected(bool isSelected) {
			var stroke = isSelected ? SelectedBorderColor : BorderColor;
			this.Stroke = stroke;
		}
		//Update
		public abstract void Update();
	}
}
