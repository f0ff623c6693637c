/*
 * Makes the canvas thumbnails in two forms. The FCMX picture temporarily rescales the canvas so
 * the wanted rectangle fits the maximum size, caches the root view's drawing of that area, redraws
 * it with a border at the final size and returns base64 PNG; the selection layer and the old scale
 * come back in finally even on failure. The tiling picture hides the excluded figures and reuses
 * that path over the whole canvas area. The FCM picture redraws only the cut lines with SkiaSharp
 * and packs them into a 1-bit BMP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Fcmx
{
    /// <summary>
    /// サムネイル：キャンバスの絵（FCMX）、カットする線の白黒画像（FCM）
    /// </summary>
    public class ThumbnailCreator : ThumbnailCreatorBase
    {
        /// <summary>
        /// キャンバスの rect（SC、キャンバスを載せる層の原点から）の絵を、MaxWidth × MaxHeight に収めた PNG
        /// </summary>
        protected override string InnerCreateFCMXThumbnail(Structures.Rect rect, ThumbnailSetting setting)
        {
            var canvas = Manager.CanvasManager;
            var root = ((PanelWrapper)canvas.CanvasRoot).View;
            var select = canvas.CanvasSelect;
            // The old scale is restored in finally, and the old position is needed to re-base rect
            // once the canvas moves under the new scale.
            var original = canvas.Scale;
            var pos = canvas.CanvasView.Pos;
            // 縮小後の大きさで描く（設定の倍率 1 のままではキャンバスの SC と同じ画素数の絵になる）
            canvas.Scale = Math.Min(setting.MaxWidth / rect.Width, setting.MaxHeight / rect.Height);
            var scale = canvas.Scale;
            // rect は設定の倍率でのキャンバスの位置から：この倍率で中央に置き直されたキャンバスの位置から取る
            var at = canvas.CanvasView.Pos;
            // The rect is moved from the old canvas position to the re-centred one, then
            // multiplied by the new scale to give the area in root-view points.
            var area = new CGRect((rect.Left - pos.X + at.X) * scale, (rect.Top - pos.Y + at.Y) * scale, rect.Width * scale, rect.Height * scale);
            // Hidden so selection frames and handles are not captured in the picture.
            select.Hide();
            try
            {
                var rep = root.BitmapImageRepForCachingDisplayInRect(area);
                root.CacheDisplay(area, rep);
                var image = new NSImage(rep.CGImage, area.Size);
                // A second fit on the rendered area; Max(1, …) keeps a degenerate rect from
                // producing a zero-sized image.
                var fit = Math.Min(setting.MaxWidth / (double)area.Width, setting.MaxHeight / (double)area.Height);
                var size = new CGSize(Math.Max(1, Math.Round(area.Width * fit)), Math.Max(1, Math.Round(area.Height * fit)));
                var thumbnail = new NSImage(size);
                // Flipped focus puts the drawing origin at the top left, matching the destination
                // rect below.
                thumbnail.LockFocusFlipped(true);
                image.DrawInRect(new CGRect(CGPoint.Empty, size), CGRect.Empty, NSCompositingOperation.SourceOver, 1);
                setting.BorderColor.ToNSColor().SetStroke();
                // Stroked after the picture, so the border lies on top of its outer edge.
                NSBezierPath.StrokeRect(new CGRect(CGPoint.Empty, size));
                thumbnail.UnlockFocus();
                var png = new NSBitmapImageRep(thumbnail.CGImage).RepresentationUsingTypeProperties(NSBitmapImageFileType.Png);
                // Base64 text; CreateTilingThumbnail decodes it back to PNG bytes.
                return Convert.ToBase64String(png.ToArray());
            }
            finally
            {
                select.Show();
                canvas.Scale = original;
            }
        }

        /// <summary>
        /// FCM 用：カットする線（画像・ガイド線・カット範囲外を除く）の 1bit BMP
        /// </summary>
        public override byte[] CreateFCMThumbnail()
        {
            var sheet = Manager.CanvasManager.TypeForFCM;
            // Offsets, as used below: [0] and [1] shift the drawing, [0]+[2] widen and [1]+[3]
            // heighten the bitmap.
            var offset = GetOffset(sheet);
            var size = GetCanvasSize(sheet);
            var sheetsize = GetSheetSize(sheet);
            // The tighter axis maps sheet units onto canvas pixels so the whole sheet fits.
            var scale = Math.Min(size.W / sheetsize.W, size.H / sheetsize.H);
            var width = Math.Max(1, (int)(size.W + offset[0] + offset[2]));
            var height = Math.Max(1, (int)(size.H + offset[1] + offset[3]));
            // White background and black 1-pixel strokes without antialiasing, so pixels are pure
            // black or white before Bmp1Bpp thresholds them.
            using (var bitmap = new SKBitmap(width, height))
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Color = SKColors.Black, Style = SKPaintStyle.Stroke, StrokeWidth = 1, IsAntialias = false })
            {
                canvas.Clear(SKColors.White);
                canvas.Translate(offset[0], offset[1]);
                foreach (var freeForm in Manager.GetAllObjects<IFreeForm>().Where(f => f.Visible && !f.IsImage && !f.IsGuideLine && Manager.CheckCutArea(f)))
                {
                    var geometry = ((BaseFreeForm)freeForm).GetActualPathGeometry();
                    geometry.Transform = new Geometry.TranslateTransform(-300, -300);
                    geometry.Transform = new Geometry.ScaleTransform(scale, scale);
                    // Any line type other than a plain line is drawn with a 1-on, 1-off dash;
                    // plain lines clear the effect left by the previous figure.
                    paint.PathEffect = freeForm.LineProp.Line != LineProperty.LineType.Line ? SKPathEffect.CreateDash(new[] { 1f, 1f }, 0) : null;
                    canvas.DrawPath(geometry.ToSKPath(), paint);
                }
                return Bmp1Bpp(bitmap);
            }
        }

        /// <summary>
        /// タイリング用：除くもの以外の図形を描いたキャンバスの絵（PNG）
        /// </summary>
        public override byte[] CreateTilingThumbnail(IEnumerable<IFreeForm> excludes)
        {
            // Only figures that are visible now are hidden and later shown again, so figures
            // already hidden stay hidden afterwards.
            var hidden = excludes.Where(f => f.Visible).ToList();
            hidden.ForEach(f => f.Figure.Visible = false);
            try
            {
                var back = Manager.CanvasManager.CanvasBack.CanvasArea;
                // The whole canvas area, taken from the canvas view's current position, fitted to
                // 512 × 512.
                var base64 = InnerCreateFCMXThumbnail(new Structures.Rect(Manager.CanvasManager.CanvasView.Pos, back.Size), new ThumbnailSetting { MaxWidth = 512, MaxHeight = 512 });
                return Convert.FromBase64String(base64);
            }
            finally
            {
                hidden.ForEach(f => f.Figure.Visible = true);
            }
        }

        /// <summary>
        /// 明るさ 0.9 以上を白とする 1bit BMP
        /// </summary>
        private static byte[] Bmp1Bpp(SKBitmap bitmap)
        {
            var w = bitmap.Width;
            var h = bitmap.Height;
            // Rows are padded to a multiple of 4 bytes: w = 33 gives ((33 + 31) / 32) * 4 = 8
            // bytes.
            var stride = ((w + 31) / 32) * 4;
            using (var ms = new MemoryStream())
            using (var writer = new BinaryWriter(ms))
            {
                // File header: "BM", total size, reserved, then pixel offset 62 = 14-byte file
                // header + 40-byte info header + two 4-byte palette entries.
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(62 + stride * h);
                writer.Write(0);
                writer.Write(62);
                // Info header: positive height means rows are stored bottom-up; 1 plane, 1 bit per
                // pixel, no compression, data size, resolution, 2 colours used.
                writer.Write(40);
                writer.Write(w);
                writer.Write(h);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(0);
                writer.Write(stride * h);
                writer.Write(3780);
                writer.Write(3780);
                writer.Write(2);
                writer.Write(0);
                // Palette entry 0 is black and entry 1 white, so a set bit marks a white pixel.
                writer.Write(0);
                writer.Write(0x00ffffff);
                for (var y = h - 1; y >= 0; y--)
                {
                    var row = new byte[stride];
                    for (var x = 0; x < w; x++)
                    {
                        var c = bitmap.GetPixel(x, y);
                        // HSL lightness (max + min) / 510; 0.9 means max + min ≥ 459, so (230,
                        // 230, 230) gives 460 / 510 ≈ 0.902 and turns white, while black stays a
                        // clear bit.
                        if ((Math.Max(c.Red, Math.Max(c.Green, c.Blue)) + Math.Min(c.Red, Math.Min(c.Green, c.Blue))) / 510.0 >= 0.9)
                        {
                            // The leftmost pixel takes the high bit: x = 10 sets 0x80 >> 2 = 0x20
                            // in byte 1.
                            row[x >> 3] |= (byte)(0x80 >> (x & 7));
                        }
                    }
                    writer.Write(row);
                }
                return ms.ToArray();
            }
        }
    }
}
