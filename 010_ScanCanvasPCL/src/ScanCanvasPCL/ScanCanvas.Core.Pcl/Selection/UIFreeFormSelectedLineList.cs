/*
 * Keeps a list of free-form selected lines in step with the canvas container: each line is added
 * to the container and the list together, and removed from both. Update and SetSegmentType pass
 * the same arguments to every line.
 */
using System.Collections.Generic;
using ScanCanvas.Structures;
using FIGURE = ScanCanvas.Figure;
using System.Linq;
using Geometry = ScanCanvas.Geometry;
using ScanCanvas.Canvas;

namespace ScanCanvas.Selection
{
	public class UIFreeFormSelectedLineList
	{
		public IList<IUIFreeFormSelectedLine> Items{get;} = new List<IUIFreeFormSelectedLine>();
		
		
		//-----
		ISelectionCanvasContainer canvas;
		
		public UIFreeFormSelectedLineList(ISelectionCanvasContainer canvasContainer) {
			canvas = canvasContainer;
		}
		//-----
		public void Add(IUIFreeFormSelectedLine line) {
			this.canvas.Add(line);
			this.Items.Add(line);
		}
		public void Remove(FIGURE.IFreeFormSegment segment) {
			// Matches on the segment held by the line and acts only on the first match; an unknown
			// segment does nothing.
			var item = this.Items.FirstOrDefault(obj => obj.Segment == segment);
			if(item != null)
			{
				this.canvas.Remove(item);
				this.Items.Remove(item);
			}
		}
		public void Clear() {
			// Takes each line off the canvas before the list is emptied, so none stays drawn.
			foreach(var item in Items)
			{
				this.canvas.Remove(item);
			}
			Items.Clear();
		}
		public void Update(DoublePoint centerPoint, double angle) {
			foreach(var item in Items)
			{
				item.Update(centerPoint, angle);
			}
		}
		public void SetSegmentType(FIGURE.FreeFormSegmentType freeFormSegmentType) {
			foreach(var item in Items)
			{
				item.SetSegmentType(freeFormSegmentType);
			}
		}
	}
}
