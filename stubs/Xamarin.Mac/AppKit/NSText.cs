// Plain stand-in for Xamarin.Mac's attributed strings and paragraph styles (macOS only): text with runs of
// attributes, measured and drawn with the run's font through SkiaSharp.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace Foundation
{
    public class NSAttributedString : NSObject
    {
        public static readonly NSString FontAttributeName = new NSString("NSFont");
        public static readonly NSString ParagraphStyleAttributeName = new NSString("NSParagraphStyle");
        public static readonly NSString ForegroundColorAttributeName = new NSString("NSColor");

        protected string text;
        protected readonly List<Tuple<NSString, NSObject, NSRange>> attributes = new List<Tuple<NSString, NSObject, NSRange>>();

        public NSAttributedString(string str)
        {
            text = str ?? string.Empty;
        }

        public NSAttributedString(string str, NSStringAttributes attributes) : this(str)
        {
            attributes?.Apply(this);
        }

        /// <summary>
        /// The backgroundColor argument is ignored in this stub, while Xamarin.Mac applies it as
        /// the string's background colour attribute.
        /// </summary>
        public NSAttributedString(string str, NSFont font = null, NSColor foregroundColor = null, NSColor backgroundColor = null) : this(str)
        {
            if (font != null)
            {
                Add(NSStringAttributeKey.Font, font, new NSRange(0, text.Length));
            }
            if (foregroundColor != null)
            {
                Add(NSStringAttributeKey.ForegroundColor, foregroundColor, new NSRange(0, text.Length));
            }
        }

        public string Value => text;

        public nint Length => text.Length;

        internal IEnumerable<Tuple<NSString, NSObject, NSRange>> AttributesList => attributes.ToArray();

        internal void Add(NSString key, NSObject value, NSRange range)
        {
            attributes.Add(Tuple.Create(key, value, range));
        }

        private T Attribute<T>(NSString key) where T : NSObject
        {
            // Ranges are ignored here: the attribute added last under a key counts for the whole
            // text. AppKit looks attributes up per character range.
            return attributes.LastOrDefault(a => a.Item1.Equals(key))?.Item2 as T;
        }

        internal NSFont Font => Attribute<NSFont>(NSStringAttributeKey.Font) ?? NSFont.SystemFontOfSize(12);

        public CGSize Size
        {
            get
            {
                using (var font = Font.ToSKFont())
                {
                    var lines = text.Split('\n');
                    var width = lines.Max(l => font.MeasureText(l));
                    return new CGSize(width, font.Spacing * lines.Length);
                }
            }
        }

        public void DrawString(CGPoint point)
        {
            DrawInRect(new CGRect(point, Size));
        }

        /// <summary>
        /// Text is not wrapped or clipped to rect, and paragraph style is ignored here. AppKit's
        /// drawInRect wraps lines to the rect's width and clips to it.
        /// </summary>
        public void DrawInRect(CGRect rect)
        {
            var context = NSGraphicsContext.CurrentContext;
            if (context == null)
            {
                return;
            }
            var color = Attribute<NSColor>(NSStringAttributeKey.ForegroundColor) ?? NSColor.Black;
            using (var font = Font.ToSKFont())
            using (var paint = new SKPaint { Color = color.ToSKColor(), IsAntialias = true })
            {
                var canvas = context.Canvas;
                var lines = text.Split('\n');
                for (var i = 0; i < lines.Length; i++)
                {
                    canvas.Save();
                    // glyphs stand upright in either orientation of the context
                    var baseline = context.IsFlipped ? rect.Y - font.Metrics.Ascent + i * font.Spacing : rect.Bottom + font.Metrics.Ascent - i * font.Spacing;
                    canvas.Translate((float)rect.X, (float)baseline);
                    if (!context.IsFlipped)
                    {
                        canvas.Scale(1, -1);
                    }
                    canvas.DrawText(lines[i], 0, 0, font, paint);
                    canvas.Restore();
                }
            }
        }

        public override string ToString() => text;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str)
        {
        }

        public NSMutableAttributedString(string str, NSStringAttributes attributes) : base(str, attributes)
        {
        }

        public void AddAttribute(NSString attributeName, NSObject value, NSRange range)
        {
            Add(attributeName, value, range);
        }

        public void Append(NSAttributedString attrString)
        {
            var offset = text.Length;
            text += attrString.Value;
            foreach (var a in attrString.AttributesList)
            {
                attributes.Add(Tuple.Create(a.Item1, a.Item2, new NSRange(a.Item3.Location + offset, a.Item3.Length)));
            }
        }

        public void SetString(NSAttributedString attrString)
        {
            text = attrString.Value;
            attributes.Clear();
            attributes.AddRange(attrString.AttributesList);
        }

        public void BeginEditing()
        {
        }

        public void EndEditing()
        {
        }
    }

}

namespace AppKit
{
    using Foundation;

    public static class NSStringAttributeKey
    {
        public static readonly NSString Font = new NSString("NSFont");
        public static readonly NSString ParagraphStyle = new NSString("NSParagraphStyle");
        public static readonly NSString ForegroundColor = new NSString("NSColor");
        public static readonly NSString BackgroundColor = new NSString("NSBackgroundColor");
        public static readonly NSString UnderlineStyle = new NSString("NSUnderline");
        public static readonly NSString Link = new NSString("NSLink");
    }

    public class NSStringAttributes
    {
        public NSFont Font { get; set; }

        public NSColor ForegroundColor { get; set; }

        public NSColor BackgroundColor { get; set; }

        public NSParagraphStyle ParagraphStyle { get; set; }

        public NSObject Link { get; set; }

        /// <summary>
        /// Link is never added here, unlike Xamarin.Mac, which sets the link attribute when Link is
        /// given.
        /// </summary>
        internal void Apply(NSAttributedString str)
        {
            var all = new NSRange(0, str.Length);
            if (Font != null)
            {
                str.Add(NSStringAttributeKey.Font, Font, all);
            }
            if (ForegroundColor != null)
            {
                str.Add(NSStringAttributeKey.ForegroundColor, ForegroundColor, all);
            }
            if (BackgroundColor != null)
            {
                str.Add(NSStringAttributeKey.BackgroundColor, BackgroundColor, all);
            }
            if (ParagraphStyle != null)
            {
                str.Add(NSStringAttributeKey.ParagraphStyle, ParagraphStyle, all);
            }
        }
    }

    public class NSParagraphStyle : NSObject
    {
        public static NSParagraphStyle Default => new NSParagraphStyle();

        public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;

        public virtual NSLineBreakMode LineBreakMode { get; set; }

        public virtual nfloat LineSpacing { get; set; }
    }

    public class NSMutableParagraphStyle : NSParagraphStyle
    {
    }
}
