/*
 * Reads image bytes through AppKit to report pixel size and a resolution derived from pixel count
 * over point size, identifies BMP, GIF, PNG or JPEG by comparing leading bytes with fixed
 * patterns, and renders a copy of an image at a chosen opacity as PNG. Size, resolution and
 * rendering all use the first image representation. The screen resolution is a fixed 72 dpi. The
 * public methods share no state, so they can be called in any order.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;
using Foundation;
using ScanCanvas.Structures;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac用 画像朝式処理サービスクラス
	/// </summary>
	public class ImageService : IImageService
	{
		/// <summary>
		/// 透明度調整命令の透明度の最小値
		/// </summary>
		private const double ALPHA_RATE_MIN = 0.00;

		/// <summary>
		/// 透明度調整命令の透明度の最大値
		/// </summary>
		private const double ALPHA_RATE_MAX = 1.00;

		/// <summary>
		/// Mac環境でのデフォルトのDPI値
		/// </summary>
		private const float RESOLUTION_MAC_DEFAULT = 72;
		/// <summary>
		/// 指定画像のDpiを取得する(OS依存処理入り)
		/// </summary>
		/// <param name="imagedata">画像バイトデータ</param>
		/// <returns>Dpiクラスの情報</returns>
		public Dpi GetDpi(byte[] imagedata)
		{
			return getDpiFromNSImage(new NSImage(NSData.FromArray(imagedata)));
		}

		/// <summary>
		/// Only the first representation is read, so for multi-representation data the result
		/// reflects that one alone.
		/// </summary>
		private Dpi getDpiFromNSImage(NSImage image) {
			NSImageRep[] ImgRpList = image.Representations();
			CoreGraphics.CGSize sizeInUnit = ImgRpList[0].Size;

			// AppKit points are 1/72 inch, so 72 times pixels over points gives dots per inch: a
			// representation 600 px wide and 144 points wide yields 72*600/144 = 300 dpi.
			double xdpi = (RESOLUTION_MAC_DEFAULT * ImgRpList[0].PixelsWide) / (sizeInUnit.Width);
			double ydpi = (RESOLUTION_MAC_DEFAULT * ImgRpList[0].PixelsHigh) / (sizeInUnit.Height);

			Dpi ImgDpiInfo = new Dpi(xdpi, ydpi);
			return ImgDpiInfo;
		}

		/// <summary>
		/// 指定画像のサイズ（ピクセル数）を取得する
		/// </summary>
		/// <param name="imagedata">画像バイトデータ</param>
		/// <returns>画像サイズ情報</returns>
		public Point GetImageSize(byte[] imagedata)
		{
			return getSizeFromNSImage(new NSImage(NSData.FromArray(imagedata)));
		}

		private Point getSizeFromNSImage(NSImage image) {
			NSImageRep[] ImgRepList = image.Representations();
			return new Point((int)ImgRepList[0].PixelsWide, (int)ImgRepList[0].PixelsHigh);
		}

		/// <summary>
		/// ターゲットデバイスに依存したDpiの取得
		/// </summary>
		/// <returns>Dpi情報</returns>
		public Dpi GetScreenDpi()
		{
			//MacのDpiはデフォルト72固定とする
			Dpi DpiVal = new Dpi((float)RESOLUTION_MAC_DEFAULT, (float)RESOLUTION_MAC_DEFAULT);
			return DpiVal;
		}

		/// <summary>
		/// 指定パスが指定画像かチェックする
		/// </summary>
		/// <param name="path">確認ファイル</param>
		/// <returns>true:対応画像 false:それ以外</returns>
		public bool ImageFormatChk(String path)
		{
			if (String.IsNullOrEmpty(path))
			{
				return false;
			}
			NSData ImageData = NSData.FromFile(path);
			//ファイルがなかったら、エラー終了
			if (ImageData == null) {
				return false;
			}

			// The whole file is loaded but only its leading bytes are compared, so a file passes
			// even if its body would not decode.
			ImageType ImageTypeChkResult = ImageTypeChk(ImageData.ToArray());

			if (ImageTypeChkResult == ImageType.UNKNOWN) {
				return false;
			} else {
				return true;
			}
		}

		/// <summary>
		/// 指定画像が指定画像かチェックする
		/// </summary>
		/// <param name="imageData">確認データ</param>
		public ImageType ImageTypeChk(byte[] imageData)
		{
			// byte[]型の画像のデータのバイトパターンを定義
			byte[] ptn_bmp = Encoding.ASCII.GetBytes("BM");
			byte[] ptn_gif = Encoding.ASCII.GetBytes("GIF87a");
			byte[] ptn_gif89 = Encoding.ASCII.GetBytes("GIF89a");
			byte[] ptn_png = new byte[]{ 0x89, 0x50, 0x4E, 0x47 };
			byte[] ptn_jpeg = new byte[]{ 0xFF, 0xD8 };

			// Take yields at most the pattern's length, so data shorter than a pattern gives a
			// shorter sequence and fails that comparison. Empty data therefore falls through to
			// UNKNOWN.
			if (ptn_bmp.SequenceEqual(imageData.Take(ptn_bmp.Length)))
			{
				return ImageType.BMP;
			}
			if (ptn_gif.SequenceEqual(imageData.Take(ptn_gif.Length)) || ptn_gif89.SequenceEqual(imageData.Take(ptn_gif89.Length)))
			{
				return ImageType.GIF;
			}
			if (ptn_png.SequenceEqual(imageData.Take(ptn_png.Length)))
			{
				return ImageType.PNG;
			}
			if ( ptn_jpeg.SequenceEqual(imageData.Take(ptn_jpeg.Length)) )
			{
				return ImageType.JPEG;
			}
			return ImageType.UNKNOWN;
		}

		/// <summary>
		/// 透過画像(PNG)を生成
		/// </summary>
		/// <param name="SrcByteImage">元imageデータ</param>
		/// <param name="AlphaRate">画像のアルファ値(0.0-1.0の範囲)</param>
		/// <returns>生成PNGデータ 生成できない場合はnull</returns>
		public byte[] MakeTransmissionImage(byte[] SrcByteImage, double AlphaRate)
		{
			//generate image
			//アルファ値が範囲外ならばエラー終了
			if (AlphaRate < ALPHA_RATE_MIN || AlphaRate > ALPHA_RATE_MAX)
			{
				// Both bounds are inclusive: 0.0 and 1.0 are accepted, while 1.01 or -0.1 return
				// null.
				return null;
			}
			
			NSData ImageData = NSData.FromArray(SrcByteImage);
			NSImage srcImage = new NSImage(ImageData);

			NSImageRep[] ImgRpList = srcImage.Representations();
			// The bitmap has the source's pixel dimensions, with 8 bits per sample and 4 samples
			// including alpha. The null data pointer and zero row and pixel sizes let AppKit
			// allocate the buffer and compute its layout.
			NSBitmapImageRep imageRep = new NSBitmapImageRep(IntPtr.Zero, ImgRpList[0].PixelsWide, ImgRpList[0].PixelsHigh, 8, 4, true, false, NSColorSpace.CalibratedRGB, 0, 0);
			// Giving the bitmap the source's point size keeps the pixels-per-point ratio, so the
			// PNG carries the same resolution as the source.
			imageRep.Size = srcImage.Size;

			// The current context is replaced to draw into the bitmap. Saving first and restoring
			// after the draw puts the previous context back.
			NSGraphicsContext.GlobalSaveGraphicsState();
			NSGraphicsContext.CurrentContext = NSGraphicsContext.FromBitmap(imageRep);

			CoreGraphics.CGRect sizeRect = new CoreGraphics.CGRect(0, 0, srcImage.Size.Width, srcImage.Size.Height);
			// The source and destination rectangles are equal, so the image is drawn unscaled,
			// with its opacity multiplied by AlphaRate.
			srcImage.DrawInRect(sizeRect, sizeRect, NSCompositingOperation.SourceOver, (float)AlphaRate);

			NSGraphicsContext.GlobalRestoreGraphicsState();

			return imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null).ToArray(); ;
		}
	}
}
