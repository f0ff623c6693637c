// Plain stand-in for Xamarin.Mac's AppKit drawing (macOS only): colours, fonts over the machine's fonts, images,
// Bezier paths and graphics contexts, drawn with SkiaSharp into bitmaps and PDF pages. A view shown on the
// (absent) screen draws into nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
    public enum NSCompositingOperation : ulong
    {
        Clear = 0,
        Copy = 1,
        SourceOver = 2,
        SourceIn = 3,
        SourceOut = 4,
        SourceAtop = 5,
        DestinationOver = 6,
        DestinationIn = 7,
        DestinationOut = 8,
        DestinationAtop = 9,
        Xor = 10,
    }

    public enum NSLineJoinStyle : ulong
    {
        Miter = 0,
        Round = 1,
        Bevel = 2,
    }

    public enum NSLineCapStyle : ulong
    {
        Butt = 0,
        Round = 1,
        Square = 2,
    }

    public enum NSWindingRule : ulong
    {
        NonZero = 0,
        EvenOdd = 1,
    }

    public enum NSBitmapImageFileType : ulong
    {
        Tiff = 0,
        Bmp = 1,
        Gif = 2,
        Jpeg = 3,
        Png = 4,
        Jpeg2000 = 5,
    }

    [Flags]
    public enum NSFontTraitMask : ulong
    {
        Italic = 1,
        Bold = 2,
        Unbold = 4,
        NonStandardCharacterSet = 8,
        Narrow = 16,
        Expanded = 32,
        Condensed = 64,
        SmallCaps = 128,
        Poster = 256,
        Compressed = 512,
        FixedPitch = 1024,
        Unitalic = 1 << 24,
    }

    public class NSColorSpace : NSObject
    {
        public static readonly NSString CalibratedRGB = new NSString("NSCalibratedRGBColorSpace");
        public static readonly NSString DeviceRGB = new NSString("NSDeviceRGBColorSpace");
    }

    public class NSColor : NSObject
    {
        private NSColor(nfloat r, nfloat g, nfloat b, nfloat a)
        {
            RedComponent = r;
            GreenComponent = g;
            BlueComponent = b;
            AlphaComponent = a;
        }

        public nfloat RedComponent { get; }

        public nfloat GreenComponent { get; }

        public nfloat BlueComponent { get; }

        public nfloat AlphaComponent { get; }

        public CGColor CGColor => new CGColor(RedComponent, GreenComponent, BlueComponent, AlphaComponent);

        internal SKColor ToSKColor() => new SKColor((byte)Math.Round(RedComponent * 255), (byte)Math.Round(GreenComponent * 255), (byte)Math.Round(BlueComponent * 255), (byte)Math.Round(AlphaComponent * 255));

        public static NSColor FromRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);

        public static NSColor FromRgb(int red, int green, int blue) => FromRgba(red, green, blue, 255);

        public static NSColor FromRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);

        public static NSColor FromRgba(int red, int green, int blue, int alpha) => new NSColor(red / (nfloat)255, green / (nfloat)255, blue / (nfloat)255, alpha / (nfloat)255);

        public static NSColor FromCalibratedRgb(nfloat red, nfloat green, nfloat blue) => new NSColor(red, green, blue, 1);

        public static NSColor FromCalibratedRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);

        public static NSColor FromDeviceRgba(nfloat red, nfloat green, nfloat blue, nfloat alpha) => new NSColor(red, green, blue, alpha);

        public static NSColor FromWhite(nfloat white, nfloat alpha) => new NSColor(white, white, white, alpha);

        public static NSColor FromCGColor(CGColor cgColor) => new NSColor(cgColor.Components[0], cgColor.Components[1], cgColor.Components[2], cgColor.Components[3]);

        public static NSColor Black => new NSColor(0, 0, 0, 1);

        public static NSColor White => new NSColor(1, 1, 1, 1);

        public static NSColor Gray => new NSColor((nfloat)0.5, (nfloat)0.5, (nfloat)0.5, 1);

        public static NSColor LightGray => new NSColor((nfloat)(2.0 / 3), (nfloat)(2.0 / 3), (nfloat)(2.0 / 3), 1);

        public static NSColor DarkGray => new NSColor((nfloat)(1.0 / 3), (nfloat)(1.0 / 3), (nfloat)(1.0 / 3), 1);

        public static NSColor Red => new NSColor(1, 0, 0, 1);

        public static NSColor Green => new NSColor(0, 1, 0, 1);

        public static NSColor Blue => new NSColor(0, 0, 1, 1);

        public static NSColor Clear => new NSColor(0, 0, 0, 0);

        public static NSColor ControlText => Black;

        public static NSColor DisabledControlText => new NSColor(0, 0, 0, (nfloat)0.25);

        public static NSColor ControlBackground => White;

        public static NSColor WindowBackground => new NSColor((nfloat)0.93, (nfloat)0.93, (nfloat)0.93, 1);

        public static NSColor SelectedControl => FromRgb(214, 231, 255);

        public static NSColor LabelColor => Black;

        public static NSColor SecondaryLabelColor => new NSColor(0, 0, 0, (nfloat)0.5);

        /// <summary>
        /// AppKit converts the colour to the named colour space, and gives null where it cannot.
        /// This stub ignores the name and always returns the same colour unchanged.
        /// </summary>
        public NSColor UsingColorSpace(NSString colorSpaceName) => this;

        public NSColor ColorWithAlphaComponent(nfloat alpha) => new NSColor(RedComponent, GreenComponent, BlueComponent, alpha);

        public void GetRgba(out nfloat red, out nfloat green, out nfloat blue, out nfloat alpha)
        {
            red = RedComponent;
            green = GreenComponent;
            blue = BlueComponent;
            alpha = AlphaComponent;
        }

        public void Set()
        {
            SetFill();
            SetStroke();
        }

        public void SetFill()
        {
            NSGraphicsContext.State.Fill = this;
        }

        public void SetStroke()
        {
            NSGraphicsContext.State.Stroke = this;
        }

        public override bool Equals(object obj) => obj is NSColor c && c.RedComponent == RedComponent && c.GreenComponent == GreenComponent && c.BlueComponent == BlueComponent && c.AlphaComponent == AlphaComponent;

        public override int GetHashCode() => ToSKColor().GetHashCode();

        public override string Description => "rgba(" + RedComponent + "," + GreenComponent + "," + BlueComponent + "," + AlphaComponent + ")";
    }

    public class NSFont : NSObject
    {
        private NSFont(SKTypeface typeface, string name, nfloat size)
        {
            Typeface = typeface ?? SKTypeface.Default;
            FontName = name ?? Typeface.FamilyName;
            PointSize = size;
        }

        internal SKTypeface Typeface { get; }

        internal SKFont ToSKFont() => new SKFont(Typeface, (float)PointSize);

        public string FontName { get; }

        public string FamilyName => Typeface.FamilyName;

        public string DisplayName => FontName;

        public nfloat PointSize { get; }

        public nfloat Ascender => -ToSKFont().Metrics.Ascent;

        public nfloat Descender => -ToSKFont().Metrics.Descent;

        public nfloat LeadingValue => ToSKFont().Metrics.Leading;

        public static nfloat SystemFontSize => 13;

        public static nfloat LabelFontSize => 10;

        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(SKTypeface.Default, ".AppleSystemUIFont", fontSize);

        public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(SKTypeface.FromFamilyName(SKTypeface.Default.FamilyName, SKFontStyle.Bold), ".AppleSystemUIFontBold", fontSize);

        public static NSFont UserFontOfSize(nfloat fontSize) => SystemFontOfSize(fontSize);

        public static NSFont LabelFontOfSize(nfloat fontSize) => SystemFontOfSize(fontSize);

        // a font the machine has, by PostScript or family name; none: null, as on macOS
        public static NSFont FromFontName(string fontName, nfloat fontSize)
        {
            var typeface = NSFontManager.Find(fontName);
            return typeface == null ? null : new NSFont(typeface, fontName, fontSize);
        }

        internal static NSFont From(SKTypeface typeface, string name, nfloat size) => new NSFont(typeface, name, size);
    }

    public class NSFontPanel : NSPanel
    {
    }

    public class NSFontManager : NSObject
    {
        public static NSFontManager SharedFontManager { get; } = new NSFontManager();

        /// <summary>
        /// AppKit returns its one shared font panel, or null when create is false and no panel
        /// exists yet. This stub ignores create and makes a new, empty panel on every call.
        /// </summary>
        public NSFontPanel FontPanel(bool create) => new NSFontPanel();

        public string[] AvailableFontFamilies => SKFontManager.Default.FontFamilies.Distinct().OrderBy(f => f).ToArray();

        public string[] AvailableFonts => AvailableFontFamilies.SelectMany(f => AvailableMembersOfFontFamily(f).Select(m => m.GetItem<NSString>(0).ToString())).ToArray();

        internal static string PostScriptName(string family, SKFontStyle style)
        {
            var styleName = StyleName(style);
            return (family + "-" + styleName).Replace(" ", string.Empty);
        }

        private static string StyleName(SKFontStyle style)
        {
            var name = style.Weight >= 700 ? "Bold" : style.Weight <= 300 ? "Light" : "Regular";
            if (style.Slant != SKFontStyleSlant.Upright)
            {
                name = name == "Regular" ? "Italic" : name + "Italic";
            }
            return name;
        }

        // each member: PostScript name, style name, weight (0-15, 5 = regular) and traits, as macOS lists them
        public NSArray[] AvailableMembersOfFontFamily(string family)
        {
            var set = SKFontManager.Default.GetFontStyles(family);
            var members = new List<NSArray>();
            for (var i = 0; i < set.Count; i++)
            {
                var style = set[i];
                var traits = (style.Weight >= 700 ? NSFontTraitMask.Bold : 0) | (style.Slant != SKFontStyleSlant.Upright ? NSFontTraitMask.Italic : 0);
                members.Add(NSArray.FromNSObjects(new NSString(PostScriptName(family, style)), new NSString(StyleName(style)), new NSNumber(MacWeight(style.Weight)), new NSNumber((ulong)traits)));
            }
            return members.GroupBy(m => m.GetItem<NSString>(0).ToString()).Select(g => g.First()).ToArray();
        }

        private static int MacWeight(int weight) => Math.Max(1, Math.Min(14, (int)Math.Round(weight / 100.0 * 1.0 + (weight >= 700 ? 2 : 0) + (weight == 400 ? 1 : 0))));

        public string LocalizedNameForFamily(string family, string face) => family;

        public NSFont FontWithFamily(string family, NSFontTraitMask traits, nint weight, nfloat size)
        {
            var style = new SKFontStyle((traits & NSFontTraitMask.Bold) != 0 || weight >= 9 ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal, (traits & NSFontTraitMask.Italic) != 0 ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
            var typeface = SKFontManager.Default.MatchFamily(family, style);
            return typeface == null ? null : NSFont.From(typeface, PostScriptName(family, style), size);
        }

        internal static SKTypeface Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (var family in SKFontManager.Default.FontFamilies)
            {
                if (string.Equals(family, name, StringComparison.OrdinalIgnoreCase))
                {
                    return SKFontManager.Default.MatchFamily(family);
                }
                var set = SKFontManager.Default.GetFontStyles(family);
                for (var i = 0; i < set.Count; i++)
                {
                    if (string.Equals(PostScriptName(family, set[i]), name, StringComparison.OrdinalIgnoreCase))
                    {
                        return set.CreateTypeface(i);
                    }
                }
            }
            return null;
        }
    }

    public class NSCursor : NSObject
    {
        public NSCursor(NSImage newImage, CGPoint aPoint)
        {
            Image = newImage;
            HotSpot = aPoint;
        }

        private NSCursor(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public NSImage Image { get; }

        public CGPoint HotSpot { get; }

        public static NSCursor CurrentCursor { get; private set; } = ArrowCursor;

        public static NSCursor ArrowCursor => new NSCursor("arrow");

        public static NSCursor IBeamCursor => new NSCursor("IBeam");

        public static NSCursor PointingHandCursor => new NSCursor("pointingHand");

        public static NSCursor CrosshairCursor => new NSCursor("crosshair");

        public static NSCursor OpenHandCursor => new NSCursor("openHand");

        public static NSCursor ClosedHandCursor => new NSCursor("closedHand");

        public static NSCursor OperationNotAllowedCursor => new NSCursor("operationNotAllowed");

        public void Set()
        {
            CurrentCursor = this;
        }

        public void Push()
        {
            // Unlike AppKit, this stub keeps no cursor stack: Push only makes this the current
            // cursor.
            Set();
        }

        /// <summary>
        /// This is an empty body: it changes nothing. In AppKit, Pop removes the top cursor from
        /// the stack and makes the one below it current.
        /// </summary>
        public static void Pop()
        {
        }
    }

    // the state drawing calls use: the context's canvas with the current view's transform, and the colours set
    public class NSGraphicsContext : NSObject
    {
        internal sealed class GraphicsState
        {
            public NSColor Fill = NSColor.Black;
            public NSColor Stroke = NSColor.Black;
        }

        [ThreadStatic]
        private static NSGraphicsContext current;
        [ThreadStatic]
        private static Stack<NSGraphicsContext> saved;
        [ThreadStatic]
        private static GraphicsState state;

        internal static GraphicsState State => state ?? (state = new GraphicsState());

        private NSGraphicsContext(SKCanvas canvas, bool flipped)
        {
            Canvas = canvas;
            IsFlipped = flipped;
        }

        internal SKCanvas Canvas { get; }

        public bool IsFlipped { get; }

        internal NSBitmapImageRep Bitmap { get; private set; }

        public static NSGraphicsContext CurrentContext
        {
            get { return current; }
            set { current = value; }
        }

        public bool ShouldAntialias { get; set; } = true;

        public NSImageInterpolation ImageInterpolation { get; set; }

        /// <summary>
        /// The value is stored but ignored: Fill and Stroke always blend source-over. AppKit draws
        /// with the context's compositing operation.
        /// </summary>
        public NSCompositingOperation CompositingOperation { get; set; } = NSCompositingOperation.SourceOver;

        // drawing into a bitmap: AppKit's origin is its bottom left, and the rep's Size (points) spans its pixels
        public static NSGraphicsContext FromBitmap(NSBitmapImageRep bitmapRep)
        {
            var canvas = new SKCanvas(bitmapRep.Bitmap);
            canvas.Translate(0, bitmapRep.Bitmap.Height);
            canvas.Scale((float)(bitmapRep.PixelsWide / bitmapRep.Size.Width), (float)(-bitmapRep.PixelsHigh / bitmapRep.Size.Height));
            return new NSGraphicsContext(canvas, false) { Bitmap = bitmapRep };
        }

        internal static NSGraphicsContext FromCanvas(SKCanvas canvas, bool flipped) => new NSGraphicsContext(canvas, flipped);

        public static void GlobalSaveGraphicsState()
        {
            (saved ?? (saved = new Stack<NSGraphicsContext>())).Push(current);
            current?.Canvas.Save();
        }

        public static void GlobalRestoreGraphicsState()
        {
            current?.Canvas.Save();
            current?.Canvas.Restore();
            if (saved != null && saved.Count > 0)
            {
                current = saved.Pop();
                current?.Canvas.Restore();
            }
        }

        public void SaveGraphicsState()
        {
            Canvas.Save();
        }

        public void RestoreGraphicsState()
        {
            Canvas.Restore();
        }

        public void FlushGraphics()
        {
            Canvas.Flush();
        }

        internal static void Draw(NSGraphicsContext context, Action drawing)
        {
            var previous = current;
            current = context;
            try
            {
                drawing();
            }
            finally
            {
                context.Canvas.Flush();
                current = previous;
            }
        }

        // a view drawn (with its subviews, each in its own coordinates) onto a canvas whose origin is its top left
        internal static void DrawView(SKCanvas canvas, NSView view, CGRect rect)
        {
            canvas.Save();
            canvas.Translate(-(float)rect.X, 0);
            if (!view.IsFlipped)
            {
                canvas.Translate(0, (float)(rect.Y + rect.Height));
                canvas.Scale(1, -1);
            }
            else
            {
                canvas.Translate(0, -(float)rect.Y);
            }
            Draw(new NSGraphicsContext(canvas, view.IsFlipped), () => DrawTree(canvas, view));
            canvas.Restore();
        }

        private static void DrawTree(SKCanvas canvas, NSView view)
        {
            if (view.Hidden)
            {
                return;
            }
            view.DrawRect(view.Bounds);
            foreach (var sub in view.Subviews)
            {
                canvas.Save();
                canvas.Translate((float)sub.Frame.X, (float)sub.Frame.Y);
                if (sub.IsFlipped != view.IsFlipped)
                {
                    canvas.Translate(0, (float)sub.Frame.Height);
                    canvas.Scale(1, -1);
                }
                var b = sub.Bounds;
                if (sub.Frame.Width > 0 && sub.Frame.Height > 0 && b.Width > 0 && b.Height > 0)
                {
                    canvas.Scale((float)(sub.Frame.Width / b.Width), (float)(sub.Frame.Height / b.Height));
                }
                canvas.Translate(-(float)b.X, -(float)b.Y);
                DrawTree(canvas, sub);
                canvas.Restore();
            }
        }

        // a view's drawing of a rectangle as a one-page PDF
        internal static NSData PdfOf(NSView view, CGRect rect)
        {
            using (var stream = new MemoryStream())
            {
                using (var document = SKDocument.CreatePdf(stream))
                {
                    var canvas = document.BeginPage((float)rect.Width, (float)rect.Height);
                    DrawView(canvas, view, rect);
                    document.EndPage();
                    document.Close();
                }
                return NSData.FromArray(stream.ToArray());
            }
        }
    }

    public enum NSImageInterpolation : ulong
    {
        Default = 0,
        None = 1,
        Low = 2,
        High = 3,
    }

    public static class NSGraphics
    {
        public static void RectFill(CGRect aRect)
        {
            // NSRectFill in AppKit fills with the copy operation, so translucent colours replace
            // what lies underneath. This stub fills through NSBezierPath, which blends the colour
            // over the existing pixels.
            NSBezierPath.FillRect(aRect);
        }

        public static void FrameRect(CGRect aRect)
        {
            // NSFrameRect in AppKit draws a one-point frame inside the rectangle. This stub
            // strokes the rectangle's outline with a new path's default one-point width, centred
            // on its edge, so half the line falls outside the rectangle.
            NSBezierPath.StrokeRect(aRect);
        }
    }

    public class NSBezierPath : NSObject
    {
        private readonly SKPath path = new SKPath();
        private float[] dash;
        private float dashPhase;

        public NSBezierPath()
        {
        }

        internal SKPath SKPath => path;

        public nfloat LineWidth { get; set; } = 1;

        public NSLineJoinStyle LineJoinStyle { get; set; }

        public NSLineCapStyle LineCapStyle { get; set; }

        public nfloat MiterLimit { get; set; } = 10;

        public bool IsEmpty => path.IsEmpty;

        public NSWindingRule WindingRule
        {
            get { return path.FillType == SKPathFillType.EvenOdd ? NSWindingRule.EvenOdd : NSWindingRule.NonZero; }
            set { path.FillType = value == NSWindingRule.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding; }
        }

        public CGRect Bounds
        {
            get
            {
                var b = path.TightBounds;
                return new CGRect(b.Left, b.Top, b.Width, b.Height);
            }
        }

        public CGPoint CurrentPoint => new CGPoint(path.LastPoint.X, path.LastPoint.Y);

        public nint ElementCount => path.VerbCount;

        public static NSBezierPath FromRect(CGRect rect)
        {
            var p = new NSBezierPath();
            p.path.AddRect(ToSK(rect));
            return p;
        }

        public static NSBezierPath FromOvalInRect(CGRect rect)
        {
            var p = new NSBezierPath();
            p.path.AddOval(ToSK(rect));
            return p;
        }

        public static NSBezierPath FromRoundedRect(CGRect rect, nfloat xRadius, nfloat yRadius)
        {
            var p = new NSBezierPath();
            p.path.AddRoundRect(ToSK(rect), (float)xRadius, (float)yRadius);
            return p;
        }

        public static void FillRect(CGRect rect) => FromRect(rect).Fill();

        public static void StrokeRect(CGRect rect) => FromRect(rect).Stroke();

        public static void StrokeLine(CGPoint point1, CGPoint point2)
        {
            var p = new NSBezierPath();
            p.MoveTo(point1);
            p.LineTo(point2);
            p.Stroke();
        }

        internal static SKRect ToSK(CGRect rect) => new SKRect((float)rect.X, (float)rect.Y, (float)rect.Right, (float)rect.Bottom);

        public void MoveTo(CGPoint point) => path.MoveTo((float)point.X, (float)point.Y);

        public void LineTo(CGPoint point) => path.LineTo((float)point.X, (float)point.Y);

        public void CurveTo(CGPoint endPoint, CGPoint controlPoint1, CGPoint controlPoint2) => path.CubicTo((float)controlPoint1.X, (float)controlPoint1.Y, (float)controlPoint2.X, (float)controlPoint2.Y, (float)endPoint.X, (float)endPoint.Y);

        public void RelativeMoveTo(CGPoint point) => path.RMoveTo((float)point.X, (float)point.Y);

        public void RelativeLineTo(CGPoint point) => path.RLineTo((float)point.X, (float)point.Y);

        public void ClosePath() => path.Close();

        public void RemoveAllPoints() => path.Reset();

        public void AppendPath(NSBezierPath path) => this.path.AddPath(path.path);

        public void AppendPathWithRect(CGRect rect) => path.AddRect(ToSK(rect));

        public void AppendPathWithOvalInRect(CGRect rect) => path.AddOval(ToSK(rect));

        public void AppendPathWithArc(CGPoint center, nfloat radius, nfloat startAngle, nfloat endAngle, bool clockwise)
        {
            var oval = new SKRect((float)(center.X - radius), (float)(center.Y - radius), (float)(center.X + radius), (float)(center.Y + radius));
            var sweep = (float)(endAngle - startAngle);
            if (clockwise && sweep > 0)
            {
                sweep -= 360;
            }
            else if (!clockwise && sweep < 0)
            {
                sweep += 360;
            }
            path.ArcTo(oval, (float)startAngle, sweep, path.IsEmpty);
        }

        public void SetLineDash(nfloat[] pattern, nfloat phase)
        {
            dash = pattern == null || pattern.Length == 0 ? null : pattern.Select(v => (float)v).ToArray();
            dashPhase = (float)phase;
        }

        public void TransformUsingAffineTransform(NSAffineTransform aTransform) => path.Transform(aTransform.ToSKMatrix());

        public bool Contains(CGPoint point) => path.Contains((float)point.X, (float)point.Y);

        /// <summary>
        /// The copy carries the width, join, cap and miter limit, but not the dash pattern or the
        /// winding rule. AddPath does not carry the path's fill type across, so the winding rule is
        /// lost. AppKit's copy keeps all of a path's attributes.
        /// </summary>
        public NSBezierPath Copy() 
        {
            var p = new NSBezierPath { LineWidth = LineWidth, LineJoinStyle = LineJoinStyle, LineCapStyle = LineCapStyle, MiterLimit = MiterLimit };
            p.path.AddPath(path);
            return p;
        }

        public void Fill()
        {
            var context = NSGraphicsContext.CurrentContext;
            if (context == null)
            {
                return;
            }
            using (var paint = new SKPaint { Style = SKPaintStyle.Fill, Color = NSGraphicsContext.State.Fill.ToSKColor(), IsAntialias = context.ShouldAntialias })
            {
                context.Canvas.DrawPath(path, paint);
            }
        }

        public void Stroke()
        {
            var context = NSGraphicsContext.CurrentContext;
            if (context == null)
            {
                return;
            }
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, Color = NSGraphicsContext.State.Stroke.ToSKColor(), StrokeWidth = (float)LineWidth, StrokeMiter = (float)MiterLimit, StrokeJoin = (SKStrokeJoin)(int)LineJoinStyle, StrokeCap = (SKStrokeCap)(int)LineCapStyle, IsAntialias = context.ShouldAntialias })
            {
                if (dash != null)
                {
                    paint.PathEffect = SKPathEffect.CreateDash(dash, dashPhase);
                }
                context.Canvas.DrawPath(path, paint);
            }
        }

        public void AddClip()
        {
            NSGraphicsContext.CurrentContext?.Canvas.ClipPath(path);
        }
    }

    public class NSImageRep : NSObject
    {
        public NSImageRep()
        {
        }

        public virtual CGSize Size { get; set; }

        public virtual nint PixelsWide { get; protected set; }

        public virtual nint PixelsHigh { get; protected set; }
    }

    // pixels kept in an SKBitmap (RGBA)
    public class NSBitmapImageRep : NSImageRep
    {
        internal SKBitmap Bitmap { get; }

        internal NSBitmapImageRep(SKBitmap bitmap)
        {
            Bitmap = bitmap;
            PixelsWide = bitmap.Width;
            PixelsHigh = bitmap.Height;
            Size = new CGSize(bitmap.Width, bitmap.Height);
        }

        public NSBitmapImageRep(CGImage cgImage) : this(NSImage.ToSKBitmap(cgImage))
        {
        }

        /// <summary>
        /// Data that does not decode yields a 1×1 pixel rep here, where AppKit's initializer fails
        /// instead.
        /// </summary>
        public NSBitmapImageRep(NSData data) : this(NSImage.Decode(data) ?? new SKBitmap(1, 1))
        {
            Size = NSImage.PointSize(data, Bitmap);
        }

        /// <summary>
        /// The buffer, sample layout, colour space and row sizes are all ignored. The rep always
        /// owns a fresh, transparent RGBA bitmap with 8 bits per channel. AppKit draws into the
        /// planes it is given when they are not null.
        /// </summary>
        public NSBitmapImageRep(IntPtr planes, nint width, nint height, nint bps, nint spp, bool alpha, bool isPlanar, string colorSpaceName, nint rBytes, nint pBits)
            : this(new SKBitmap(new SKImageInfo((int)width, (int)height, SKColorType.Rgba8888, SKAlphaType.Premul)))
        {
            Bitmap.Erase(SKColors.Transparent);
        }

        public NSBitmapImageRep(IntPtr planes, nint width, nint height, nint bps, nint spp, bool alpha, bool isPlanar, string colorSpaceName, NSBitmapFormat bitmapFormat, nint rBytes, nint pBits)
            : this(planes, width, height, bps, spp, alpha, isPlanar, colorSpaceName, rBytes, pBits)
        {
        }

        public CGImage CGImage => NSImage.ToCGImage(Bitmap);

        /// <summary>
        /// The properties are ignored. Only Bmp and Jpeg are written in their own format; Tiff, Gif
        /// and Jpeg2000 all come out as PNG data. AppKit encodes each type as asked and applies
        /// properties such as the compression factor.
        /// </summary>
        public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties = null)
        {
            return NSData.FromArray(NSImage.WithResolution(NSImage.Encode(Bitmap, storageType), 72.0 * PixelsWide / Size.Width, 72.0 * PixelsHigh / Size.Height));
        }

        public NSColor ColorAt(nint x, nint y)
        {
            var c = Bitmap.GetPixel((int)x, (int)y);
            return NSColor.FromRgba(c.Red, c.Green, c.Blue, c.Alpha);
        }
    }

    [Flags]
    public enum NSBitmapFormat : ulong
    {
        AlphaFirst = 1,
        AlphaNonpremultiplied = 2,
        FloatingPointSamples = 4,
    }

    public class NSImage : NSObject
    {
        private readonly List<NSImageRep> representations = new List<NSImageRep>();
        private NSGraphicsContext focus;
        private NSGraphicsContext beforeFocus;

        public NSImage()
        {
        }

        public NSImage(CGSize aSize)
        {
            Size = aSize;
        }

        public NSImage(NSData data)
        {
            var bitmap = Decode(data);
            if (bitmap != null)
            {
                Size = PointSize(data, bitmap);
                AddRepresentation(new NSBitmapImageRep(bitmap) { Size = Size });
            }
        }

        public NSImage(string fileName) : this(NSData.FromFile(fileName) ?? new NSData())
        {
        }

        public NSImage(CGImage cgImage, CGSize size)
        {
            AddRepresentation(new NSBitmapImageRep(cgImage));
            Size = size.IsEmpty ? new CGSize(cgImage.Width, cgImage.Height) : size;
        }

        public NSImage(IntPtr handle) : base(handle)
        {
        }

        public CGSize Size { get; set; }

        public string Name { get; set; }

        public bool Template { get; set; }

        public bool IsValid => representations.Count > 0 || !Size.IsEmpty;

        public NSImageRep[] Representations() => representations.ToArray();

        public void AddRepresentation(NSImageRep imageRep) => representations.Add(imageRep);

        public void RemoveRepresentation(NSImageRep imageRep) => representations.Remove(imageRep);

        internal SKBitmap Bitmap => representations.OfType<NSBitmapImageRep>().FirstOrDefault()?.Bitmap;

        public CGImage CGImage => Bitmap == null ? null : ToCGImage(Bitmap);

        /// <summary>
        /// The proposed rectangle, the context and the hints are ignored. The first bitmap rep's
        /// pixels come back whole, whereas AppKit picks the best rep for the destination.
        /// </summary>
        public CGImage AsCGImage(ref CGRect proposedDestRect, NSGraphicsContext referenceContext, NSDictionary hints) => CGImage;

        /// <summary>
        /// The data is PNG, not TIFF as AppKit gives.
        /// </summary>
        public NSData AsTiff() => Bitmap == null ? null : NSData.FromArray(Encode(Bitmap, NSBitmapImageFileType.Png));

        // images of the program's bundle: a file of that name beside the program; none: null, as on macOS
        public static NSImage ImageNamed(string name)
        {
            foreach (var candidate in new[] { name, name + ".png", name + ".jpg", Path.Combine("Resources", name), Path.Combine("Resources", name + ".png") })
            {
                var path = Path.Combine(AppContext.BaseDirectory, candidate);
                if (File.Exists(path))
                {
                    return new NSImage(path) { Name = name };
                }
            }
            return null;
        }

        public static NSImage FromStream(Stream stream) => new NSImage(NSData.FromStream(stream));

        public void LockFocus() => LockFocusFlipped(false);

        // drawing goes into the image's pixels until UnlockFocus
        public void LockFocusFlipped(bool flipped)
        {
            var bitmap = Bitmap;
            if (bitmap == null)
            {
                bitmap = new SKBitmap(new SKImageInfo(Math.Max(1, (int)Math.Ceiling(Size.Width)), Math.Max(1, (int)Math.Ceiling(Size.Height)), SKColorType.Rgba8888, SKAlphaType.Premul));
                bitmap.Erase(SKColors.Transparent);
                AddRepresentation(new NSBitmapImageRep(bitmap));
            }
            var canvas = new SKCanvas(bitmap);
            canvas.Scale((float)(bitmap.Width / Size.Width), (float)(bitmap.Height / Size.Height));
            if (!flipped)
            {
                canvas.Translate(0, (float)Size.Height);
                canvas.Scale(1, -1);
            }
            beforeFocus = NSGraphicsContext.CurrentContext;
            focus = NSGraphicsContext.FromCanvas(canvas, flipped);
            NSGraphicsContext.CurrentContext = focus;
        }

        public void UnlockFocus()
        {
            focus?.Canvas.Flush();
            NSGraphicsContext.CurrentContext = beforeFocus;
            focus = null;
        }

        public void Draw(CGRect rect) => DrawInRect(rect, CGRect.Empty, NSCompositingOperation.SourceOver, 1);

        public void Draw(CGPoint point, CGRect fromRect, NSCompositingOperation op, nfloat delta)
        {
            var size = fromRect.IsEmpty ? Size : fromRect.Size;
            DrawInRect(new CGRect(point, size), fromRect, op, delta);
        }

        public void Draw(CGRect dstSpacePortionRect, CGRect srcSpacePortionRect, NSCompositingOperation op, nfloat requestedAlpha) => DrawInRect(dstSpacePortionRect, srcSpacePortionRect, op, requestedAlpha);

        public void DrawInRect(CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta)
        {
            var context = NSGraphicsContext.CurrentContext;
            var bitmap = Bitmap;
            if (context == null || bitmap == null)
            {
                return;
            }
            var sx = bitmap.Width / Size.Width;
            var sy = bitmap.Height / Size.Height;
            var src = srcRect.IsEmpty ? new SKRect(0, 0, bitmap.Width, bitmap.Height)
                : new SKRect((float)(srcRect.X * sx), (float)((Size.Height - srcRect.Bottom) * sy), (float)(srcRect.Right * sx), (float)((Size.Height - srcRect.Y) * sy));
            var canvas = context.Canvas;
            canvas.Save();
            // the bitmap's rows run top down; in an unflipped context they are drawn upright
            if (!context.IsFlipped)
            {
                canvas.Translate(0, (float)(dstRect.Y * 2 + dstRect.Height));
                canvas.Scale(1, -1);
            }
            // Only Copy maps to a separate blend mode; every other operation draws source-over.
            // AppKit honours each compositing operation.
            using (var paint = new SKPaint { Color = SKColors.White.WithAlpha((byte)Math.Round(delta * 255)), BlendMode = operation == NSCompositingOperation.Copy ? SKBlendMode.Src : SKBlendMode.SrcOver })
            using (var image = SKImage.FromBitmap(bitmap))
            {
                canvas.DrawImage(image, src, NSBezierPath.ToSK(dstRect), new SKSamplingOptions(SKFilterMode.Linear), paint);
            }
            canvas.Restore();
        }

        // an image file's size in points: its pixels at the resolution the file gives (PNG pHYs, JPEG JFIF, BMP), else 72 dpi
        internal static CGSize PointSize(NSData data, SKBitmap bitmap)
        {
            var b = data?.ToArray() ?? new byte[0];
            double x = 0, y = 0;
            if (b.Length > 8 && b[0] == 0x89 && b[1] == 'P')
            {
                for (var i = 8; i + 17 <= b.Length; i += 12 + BigEndian(b, i, 4))
                {
                    if (b[i + 4] == 'p' && b[i + 5] == 'H' && b[i + 6] == 'Y' && b[i + 7] == 's' && b[i + 16] == 1)
                    {
                        x = BigEndian(b, i + 8, 4) * 0.0254;
                        y = BigEndian(b, i + 12, 4) * 0.0254;
                        break;
                    }
                }
            }
            else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                for (var i = 2; i + 16 <= b.Length && b[i] == 0xFF; i += 2 + BigEndian(b, i + 2, 2))
                {
                    if (b[i + 1] == 0xE0 && b[i + 4] == 'J' && b[i + 5] == 'F' && b[i + 6] == 'I' && b[i + 7] == 'F' && b[i + 11] != 0)
                    {
                        var perInch = b[i + 11] == 2 ? 2.54 : 1;
                        x = BigEndian(b, i + 12, 2) * perInch;
                        y = BigEndian(b, i + 14, 2) * perInch;
                        break;
                    }
                }
            }
            else if (b.Length > 46 && b[0] == 'B' && b[1] == 'M')
            {
                x = BitConverter.ToInt32(b, 38) * 0.0254;
                y = BitConverter.ToInt32(b, 42) * 0.0254;
            }
            return new CGSize(bitmap.Width * 72 / (x > 0 ? x : 72), bitmap.Height * 72 / (y > 0 ? y : 72));
        }

        // the resolution (dots per inch) written into a PNG (a pHYs chunk after IHDR) or a JPEG (its JFIF density), as AppKit writes it
        internal static byte[] WithResolution(byte[] b, double xDpi, double yDpi)
        {
            Func<double, int, IEnumerable<byte>> bigEndian = (v, n) => Enumerable.Range(0, n).Select(k => (byte)((long)Math.Round(v) >> 8 * (n - 1 - k)));
            if (b[0] == 0x89)
            {
                var chunk = bigEndian(9, 4).Concat(new[] { (byte)'p', (byte)'H', (byte)'Y', (byte)'s' })
                    .Concat(bigEndian(xDpi / 0.0254, 4)).Concat(bigEndian(yDpi / 0.0254, 4)).Concat(new byte[] { 1 }).ToList();
                var crc = 0xFFFFFFFFu;
                foreach (var c in chunk.Skip(4))
                {
                    crc ^= c;
                    for (var k = 0; k < 8; k++)
                    {
                        crc = (crc & 1) != 0 ? 0xEDB88320u ^ crc >> 1 : crc >> 1;
                    }
                }
                return b.Take(33).Concat(chunk).Concat(bigEndian(~crc, 4)).Concat(b.Skip(33)).ToArray();
            }
            if (b[0] == 0xFF && b[3] == 0xE0)
            {
                b[13] = 1;
                bigEndian(xDpi, 2).Concat(bigEndian(yDpi, 2)).ToArray().CopyTo(b, 14);
            }
            return b;
        }

        private static int BigEndian(byte[] b, int i, int count)
        {
            var value = 0;
            for (var k = 0; k < count; k++)
            {
                value = value << 8 | b[i + k];
            }
            return value & int.MaxValue;
        }

        internal static SKBitmap Decode(NSData data)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }
            var bitmap = SKBitmap.Decode(data.ToArray());
            return bitmap?.ColorType == SKColorType.Rgba8888 ? bitmap : bitmap?.Copy(SKColorType.Rgba8888);
        }

        internal static byte[] Encode(SKBitmap bitmap, NSBitmapImageFileType type)
        {
            if (type == NSBitmapImageFileType.Bmp)
            {
                return EncodeBmp(bitmap);
            }
            // Any type other than Bmp or Jpeg, including Tiff, Gif and Jpeg2000, is encoded as
            // PNG. The fixed quality of 95 only matters for JPEG.
            using (var image = SKImage.FromBitmap(bitmap))
            using (var data = image.Encode(type == NSBitmapImageFileType.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, 95))
            {
                return data.ToArray();
            }
        }

        // 32-bit BMP, rows bottom up, as the image tools read it
        private static byte[] EncodeBmp(SKBitmap bitmap)
        {
            var w = bitmap.Width;
            var h = bitmap.Height;
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(54 + w * h * 4);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(w);
                writer.Write(h);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(w * h * 4);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(0);
                writer.Write(0);
                for (var y = h - 1; y >= 0; y--)
                {
                    for (var x = 0; x < w; x++)
                    {
                        var c = bitmap.GetPixel(x, y);
                        writer.Write(c.Blue);
                        writer.Write(c.Green);
                        writer.Write(c.Red);
                        writer.Write(c.Alpha);
                    }
                }
                return stream.ToArray();
            }
        }

        internal static CGImage ToCGImage(SKBitmap bitmap)
        {
            var rgba = bitmap.ColorType == SKColorType.Rgba8888 ? bitmap : bitmap.Copy(SKColorType.Rgba8888);
            return new CGImage(rgba.Width, rgba.Height, rgba.Bytes);
        }

        internal static SKBitmap ToSKBitmap(CGImage image)
        {
            var bitmap = new SKBitmap(new SKImageInfo((int)image.Width, (int)image.Height, SKColorType.Rgba8888, SKAlphaType.Premul));
            System.Runtime.InteropServices.Marshal.Copy(image.Pixels, 0, bitmap.GetPixels(), Math.Min(image.Pixels.Length, bitmap.ByteCount));
            return bitmap;
        }
    }
}
