/*
 * Show always calls Clear first, then adds a new adorner to the owner's adorner layer. The static
 * current field holds the one live mark so that Clear can take it off the layer it was added to.
 * OnRender picks the mark's shape from the InsertionPosition copied from the context when Show
 * ran. A later change to the context's position needs another Show call.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using TORMENEX.Core.Interface;

namespace TORMENEX.CustomControls
{
    /// <summary>
    /// The drag-and-drop insertion mark: a line above or below the target item, or a frame around it
    /// when the dragged item goes inside. One mark at a time, drawn on the adorner layer of the list or tree.
    /// </summary>
    public class InsertionGuide : Adorner
    {
        private static InsertionGuide current;

        private readonly FrameworkElement target;
        private readonly InsertionPosition position;

        public InsertionGuide(UIElement owner, FrameworkElement target, InsertionPosition position) : base(owner)
        {
            this.target = target;
            this.position = position;
            // The mark is left out of hit testing, so mouse hit tests during the drag pass through
            // it to the items below.
            IsHitTestVisible = false;
        }

        public static void Show(UIElement owner, FrameworkElement target, IInsertableItemContext context)
        {
            Clear();
            var layer = owner == null ? null : AdornerLayer.GetAdornerLayer(owner);
            if (layer == null || target == null)
            {
                return;
            }
            current = new InsertionGuide(owner, target, context.InsertionPosition);
            layer.Add(current);
        }

        public static void Clear()
        {
            if (current == null)
            {
                return;
            }
            AdornerLayer.GetAdornerLayer(current.AdornedElement)?.Remove(current);
            current = null;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Maps the target's own rectangle (0,0 to its RenderSize) into the adorned element's
            // coordinates. For example, an item 20 high at y 40 in the list gives a Before line at
            // y 40 and an After line at y 60.
            var bounds = target.TransformToVisual(AdornedElement).TransformBounds(new Rect(target.RenderSize));
            var pen = new Pen(SystemColors.HighlightBrush, 2);
            // A Null position draws nothing.
            switch (position)
            {
                case InsertionPosition.Before:
                    drawingContext.DrawLine(pen, bounds.TopLeft, bounds.TopRight);
                    break;
                case InsertionPosition.After:
                    drawingContext.DrawLine(pen, bounds.BottomLeft, bounds.BottomRight);
                    break;
                case InsertionPosition.Inside:
                    drawingContext.DrawRectangle(null, pen, bounds);
                    break;
            }
        }
    }
}
