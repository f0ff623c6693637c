using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TORMENEX.Utils
{
    /// <summary>
    /// Makes a mouse cursor from vector art (a XAML resource such as /Resources/Cursor/cur_select.xaml).
    /// </summary>
    public static class VectorToCursorConverter
    {
        private const int CursorSize = 32;

        /// <summary>
        /// Draws the XAML at the uri into a 32x32 image and returns it as a cursor whose hot spot is the top left corner.
        /// </summary>
        public static Cursor Convert(Uri uri)
        {
            FrameworkElement art;
            using (var stream = Application.GetResourceStream(uri).Stream)
            {
                art = (FrameworkElement)XamlReader.Load(stream);
            }
            // The element is outside any live tree, so it needs layout here. Without it, it
            // renders at zero size.
            art.Measure(new Size(CursorSize, CursorSize));
            art.Arrange(new Rect(0, 0, CursorSize, CursorSize));

            // At 96 DPI one unit is one pixel, so the 32x32 layout fills the 32x32 bitmap exactly.
            var bitmap = new RenderTargetBitmap(CursorSize, CursorSize, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(art);
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            byte[] png;
            using (var pngStream = new MemoryStream())
            {
                encoder.Save(pngStream);
                png = pngStream.ToArray();
            }

            // .cur file: header, one directory entry (size, hot spot, data length and offset), then the PNG image
            var cursorStream = new MemoryStream();
            var writer = new BinaryWriter(cursorStream);
            // Header: reserved 0, type 2 (cursor), one image.
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            // Width and height are single bytes, so CursorSize must stay below 256 to be stored as
            // is.
            writer.Write((byte)CursorSize);
            writer.Write((byte)CursorSize);
            writer.Write((byte)0);
            writer.Write((byte)0);
            // Hot spot x and y, both 0: the top left corner.
            writer.Write((short)0);
            writer.Write((short)0);
            writer.Write(png.Length);
            // Image data offset: 6-byte header plus one 16-byte entry = 22.
            writer.Write(22);
            writer.Write(png);
            writer.Flush();
            // Rewound so Cursor reads the file from its first byte.
            cursorStream.Position = 0;
            return new Cursor(cursorStream);
        }
    }
}
