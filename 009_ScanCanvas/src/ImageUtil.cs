/*
 * Converts between PNG bytes, Base64 text and WPF bitmaps, and renders elements and paths to
 * bitmaps. The Base64 methods wrap the byte-array encoders. Both render methods draw into a
 * RenderTargetBitmap whose width and height are each at least one pixel.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ScanCanvas
{
    /// <summary>
    /// 画像(PNG)とWPFのビットマップ・表示要素の変換
    /// </summary>
    public static class ImageUtil
    {
        public static BitmapImage ByteArrayToBitmapImage(byte[] data)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(data))
            {
                image.BeginInit();
                // OnLoad decodes the whole image during EndInit. That lets the stream be disposed
                // right after and the image be frozen for use on any thread.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        public static byte[] BitmapSourceToByteArray(BitmapSource source)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                // ToArray copies the written bytes out before the stream is disposed.
                return stream.ToArray();
            }
        }

        public static string BitmapSourceToBase64(BitmapSource source)
        {
            return Convert.ToBase64String(BitmapSourceToByteArray(source));
        }

        /// <summary>
        /// 表示要素を配置して(96dpiで)描いたPNG
        /// </summary>
        public static byte[] VisualToByteArray(UIElement element)
        {
            // An element outside a visual tree has no size yet. Measuring with unlimited space and
            // arranging at the desired size gives it one before rendering.
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            element.UpdateLayout();
            var size = element.RenderSize;
            // Sizes round up, and a zero size still yields one pixel: a 120.3×0 element renders to
            // a 121×1 bitmap.
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(size.Width)), Math.Max(1, (int)Math.Ceiling(size.Height)), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);
            return BitmapSourceToByteArray(bitmap);
        }

        public static string VisualToBase64(UIElement element)
        {
            return Convert.ToBase64String(VisualToByteArray(element));
        }

        /// <summary>
        /// Path を原点から指定の解像度で描いたビットマップ
        /// </summary>
        public static BitmapSource CreateImage(System.Windows.Shapes.Path path, double dpi)
        {
            var bounds = path.Data.Bounds;
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                // Only the fill is drawn; the path's stroke is not rendered.
                context.DrawGeometry(path.Fill, null, path.Data);
            }
            // The bitmap spans from the origin to the geometry's right and bottom edges, scaled by
            // dpi/96, so anything at negative coordinates falls outside it. Bounds reaching (150,
            // 75) at 300 dpi give 469×235 pixels.
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(bounds.Right * dpi / 96)), Math.Max(1, (int)Math.Ceiling(bounds.Bottom * dpi / 96)), dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            return bitmap;
        }
    }
}
