/*
 * Button cell that lays out an image and title inside 16-point margins.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.Cell
{
	[Register ("ImageAndTitleButtonCell")]
	public class ImageAndTitleButtonCell:NSButtonCell
	{
		public ImageAndTitleButtonCell (IntPtr handle) : base (handle)
		{
		}

		public override CGRect DrawingRectForBounds (CGRect theRect)
		{
			return theRect.Inset (16, 8);
		}

		public override CGRect TitleRectForBounds (CGRect theRect)
		{
			var result = base.TitleRectForBounds (theRect);
			// The title starts after the margin, the image width and a 16-point gap: a 32-wide
			// image gives x = 16 + 32 + 16 = 64.
			result.X = 16 + this.Image.Size.Width + 16;
			return result;
		}
	}
}
