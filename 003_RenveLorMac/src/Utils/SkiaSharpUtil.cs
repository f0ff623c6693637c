/*
 * Renders SVG path data with SkiaSharp. CreateImageFromPath draws the fill and then the stroke
 * onto a surface sized to the path bounds plus the stroke width. It encodes a snapshot into an
 * NSImage and either scales it to fit the thumbnail or centres it in a canvas of imgSize.
 * DrawPathOnCanvas draws straight onto the caller's canvas and skips transparent colours. Both
 * parse colour strings with convertColor.
 */
using System;
using System.Runtime.ExceptionServices;
using Foundation;
using CoreGraphics;
using AppKit;

namespace RenveLor.Mac.Utils
{
    using SkiaSharp;

    public class SkiaSharpUtil
    {
        /// <summary>
        /// Parsed colours are ARGB, so any value at or below this has a zero alpha byte. Example:
        /// "#00FF0000" gives 0x00FF0000, which is not greater, so it is skipped. "#FF0000" becomes
        /// 0xFFFF0000 and is drawn.
        /// </summary>
        const uint clearColorMax = 0xFFFFFF;

        public static NSImage CreateImageFromPath(string PathData, string fill, string stroke, double strokewidth, int thumbWidth, int thumbHeight, CGSize imgSize)
        {
            var path = SKPath.ParseSvgPathData(PathData);

            // The aspect fit uses the smaller scale. Example: bounds 200x100 with a 64x64
            // thumbnail give scaleW 0.32 and scaleH 0.64, so the result is 64 wide and
            // (int)(100*0.32)=32 high.
            var scaleW = thumbWidth / path.Bounds.Width;
            var scaleH = thumbHeight / path.Bounds.Height;

            int resultWidth, resultHeight;
            if (scaleW < scaleH)
            {
                resultWidth = thumbWidth;
                resultHeight = (int)(path.Bounds.Height * scaleW);
            }
            else
            {
                resultHeight = thumbHeight;
                resultWidth = (int)(path.Bounds.Width * scaleH);
            }

            // The surface is grown by the stroke width so half the stroke fits on each side. The
            // translate moves the bounds' top-left corner to (strokewidth/2, strokewidth/2).
            using (var bitmap = SKSurface.Create(new SKImageInfo((int)Math.Ceiling(path.Bounds.Width + strokewidth), (int)Math.Ceiling(path.Bounds.Height + strokewidth),
                SKImageInfo.PlatformColorType, SKAlphaType.Premul)))
            {
                var canvas = bitmap.Canvas;
                canvas.Clear();
                canvas.Translate((float)(strokewidth / 2) - path.Bounds.Left, (float)(strokewidth / 2) - path.Bounds.Top);

                var strokePaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = new SKColor(convertColor(stroke)),
                    StrokeWidth = (float)strokewidth,
                    IsAntialias = true
                };

                var fillPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = new SKColor(convertColor(fill))
                };

                // The fill is drawn first so the stroke outline lies on top of it.
                canvas.DrawPath(path, fillPaint);

                canvas.DrawPath(path, strokePaint);

                // The snapshot is encoded to image bytes and passed through NSData so AppKit can
                // decode it as an NSImage.
                var maskData = bitmap.Snapshot().Encode();
                var maskNSData = NSData.FromStream(maskData.AsStream());
                maskData.AsStream().Close();
                var silhouette = new NSImage(maskNSData);

                // An empty size returns the image sized to the fitted thumbnail dimensions and
                // nothing more.
                if (imgSize == CGSize.Empty)
                {
                    return new NSImage(silhouette.CGImage, new CGSize(resultWidth, resultHeight));
                }
                var ret = new NSImage(imgSize);

                ret.LockFocus();
                // Centres the fitted image. Example: imgSize 100x80 with a 64x32 result puts its
                // origin at (18, 24).
                silhouette.Draw(
                     new CGRect((int)((imgSize.Width - resultWidth) / 2), (int)((imgSize.Height - resultHeight) / 2), resultWidth, resultHeight),
                     new CGRect(0, 0, silhouette.Size.Width, silhouette.Size.Height),
                     NSCompositingOperation.SourceOver, 1.0f);

                ret.UnlockFocus();

                return ret;
            }
        }

        public static void DrawPathOnCanvas(SKCanvas canvas, int canvasWidth, int canvasHeight, string path, string strokeColor, string fillColor, double strokeWidth)
        {
            canvas.Clear();
            var fill = convertColor(fillColor);
            // Fully transparent fill is not drawn at all.
            if (fill > clearColorMax)
            {
                canvas.DrawPath(SKPath.ParseSvgPathData(path), new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true,
                    Color = new SKColor(fill),
                });
            }
            var stroke = convertColor(strokeColor);
            if (stroke > clearColorMax)
            {
                canvas.DrawPath(SKPath.ParseSvgPathData(path), new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = (float)strokeWidth,
                    IsAntialias = true,
                    Color = new SKColor(stroke),
                });
            }
        }

        /// <summary>
        /// Drops the first character, whatever it is, and treats the rest as hex. Six digits get an
        /// FF alpha prefix, while eight are read as ARGB. Text that cannot be parsed gives 0, which
        /// is transparent black.
        /// </summary>
        private static uint convertColor(string val)
        {
            var v = val.Substring(1);
            if (v.Length == 6) { v = "FF" + v; }
            uint result;
            if (!uint.TryParse(v, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowHexSpecifier, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                result = 0;
            }
            return result;
        }
    }
}
