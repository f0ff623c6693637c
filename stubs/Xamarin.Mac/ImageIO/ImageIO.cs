// Plain stand-in for Xamarin.Mac's ImageIO (macOS only): an image source answers the pixel size of the image
// and its TIFF/EXIF orientation.
using System;
using System.IO;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
    public static class CGImageProperties
    {
        public static readonly NSString PixelWidth = new NSString("PixelWidth");
        public static readonly NSString PixelHeight = new NSString("PixelHeight");
        public static readonly NSString DPIWidth = new NSString("DPIWidth");
        public static readonly NSString DPIHeight = new NSString("DPIHeight");
        public static readonly NSString Orientation = new NSString("Orientation");
        public static readonly NSString TIFFDictionary = new NSString("{TIFF}");
        public static readonly NSString TIFFOrientation = new NSString("Orientation");
    }

    public class CGImageSource : NSObject
    {
        private readonly byte[] data;

        private CGImageSource(byte[] data)
        {
            this.data = data;
        }

        public static CGImageSource FromData(NSData data)
        {
            return data == null ? null : new CGImageSource(data.ToArray());
        }

        /// <summary>
        /// options and imageIndex are ignored: the codec's own image info is reported whatever
        /// index is asked for.
        /// </summary>
        public NSDictionary CopyProperties(NSDictionary options, int imageIndex)
        {
            var properties = new NSMutableDictionary();
            using (var codec = SKCodec.Create(new MemoryStream(data)))
            {
                if (codec == null)
                {
                    return properties;
                }
                properties[CGImageProperties.PixelWidth] = new NSNumber(codec.Info.Width);
                properties[CGImageProperties.PixelHeight] = new NSNumber(codec.Info.Height);
                // DPI is fixed at 72 here, where ImageIO reports the resolution the file records.
                properties[CGImageProperties.DPIWidth] = new NSNumber(72);
                properties[CGImageProperties.DPIHeight] = new NSNumber(72);
                var tiff = new NSMutableDictionary();
                tiff[CGImageProperties.TIFFOrientation] = new NSNumber((int)codec.EncodedOrigin);
                properties[CGImageProperties.Orientation] = new NSNumber((int)codec.EncodedOrigin);
                properties[CGImageProperties.TIFFDictionary] = tiff;
            }
            return properties;
        }
    }
}
