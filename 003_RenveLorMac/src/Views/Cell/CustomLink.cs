/*
 * Link-styled NSButton that shows a pointing-hand cursor over its visible area and keeps a
 * tracking rectangle over that area, plus static helpers that build attributed titles in the
 * positive-button color. The tracking rectangle is first added when the button enters a window,
 * and it is removed and re-added around a redisplay whenever the attributed title changes.
 */
using System;
using AppKit;
using RenveLor.Mac.Utils;
using RenveLor.Resources.Controls;
using Foundation;
using SkiaSharp;

namespace RenveLor.Mac.Views.Cell
{
	[Register("CustomLink")]
	public class CustomLink : NSButton
	{
		/// <summary>
		/// Handle of the current tracking rectangle, kept so the title setter can remove it before
		/// adding a new one.
		/// </summary>
		private nint tag;

		public CustomLink(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidMoveToWindow()
		{
			base.ViewDidMoveToWindow();
			this.tag = AddTrackingRect(VisibleRect(), this, IntPtr.Zero, false);
		}

		public override NSAttributedString AttributedTitle
		{
			get => base.AttributedTitle;
			set
			{
				base.AttributedTitle = value;
				RemoveTrackingRect(this.tag);
				Display();
				this.tag = AddTrackingRect(VisibleRect(), this, IntPtr.Zero, false);
			}
		}


		public override void ResetCursorRects()
		{
			AddCursorRect(VisibleRect(), NSCursor.PointingHandCursor);
		}

		public static NSAttributedString GetLinkButtonStyle(string title, NSTextAlignment align = NSTextAlignment.Center)
		{
			var paragraph = new NSMutableParagraphStyle();
			paragraph.Alignment = align;
			var attributedArguments = new NSStringAttributes()
			{
				ForegroundColor = ColorUtil.ConvertNSColorFromString(Colors.PositiveTextButtonNormalBackgroundColor),
				ParagraphStyle = paragraph
			};
			return new NSAttributedString(title, attributedArguments);
		}

		/// <summary>
		/// Same as GetLinkButtonStyle but with a 10-point system font.
		/// </summary>
		public static NSAttributedString GetSmallLinkButtonStyle(string title, NSTextAlignment align = NSTextAlignment.Center)
		{
			var paragraph = new NSMutableParagraphStyle();
			paragraph.Alignment = align;
			var attributedArguments = new NSStringAttributes()
			{
				ForegroundColor = ColorUtil.ConvertNSColorFromString(Colors.PositiveTextButtonNormalBackgroundColor),
				ParagraphStyle = paragraph,
				Font = NSFont.SystemFontOfSize(10)
			};
			return new NSAttributedString(title, attributedArguments);
		}
	}
}
