/*
 * Button cell that places the image at y = 16 and the title below it, all inside 16-point insets.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("TitleAndMessageButtonCell")]
	public class TitleAndMessageButtonCell : NSButtonCell
	{
		public TitleAndMessageButtonCell (IntPtr handle) : base (handle)
		{
		}

		public override CGRect DrawingRectForBounds (CGRect theRect)
		{
			return theRect.Inset (16, 16);
		}

		public override CGRect ImageRectForBounds (CGRect theRect)
		{
			var result = base.ImageRectForBounds (theRect);
			result.Y = 16;
			return result;
		}

		public override CGRect TitleRectForBounds (CGRect theRect)
		{
			var result = base.TitleRectForBounds (theRect);
			// The title sits 8 points past the image: a 40-high image gives y = 16 + 40 + 8 = 64;
			// Image must be set.
			result.Y = 16 + this.Image.Size.Height + 8;
			return result;
		}
	}
}
