/*
 * Draws a TextBox's non-blank text a second time as outlined geometry over the standard rendering,
 * filled and stroked from its container's text properties.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace ScanCanvas.Canvas
{
    public class SCTextBox : System.Windows.Controls.TextBox
    {
        internal TextObjectCanvasContainer Container;
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (string.IsNullOrEmpty(Text.Trim())) return;
            var fText = Container.CreateFormattedText(Container.TextPath, Container.Owner.CanvasView.Scale);
            var geometry = fText.BuildGeometry(new Point(3,0));
            // Example: thickness 2, view scale 1.5, ScaleX -3, ScaleY 2 gives 2*1.5/2 = 1.5; the
            // smaller absolute axis scale sets the divisor.
            var strokeThickness = Container.TextBoxProperty.StrokeThickness * Container.Owner.CanvasView.Scale / Math.Min(Math.Abs(Container.ScaleX), Math.Abs(Container.ScaleY));
            drawingContext.DrawGeometry(Container.TextBoxProperty.FillColor.ToBrush(), new Pen(Container.TextBoxProperty.StrokeColor.ToBrush(), strokeThickness) { MiterLimit = 4 }, geometry);
        }
    }
}
