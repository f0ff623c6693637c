/*
 * Text field cell that fills its background and draws its attributed text centred vertically,
 * inset 9 points on each side.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("RhinestoneCountTextFieldCell")]
	public class RhinestoneCountTextFieldCell : NSTextFieldCell
	{
		public RhinestoneCountTextFieldCell (IntPtr handle) : base (handle)
		{
		}

		public override CGRect TitleRectForBounds (CGRect theRect)
		{
			var textFrame = base.TitleRectForBounds (theRect).Inset (9, 0);
			var textSize = this.AttributedStringValue.Size;
			// Centres the text, then subtracts 2: a 20-high frame at y 0 with 14-high text gives 0
			// - 2 + (20 - 14) / 2 = 1.
			textFrame.Y = theRect.Y - 2 + (theRect.Height - textSize.Height) / 2;
			return textFrame;
		}

		public override void DrawInteriorWithFrame (CGRect cellFrame, NSView inView)
		{
			this.BackgroundColor.Set ();
			NSGraphics.RectFill (cellFrame);
			var frame = this.TitleRectForBounds (cellFrame);
			this.AttributedStringValue.DrawInRect (frame);
		}
	}
}
