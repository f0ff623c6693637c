/*
 * Decodes image byte arrays to report pixel size and stored DPI, checks whether a file holds a
 * BMP, JPEG, PNG or GIF image, and builds a copy of an image with one uniform alpha value,
 * returned as PNG bytes. Each method decodes its own input and disposes it before returning, so
 * calls can come in any order. The only shared values are the constants. ImageFormatChk opens the
 * file and leaves the format decision to ImageTypeChk.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using RenveLor.Core.Services;
using DRAWING = System.Drawing;
using Point = ScanCanvas.Structures.Point;

namespace RenveLor.Wpf.Services
{
    public class ImageService : IImageService
    {
        /// <summary>
        /// 透過率更新用の、引き上げしきい値最小値
        /// </summary>
        private const double ALPHA_RATE_MIN = 0;

        /// <summary>
        /// 透過率更新用の、引き上げしきい値最大値
        /// </summary>
        private const double ALPHA_RATE_MAX = 1;

        /// <summary>Windows解像度</summary>
        private const float RESOLUTION_WIN_DEFAULT = 96.0f;

        /// <summary>
        /// Decodes the bytes with GDI+ through ImageConverter and returns width and height in
        /// pixels; the image is disposed once the size is read.
        /// </summary>
        public Point GetImageSize(byte[] imagedata)
        {
            using (Image img = (Image)new ImageConverter().ConvertFrom(imagedata))
            {
                return new Point(img.Width, img.Height);
            }
        }

        /// <summary>
        /// 指定イメージのDPIを取得する
        /// </summary>
        /// <param name="imagedata"></param>
        /// <returns></returns>
        public Dpi GetDpi(byte[] imagedata)
        {
            using (MemoryStream stream = new MemoryStream(imagedata))
            {
                // WPF's BitmapFrame reads the resolution from the image metadata; DpiX and DpiY
                // are read inside the using block, before the stream is disposed.
                var bmpFrame = BitmapFrame.Create(stream);
                return new Dpi(bmpFrame.DpiX, bmpFrame.DpiY);
            }
        }

        /// <summary>
        /// スクリーン(モニタ)のDPIを取得する
        /// </summary>
        public Dpi GetScreenDpi()
        {
            // Returns a fixed 96 x 96 and does not ask the monitor for its setting.
            return new Dpi(RESOLUTION_WIN_DEFAULT, RESOLUTION_WIN_DEFAULT);
        }

        /// <summary>
        /// Returns false when the file can't be opened or decoded, or when its format is not one of
        /// the four that ImageTypeChk knows. OutOfMemoryException is rethrown, while any other
        /// exception gives false.
        /// </summary>
        public bool ImageFormatChk(string path)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    using (Image img = Image.FromStream(stream))
                    {
                        if (ImageTypeChk(img) == ImageType.Other)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares RawFormat against the four GDI+ formats in turn. Any other format, such as TIFF
        /// or an icon, yields Other.
        /// </summary>
        public ImageType ImageTypeChk(Image InImg)
        {
            if (InImg.RawFormat.Equals(DRAWING::Imaging.ImageFormat.Bmp))
            {
               return ImageType.Bitmap;
            }
            else if (InImg.RawFormat.Equals(DRAWING::Imaging.ImageFormat.Jpeg))
            {
                return ImageType.Jpeg;
            }
            else if (InImg.RawFormat.Equals(DRAWING::Imaging.ImageFormat.Png))
            {
                return ImageType.Png;
            }
            else if (InImg.RawFormat.Equals(DRAWING::Imaging.ImageFormat.Gif))
            {
                return ImageType.Gif;
            }
            else
            {
                return ImageType.Other;
            }
        }

        /// <summary>
        /// Returns null when AlphaRate is outside 0..1. Otherwise each pixel keeps its RGB value
        /// and its alpha is replaced, so any source transparency is discarded.
        /// </summary>
        public byte[] MakeTransmissionImage(byte[] SrcByteImage, double AlphaRate)
        {
            if (AlphaRate < ALPHA_RATE_MIN || AlphaRate > ALPHA_RATE_MAX)
            {
                return null;
            }

            using (Bitmap imgSrc = (Bitmap)new ImageConverter().ConvertFrom(SrcByteImage))
            {
                // The target is 32-bit premultiplied ARGB. Copying the resolution keeps the source
                // DPI in the saved PNG.
                using (Bitmap imgTransMatricsSrc = new Bitmap(imgSrc.Width, imgSrc.Height, DRAWING::Imaging.PixelFormat.Format32bppPArgb))
                {
                    imgTransMatricsSrc.SetResolution(imgSrc.HorizontalResolution, imgSrc.VerticalResolution);

                    for (int h = 0; h < imgSrc.Height; h++)
                    {
                        for (int w = 0; w < imgSrc.Width; w++)
                        {
                            Color srcColor = imgSrc.GetPixel(w, h);
                            // The cast truncates the alpha value: AlphaRate 0.5 gives (int)127.5 =
                            // 127, 1 gives 255, and 0 gives a fully transparent pixel.
                            Color transColor = Color.FromArgb((int)(255 * AlphaRate), (int)srcColor.R, (int)srcColor.G, (int)srcColor.B);
                            imgTransMatricsSrc.SetPixel(w, h, transColor);
                        }
                    }

                    //Save to MemoryStream as PNG format
                    using (MemoryStream memStm = new MemoryStream())
                    {
                        // PNG is used because it keeps the alpha channel that was just written.
                        imgTransMatricsSrc.Save(memStm, DRAWING::Imaging.ImageFormat.Png);
                        return memStm.ToArray();
                    }
                }
            }
        }
    }
}
