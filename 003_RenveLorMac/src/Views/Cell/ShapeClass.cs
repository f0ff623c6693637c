/*
 * Observable data object pairing an icon name and tooltip with the image loaded by that name,
 * exposed through key-value coding for bindings.
 */
using Foundation;
using AppKit;
using SkiaSharp;

namespace RenveLor.Mac.Views.Cell
{
	[Register("ShapeClass")]
	public class ShapeClass : NSObject
	{
		string icon;
		string tooltip;
		NSImage image;
		public ShapeClass(string ic, string to)
		{
			this.icon = ic;
			this.tooltip = to;
			// A null or empty name leaves Image null; setting Icon later does not reload the
			// image.
			if (!string.IsNullOrEmpty(ic))
			{
				this.image = NSImage.ImageNamed(ic);
			}
		}

		[Export("Icon")]
		public string Icon
		{
			get
			{
				return this.icon;
			}
			set
			{
				WillChangeValue("Icon");
				this.icon = value;
				DidChangeValue("Icon");
			}
		}

		[Export("Tooltip")]
		public string Tooltip
		{
			get
			{
				return this.tooltip;
			}
			set
			{
				WillChangeValue("Tooltip");
				this.tooltip = value;
				DidChangeValue("Tooltip");
			}
		}

		[Export("Image")]
		public NSImage Image
		{
			get
			{
				return this.image;
			}
			set
			{
				WillChangeValue("Image");
				this.image = value;
				DidChangeValue("Image");
			}
		}
	}
}
