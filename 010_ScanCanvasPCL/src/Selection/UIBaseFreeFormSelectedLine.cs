/*
 * Abstract base for the highlight of one selected free-form segment. Update rotates the segment
 * about a center, converts it to selection coordinates, and passes a single open figure to the
 * subclass.
 */
using System;
using Geometry = ScanCanvas.Geometry;
using FIGURE = ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class UIBaseFreeFormSelectedLine : IUIFreeFormSelectedLine
	{
		protected static readonly long BorderColor = ElementLineColor.SELECTED_LINE;
		protected static readonly int BorderWidth = 1;
		
		protected abstract void InnerUpdate(Geometry.PathGeometry geometry);
		//----

		public FIGURE.PathSegmentCollection Figure{get;}
		public FIGURE.IFreeFormSegment Segment {get;private set;}
		
		public ICanvasManager Canvas{get;}
			
		//------
		public UIBaseFreeFormSelectedLine(ICanvasManager canvas, FIGURE.PathSegmentCollection figure, FIGURE.IFreeFormSegment segment)
		{
			Canvas = canvas;
			Figure = figure;
			Segment = segment;
		}
		public void Update(DoublePoint centerPoint, double angle) {
			if(Canvas.Owner is ImageTraceManager)return;

			Geometry.PathGeometry geometry = new Geometry.PathGeometry(new[]{new Geometry.PathFigure(new[]{
				Segment.Rotate(centerPoint, angle).Convert(Canvas.ConvertPointToSelect)
			}, false)});
			this.InnerUpdate(geometry);
		}
		public void SetSegmentType(FIGURE.FreeFormSegmentType freeFormSegmentType) {
			// Segment is reassigned from the collection's return value, so later Update calls
			// rotate whatever SetSegmentType returned rather than the old reference.
			Segment = this.Figure.SetSegmentType(Segment, freeFormSegmentType);
		}
	}
}
