/*
 * Renders a sticker template. The template's base64 image data is decoded into an NSImage and
 * drawn over the view's full frame. The template's text is drawn on top as filled glyph outlines,
 * moved, rotated and stretched horizontally by the template's settings. Each PropertyChanged from
 * the assigned display object decodes the image again and requests a redraw. ScaleView fits and
 * centres the view inside its superview. UpdateOutputImage captures what is currently drawn and
 * stores it as base64 PNG in OutputData.
 */
using System;
using System.ComponentModel;
using AppKit;
using CoreGraphics;
using Foundation;
using RenveLor.Core.DisplayObjects.Sticker;
using RenveLor.Mac.Utils;
using ScanCanvas.Text;
using ScanCanvas.Geometry;
using ScanCanvas;

namespace RenveLor.Mac.Views.Sticker
{
	[Register("StickerTemplateView")]
	public partial class StickerTemplateView : NSView
	{
		/// <summary>
		/// Used by ScaleView to undo an earlier scale. Scaling the unit square by the size, in this
		/// view's units, of one window unit brings the view back to 1:1, so repeated calls do not
		/// compound.
		/// </summary>
		static readonly CGSize unitSize = new CGSize(1, 1);
		NSImage Image;

		StickerTemplateDisplayObject templateData;
		public StickerTemplateDisplayObject TemplateData
		{
			get { return templateData; }
			set
			{
				// Only a new reference triggers work. The old object's handler is detached first,
				// so a replaced template no longer redraws this view.
				if (value != templateData)
				{
					if (templateData != null)
					{
						templateData.PropertyChanged -= TemplateData_PropertyChanged;
					}
					templateData = value;
					templateData.PropertyChanged += TemplateData_PropertyChanged;
					// Called directly so the new template's image loads at once; the handler
					// ignores its sender and args.
					TemplateData_PropertyChanged(null, null);
				}
			}
		}

		#region Constructors
		public StickerTemplateView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		public StickerTemplateView(StickerTemplateDisplayObject template)
		{
			Initialize();
			TemplateData = template;
			// Reads TemplateData, so it must follow the assignment above; the frame takes the
			// template's image width and height.
			Frame = new CGRect(0, 0, TemplateData.ImageWidth, TemplateData.ImageHeight);
		}

		public StickerTemplateView(CGSize size)
		{
			Initialize();
			Frame = new CGRect(0, 0, size.Width, size.Height);
		}

		[Export("initWithCoder:")]
		public StickerTemplateView(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		void Initialize()
		{
		}
		#endregion

		void TemplateData_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change, not only ImageData, decodes the image again.
			// IgnoreUnknownCharacters skips characters outside base64, such as line breaks,
			// instead of failing.
			Image = new NSImage(new NSData(TemplateData.ImageData, NSDataBase64DecodingOptions.IgnoreUnknownCharacters));
			NeedsDisplay = true;
		}

		public void UpdateOutputImage() { 
			NSBitmapImageRep bitmap = this.BitmapImageRepForCachingDisplayInRect(this.Frame);
			this.CacheDisplay(this.Frame, bitmap);
			// The cached bitmap is wrapped in an NSImage of the frame size, passed through TIFF
			// into a bitmap rep, then encoded as PNG and as base64 without line breaks.
			string base64String = new NSBitmapImageRep(new NSImage(bitmap.CGImage, this.Frame.Size).AsTiff()).RepresentationUsingTypeProperties(NSBitmapImageFileType.Png).GetBase64EncodedString(NSDataBase64EncodingOptions.None);
			TemplateData.OutputData = base64String;
		}

		public void ScaleView()
		{
			SetFrameSize(new CGSize(TemplateData.ImageWidth, TemplateData.ImageHeight));
			CGSize size = Superview.Frame.Size;
			// Compares the superview's width with the larger side of the template. Example: an
			// 800x600 template in a 400x300 superview gives scale 400/800 = 0.5.
			nfloat scale = size.Width / (nfloat)Math.Max((double)Frame.Width, (double)Frame.Height);
			this.ScaleUnitSquareToSize(this.ConvertSizeFromView(unitSize, null));
			this.ScaleUnitSquareToSize(new CGSize(scale, scale));

			// Centres a box of the scaled size. In the example, 800*0.5 = 400 and 600*0.5 = 300,
			// so x = (400-400)/2 = 0 and y = (300-300)/2 = 0.
			nfloat x = (size.Width - (this.Frame.Width * scale)) / 2;
			nfloat y = (size.Height - (this.Frame.Height * scale)) / 2;
			this.SetFrameOrigin(new CGPoint(x, y));

			this.Display();
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			Image.Draw(new CGRect(0, 0, this.Frame.Width, this.Frame.Height));

			if (string.IsNullOrWhiteSpace(TemplateData.Text))
				return;

			var gwFont = NSFontManager.SharedFontManager.FontWithFamily(TemplateData.FontFamily.FontFamilySourceName, (NSFontTraitMask)(ulong)(NSNumber)TemplateData.FontStyle.FontStyle, (int)(NSNumber)TemplateData.FontStyle.FontWeight, (nfloat)TemplateData.FontSize);
			NSColor textColour = RenveLor.Mac.Utils.ColorUtil.ConvertNSColorFromString(TemplateData.FontColor);
			var textString = new NSAttributedString(TemplateData.Text, gwFont, textColour);
			// TextY is measured from the top, while the view's y grows upward. Example:
			// ImageHeight 600 and TextY 100 give y = 500.
			var position = new CGPoint(TemplateData.TextX, TemplateData.ImageHeight - TemplateData.TextY);

			DrawTextPath(textString, gwFont, position);
		}

		/// <summary>
		/// Concatenates a transform onto the current graphics context around the string's centre.
		/// It draws the string, then concatenates the inverse so later drawing is unaffected.
		/// </summary>
		void DrawTextString(NSAttributedString str, CGPoint position)
		{
			nfloat posX = position.X + str.Size.Width / 2;
			nfloat posY = position.Y + str.Size.Height / 2;

			// Drawing string inside transform
			var transform = new NSAffineTransform();
			transform.Translate(posX, posY);
			transform.Translate((nfloat)TemplateData.TextOffsetX, (nfloat)TemplateData.TextOffsetY);
			transform.RotateByDegrees(-(nfloat)TemplateData.TextAngle);
			transform.Scale((nfloat)TemplateData.TextStretch, 1);
			transform.Translate(-posX, -posY);
			transform.Concat();

			str.DrawString(position);

			transform.Invert();
			transform.Concat();
		}

		void DrawTextPath(NSAttributedString str, NSFont font, CGPoint position)
		{
			// Turns the text into one glyph-outline path; if it has no glyphs, nothing is drawn.
			NSBezierPath strPath = combine(TextGeometryCreator.GetGeometry(str, font));
			if (strPath.IsEmpty)
				return;

			nfloat posX = position.X + str.Size.Width / 2;
			nfloat posY = position.Y + str.Size.Height / 2;

			var transform = new NSAffineTransform();
			transform.Translate(posX, posY);
			// Only TextOffsetX shifts the path here; TextOffsetY is not applied in this method.
			transform.Translate((nfloat)TemplateData.TextOffsetX, (nfloat)0);
			transform.RotateByDegrees(-(nfloat)TemplateData.TextAngle);
			transform.Scale((nfloat)TemplateData.TextStretch, 1);
			transform.Translate(-posX, -posY);

			// NSAffineTransform applies later calls first to points. The path, built at the
			// origin, is first moved to position, then stretched, rotated by minus TextAngle about
			// its centre, and shifted by the offset.
			transform.Translate(position.X, position.Y);
			strPath.TransformUsingAffineTransform(transform);

			RenveLor.Mac.Utils.ColorUtil.ConvertNSColorFromString(TemplateData.FontColor).SetFill();
			strPath.Fill();
		}

		/// <summary>
		/// Lays glyph outlines left to right. Each glyph is flipped vertically and then moved right
		/// by the running sum of earlier advances. Example: advances 10 and 12 put three glyphs at
		/// x = 0, 10 and 22.
		/// </summary>
		NSBezierPath combine(System.Collections.Generic.List<GlyphInfo> glyphs)
		{
			NSBezierPath result = new NSBezierPath();
			double widthSum = 0;

			foreach (var glyph in glyphs)
			{
				NSBezierPath path = ScanCanvas.Util.ToNativePathGeometry(new PathGeometry(glyph.Figures.Figures));
				NSAffineTransform transform = new NSAffineTransform();
				transform.Translate((float)widthSum, 0);
				transform.Scale(1, -1);
				path.TransformUsingAffineTransform(transform);

				result.AppendPath(path);
				widthSum += glyph.Advance;
			}

			return result;
		}
	}
}
