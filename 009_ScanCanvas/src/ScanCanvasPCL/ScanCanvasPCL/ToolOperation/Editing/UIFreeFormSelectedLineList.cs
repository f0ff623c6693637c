/*
 * Keeps the selected free-form line objects and the selection canvas in step. Add puts a line on
 * the canvas and in the list. Removing by segment or clearing takes each item's Path off the
 * canvas before dropping it from the list. Update and SetSegmentType just pass their arguments to
 * every item in order.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
    public class UIFreeFormSelectedLineList
    {
        public IList<UIFreeFormSelectedLine> Items
        {
            get { return this.items; }
        }
        private List<UIFreeFormSelectedLine> items = new List<UIFreeFormSelectedLine>();
        private SelectionCanvasContainer canvas;

        internal UIFreeFormSelectedLineList(ISelectionCanvasContainer canvasContainer)
        {
            // The interface argument is cast to the concrete container type, so any other
            // implementation throws an invalid cast here rather than on first use.
            canvas = (SelectionCanvasContainer)canvasContainer;
        }

        internal void Add(UIFreeFormSelectedLine line)
        {
            canvas.Add(line);
            items.Add(line);
        }

        internal void Remove(IFreeFormSegment segment)
        {
            // Only the first item whose Segment matches is removed. An unknown segment leaves both
            // the canvas and the list unchanged.
            var item = items.FirstOrDefault(p => p.Segment == segment);

            if (item != null)
            {
                canvas.Remove(item.Path);
                items.Remove(item);
            }
        }

        internal void Clear()
        {
            foreach (var item in items)
            {
                // Paths come off the canvas while the list is only read; the list is emptied in
                // one step afterwards so the loop never iterates a changing collection.
                canvas.Remove(item.Path);
            }
            items.Clear();
        }

        internal void Update(double canvasScale, DoublePoint centerPoint, double angle)
        {
            foreach (var item in items)
            {
                item.Update(canvasScale, centerPoint, angle);
            }
        }

        public void SetSegmentType(FreeFormSegmentType freeFormSegmentType)
        {
            foreach (var item in items)
            {
                item.SetSegmentType(freeFormSegmentType);
            }
        }
    }
}
