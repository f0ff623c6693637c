/*
 * Table row that paints white when unselected or light blue when selected in regular highlight
 * style, then strokes a grey line across the row at y = Bounds.Height.
 */
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
	public class LayerTableRowView : NSTableRowView
	{
		private NSColor lineColor = NSColor.FromRgb (200, 200, 200);
		private NSColor selectionColor = NSColor.FromRgb (214, 231, 255);
		private NSColor backgroundColor = NSColor.White;

		public override void DrawSelection (CoreGraphics.CGRect dirtyRect)
		{
			if (SelectionHighlightStyle == NSTableViewSelectionHighlightStyle.Regular && Selected) {
				fillRect (dirtyRect, selectionColor);
			} else {
				base.DrawSelection (dirtyRect);
			}
		}

		public override void DrawRect (CoreGraphics.CGRect dirtyRect)
		{
			// Cleared before each draw so that the row colour comes only from the fills below.
			this.BackgroundColor = NSColor.Clear;
			if (!Selected) {
				fillRect (dirtyRect, backgroundColor);
			} else {
				base.DrawRect (dirtyRect);
			}
		}

		/// <summary>
		/// Shared by the selected and unselected paths: it fills the given colour first, so the
		/// separator line is drawn on top.
		/// </summary>
		private void fillRect (CoreGraphics.CGRect dirtyRect, NSColor color)
		{
			color.Set ();
			NSBezierPath.FillRect(dirtyRect);

			lineColor.Set ();
			NSBezierPath.StrokeLine (new CoreGraphics.CGPoint (0, this.Bounds.Height), new CoreGraphics.CGPoint (this.Bounds.Width, this.Bounds.Height));
		}

		public override NSBackgroundStyle InteriorBackgroundStyle {
			get {
				// Always Normal, so cell content keeps its normal styling even on a selected row.
				return NSBackgroundStyle.Normal;
			}
		}
	}
}
