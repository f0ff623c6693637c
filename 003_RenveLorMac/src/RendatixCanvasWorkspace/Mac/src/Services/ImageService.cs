/*
 * Uses AppKit's NSImage to read pixel size and DPI from image bytes, to name a format from its
 * leading bytes, and to redraw an image at one opacity as PNG bytes. GetDpi, GetImageSize and
 * MakeTransmissionImage each build a new NSImage from the bytes and read only its first
 * representation. ImageFormatChk loads a file and hands its bytes to ImageTypeChk. Screen DPI is
 * always the fixed 72.
 */
using System;
using AppKit;
using CoreGraphics;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using RenveLor.Mac.Utils;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using Foundation;
using System.Linq;
using System.Text;

namespace RenveLor.Mac.Services
{
	public class ImageService : IImageService
	{
		private const float RESOLUTION_MAC_DEFAULT = 72;
		const double ALPHA_RATE_MIN = 0;
		const double ALPHA_RATE_MAX = 1;

		public Dpi GetDpi(byte[] imagedata)
		{
			var nsImage = new NSImage(NSData.FromArray(imagedata));
			return getDpiFromNSImage(nsImage);
		}
		private Dpi getDpiFromNSImage(NSImage image)
		{
			var imagehandle = image.Representations();

			CGSize size = imagehandle[0].Size;

			// DPI is 72 times the pixel count over the point size; for example, 144 pixels over 72
			// points gives 144 dpi.
			double horizontalDpi = (float)RESOLUTION_MAC_DEFAULT * (int)image.Representations()[0].PixelsWide / size.Width;
			double verticalDpi = (float)RESOLUTION_MAC_DEFAULT * (int)image.Representations()[0].PixelsHigh / size.Height;

			// Dpi takes the vertical value first, then the horizontal one.
			return new Dpi(verticalDpi, horizontalDpi);
		}
		public Point GetImageSize(byte[] imagedata)
		{
			var nsImage = new NSImage(NSData.FromArray(imagedata));
			return getSizeFromNSImage(nsImage);
		}
		private Point getSizeFromNSImage(NSImage image)
		{
			var imagehandle = image.Representations();

			return new Point((int)imagehandle[0].PixelsWide, (int)imagehandle[0].PixelsHigh);
		}
		public Dpi GetScreenDpi()
		{
			var horizontalDpi = RESOLUTION_MAC_DEFAULT;
			var verticalDpi = RESOLUTION_MAC_DEFAULT;

			return new Dpi(verticalDpi, horizontalDpi);
		}

		public bool ImageFormatChk(string path)
		{
			if (string.IsNullOrEmpty(path)) return false;
			NSData nsData = NSData.FromFile(path);

			// A file that can't be read gives null data, and so returns false.
			return (nsData != null && ImageTypeChk(nsData.ToArray()) != ImageType.UNKNOWN);
		}

		/// <summary>
		/// Tests the signatures in the order BMP, GIF, PNG, JPG, comparing only the leading bytes.
		/// Take returns fewer bytes for short input, so a one-byte array matches none and gives
		/// UNKNOWN.
		/// </summary>
		public ImageType ImageTypeChk(byte[] imageData)
		{
			byte[] BMP_Header = Encoding.ASCII.GetBytes("BM");
			byte[] GIF87a_Header = Encoding.ASCII.GetBytes("GIF87a");
			byte[] GIF89a_Header = Encoding.ASCII.GetBytes("GIF89a");
			byte[] PNG_Header = new byte[] { 137, 80, 78, 71 };
			byte[] JPG_Header = new byte[] { 255, 216 };

			if (BMP_Header.SequenceEqual(imageData.Take(BMP_Header.Length)))
			{
				return ImageType.BMP;
			}
			else if (GIF87a_Header.SequenceEqual(imageData.Take(GIF87a_Header.Length)) || GIF89a_Header.SequenceEqual(imageData.Take(GIF89a_Header.Length)))
			{
				return ImageType.GIF;
			}
			else if (PNG_Header.SequenceEqual(imageData.Take(PNG_Header.Length)))
			{
				return ImageType.PNG;
			}
			else if (JPG_Header.SequenceEqual(imageData.Take(JPG_Header.Length)))
			{
				return ImageType.JPG;
			}
			else
			{
				return ImageType.UNKNOWN;
			}
		}

		/// <summary>
		/// 半透明にした画像情報を取得
		/// </summary>
		public byte[] MakeTransmissionImage(byte[] SrcByteImage, double AlphaRate)
		{
			// The range 0 to 1 includes both ends, and out-of-range input returns null instead of
			// throwing.
			if (AlphaRate < ALPHA_RATE_MIN || ALPHA_RATE_MAX < AlphaRate) return null;

			NSBitmapImageRep bitmapRepOut;
			NSImage imgSrc = new NSImage(NSData.FromArray(SrcByteImage));
			NSImageRep[] rep = imgSrc.Representations();

			// 半透明画像生成
			bitmapRepOut = new NSBitmapImageRep(
				IntPtr.Zero,
				(nint)rep[0].PixelsWide,
				(nint)rep[0].PixelsHigh,
				8, 4, true, false, NSColorSpace.CalibratedRGB, 0, 0);

			// リピーターのサイズを画像のサイズに統一
			bitmapRepOut.Size = imgSrc.Size;

			// 出力先をビットマップリピーターに設定
			NSGraphicsContext.GlobalSaveGraphicsState();
			// The blank bitmap has four 8-bit samples with alpha, and its point size matches the
			// image. Drawing into it keeps the transparency, and a point-based rect covers every
			// pixel. The context is swapped only between save and restore, so later drawing goes
			// back to the previous target.
			NSGraphicsContext.CurrentContext = NSGraphicsContext.FromBitmap(bitmapRepOut);

			// The same full-image rect serves as both source and destination, so the image is
			// drawn unscaled at the given opacity.
			CGRect rect = new CGRect(CGPoint.Empty, imgSrc.Size);

			// 透過度指定して画像を描画
			imgSrc.Draw(rect, rect, NSCompositingOperation.SourceOver, (nfloat)AlphaRate);

			// 描画を戻す
			NSGraphicsContext.GlobalRestoreGraphicsState();

			// 差し替え
			return bitmapRepOut.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null).ToArray();
		}
	}
}
