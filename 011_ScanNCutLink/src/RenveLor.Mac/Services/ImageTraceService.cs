/*
 * Prepares image files for the cutting canvas. It reads a file and rejects data whose leading
 * bytes match no known format. It then undoes EXIF rotation, scales pixel size and resolution into
 * the range the canvas accepts, and re-encodes the result as JPEG or PNG. GetImageInfo separately
 * validates bytes and reports pixel size, dpi and format, with dpi computed as 72 times pixels
 * over point size. imageRotation leaves its output in the rotatedImageData field, which
 * convertImageByCanvasSpec reads right after calling it. The field keeps the last rotated image
 * until a later rotation replaces it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;
using RenveLor.Core.Utils;
using Foundation;
using ImageIO;
using ScanCanvas.Structures;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac用 画像朝式処理サービスクラス
	/// </summary>
	public class ImageTraceService : IImageTraceService
	{
		#region DEFINE CONSTANT VALUE

		/// <summary>
		/// カットに使用できるデータの幅の下限値[px]
		/// </summary>
		private const int IMAGE_LIMIT_SIZE_W = 5;

		/// <summary>
		/// カットに使用できるデータの高さの下限値[px]
		/// </summary>
		private const int IMAGE_LIMIT_SIZE_H = 5;

		/// <summary>
		/// カットに使用できるデータの横解像度の下限値[dpi]
		/// </summary>
		private const int IMAGE_LIMIT_RESOLUTION_X = 1;

		/// <summary>
		/// カットに使用できるデータの高解像度の下限値[dpi]
		/// </summary>
		private const int IMAGE_LIMIT_RESOLUTION_Y = 1;

		/// <summary>
		/// 変換後の解像度の上限値[dpi]
		/// </summary>
		private const float RESOLUTION_CONVERT_MAX = 150;

		/// <summary>
		/// 変換後の解像度の下限値[dpi]
		/// </summary>
		private const float RESOLUTION_CONVERT_MIN = 96;

		/// <summary>
		///  実DPI取得可能フラグ
		/// </summary>
		private const int HAS_REAL_DPI = 0x1000;

		/// <summary>
		/// Mac環境でのデフォルトのDPI値
		/// </summary>
		private const float RESOLUTION_MAC_DEFAULT = 72;

		#endregion

		/// <summary>
		/// 回転後の画像データ
		/// </summary>
		private NSData rotatedImageData;

		/// <summary>
		/// 指定されたパスから画像を取得する
		/// </summary>
		/// <param name="ImageByteData">画像バイト配列</param>
		/// <param name="Width">ImageByteDataのImageの幅</param>
		/// <param name="Height">ImageByteDataのImageの高さ</param>
		/// <param name="Xdpi">ImageByteDataのImageの横解像度</param>
		/// <param name="Ydpi">ImageByteDataのImageの高解像度</param>
		/// <param name="ImgType">画像の形式</param>
		/// <returns>画像の取得の成功可否</returns>
		public bool GetImageInfo(byte[] ImageByteData, ref int Width, ref int Height, ref float Xdpi, ref float Ydpi, ref ImageType ImgType)
		{
			// 入力画像が不正なら、
			if (ImageByteData == null || ImageByteData.Length == 0)
			{
				// 処理を終了する
				return false;
			}

			// The same bytes feed NSImage, for the point size, and CGImageSource, for pixel counts
			// read from the image properties.
			NSData nsImgByte = NSData.FromArray(ImageByteData);
			NSImage nsImgSrc = new NSImage(nsImgByte);

			// 画像(byte配列)からイメージソースを取得する
			CGImageSource origImage = CGImageSource.FromData(nsImgByte);
			if (origImage == null)
			{
				return false;
			}
			// オプション無しで画像のプロパティを取得する
			NSDictionary ImageOop = new NSDictionary();
			// Index 0 selects the first image's properties. If the width or height key is missing,
			// the method returns false before any ref argument is written.
			NSDictionary imageProperties = origImage.CopyProperties(ImageOop, 0);
			// 画像の幅を取得する
			NSObject oLenX = imageProperties.ObjectForKey(CGImageProperties.PixelWidth);
			NSObject oLenY = imageProperties.ObjectForKey(CGImageProperties.PixelHeight);

			if (oLenX == null || oLenY == null) {
				return false;
			}

			// 画像の幅と高さを数値に変換する
			double tWidth = getIntValFromImageProperty(oLenX);
			double tHeight = getIntValFromImageProperty(oLenY);

			// NOTE:QA#32428:画像が変形する対応
			// 画像のピクセル数とポイント単位のサイズから、
			// 解像度[dpi]を算出
			CoreGraphics.CGSize sizeInUnit = nsImgSrc.Size;

			// For example, 4000 px over 960 points gives 72*4000/960 = 300 dpi.
			double tXdpi = (RESOLUTION_MAC_DEFAULT * tWidth) / (sizeInUnit.Width);
			double tYdpi = (RESOLUTION_MAC_DEFAULT * tHeight) / (sizeInUnit.Height);

			//カットデータとしてふさわしくない場合
			if (tWidth < IMAGE_LIMIT_SIZE_W || tHeight < IMAGE_LIMIT_SIZE_H || tXdpi < IMAGE_LIMIT_RESOLUTION_X || tYdpi < IMAGE_LIMIT_RESOLUTION_Y)
			{
				// The limits themselves pass: a 5 by 5 px image at 1 dpi is accepted, while one 4
				// px wide is rejected.
				return false;
			}

			//画像サイズなどをセット
			Width = (int)tWidth;
			Height = (int)tHeight;
			Xdpi = (float)tXdpi;
			Ydpi = (float)tYdpi;

			//画像タイプをチェック
			{
				// The format is decided after the size and dpi refs are written, so a false result
				// for an unknown format still leaves Width, Height, Xdpi and Ydpi updated and
				// ImgType set to UNKNOWN.
				var Service = new ImageService();
				ImgType = Service.ImageTypeChk(ImageByteData);
			}

			//画像が未知のものの場合、処理を中止する
			if (ImgType == ImageType.UNKNOWN)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// 指定されたパスから画像のバイナリスリットを取得する
		/// </summary>
		/// <param name="path">ファイルパス</param>
		/// <returns></returns>
		public byte[] ReadImageByteData(string path)
		{
			byte[] ImageByteData = null;

			//ファイルが存在するなら
			if (System.IO.File.Exists(path))
			{
				ImageByteData = System.IO.File.ReadAllBytes(path);
			}

			// A missing file leaves ImageByteData null, which the conversion returns as null.
			var srcData = convertImageByCanvasSpec(ImageByteData);

			return srcData;
		}

		/// <summary>
		/// Canvasが取り扱える画像かチェックし、取り扱えない場合は変換
		/// </summary>
		/// <param name="SrcByteImage">元画像バイトデータ</param>
		/// <returns>変換画像バイトデータ</returns>
		private byte[] convertImageByCanvasSpec(byte[] SrcByteImage)
		{
			// 生成する画像のバイトデータ
			byte[] ImageByteData = null;

			if (SrcByteImage == null)
			{
				return null;
			}

			//渡されたファイルの画像タイプを判定
			ImageType ImageType;
			{
				var Service = new ImageService();
				 ImageType = Service.ImageTypeChk(SrcByteImage);
			}

			//渡されたファイルがどの画像にも当てはまらない場合処理を中断
			if (ImageType == ImageType.UNKNOWN)
			{
				// Unrecognised data yields null rather than the input bytes.
				SrcByteImage = null;
				return SrcByteImage;
			}

			NSData srcImgData = NSData.FromArray(SrcByteImage);
			NSImage srcImg = new NSImage(srcImgData);

			// 画像回転の判定
			// 回転情報を持つ場合は変換が必要な画像と判定する
			bool IsRotateImage = imageRotation(srcImgData);
			// rotatedImageData is replaced only when a rotation happens. Checking IsRotateImage
			// keeps an image rotated during an earlier call from being reused.
			if (IsRotateImage && rotatedImageData != null)
			{
				srcImg = new NSImage(rotatedImageData);
			}

			//画像サイズ変更
			// 必要な変換の情報(dict): 0～3に幅と解像度の情報 4:変換可否の情報　を持つ
			var IsChangewidth = resizeImageSizeAndResolution(srcImg, ImageType);

			// A redraw happens when size or resolution must change or the image was rotated. A
			// null tuple, from missing pixel properties, takes the plain path even for a rotated
			// image.
			if (IsChangewidth != null && ( IsChangewidth.Item5 || IsRotateImage))
			{
				// 変形が必要な場合
				CoreGraphics.CGRect sizeRect = new CoreGraphics.CGRect(0, 0, srcImg.Size.Width, srcImg.Size.Height);
				// Point size is 72 times pixels over the target dpi, so the bitmap carries that
				// dpi: 1500 px at 150 dpi gives 720 points.
				double destSizeWith = RESOLUTION_MAC_DEFAULT * IsChangewidth.Item1/IsChangewidth.Item3;
				double destSizeHeight = RESOLUTION_MAC_DEFAULT * IsChangewidth.Item2 /IsChangewidth.Item4;
				CoreGraphics.CGRect destRect = new CoreGraphics.CGRect(0, 0, destSizeWith, destSizeHeight);
				// The bitmap gets the target pixel count. Drawing the whole source rectangle into
				// destRect scales the image to fit it.
				NSBitmapImageRep imageRep = new NSBitmapImageRep(IntPtr.Zero, IsChangewidth.Item1, IsChangewidth.Item2, 8, 4, true, false, NSColorSpace.CalibratedRGB, 0, 0);
				imageRep.Size = new CGSize(destSizeWith, destSizeHeight);

				NSGraphicsContext.GlobalSaveGraphicsState();
				NSGraphicsContext.CurrentContext = NSGraphicsContext.FromBitmap(imageRep);

				// Copy replaces destination pixels with the source, alpha included, at full
				// opacity.
				srcImg.DrawInRect(destRect, sizeRect, NSCompositingOperation.Copy, 1);

				NSGraphicsContext.GlobalRestoreGraphicsState();

				// JPEG input stays JPEG, while BMP, GIF and PNG input is written as PNG.
				if (ImageType == ImageType.JPEG)
				{
					ImageByteData = imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Jpeg, null).ToArray(); ;
					ImageType = ImageType.JPEG;
				}
				else
				{
					// JPEG以外はPNG形式で出力する
					ImageByteData = imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null).ToArray(); ;
					ImageType = ImageType.PNG;
				}
			}
			else
			{
				// With no reshaping needed, BMP and GIF are re-encoded to PNG straight from the
				// original bytes. PNG and JPEG are returned as a separate copy of the input array.
				if (ImageType != ImageType.PNG && ImageType != ImageType.JPEG)
				{
					// pngとjpeg以外は、PNG形式に変換をかける。
					NSBitmapImageRep imageRep = new NSBitmapImageRep(srcImgData);
					ImageByteData = imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, null).ToArray(); ;
				}
				else
				{
					// 元データのコピーを返す
					ImageByteData = new byte[SrcByteImage.Length];
					Array.Copy(SrcByteImage, ImageByteData, SrcByteImage.Length);
				}

			}

			return ImageByteData;
		}

		/// <summary>
		/// 回転画像の場合は、画像を操作する
		/// </summary>
		/// <param name="InImg">入力画像データ</param>
		/// <returns>true:回転情報あり false:回転情報なし</returns>
		private bool imageRotation(NSData InImg) {
			//入力配列から回転情報が存在するかチェックする

			bool rt = false;
			int SystemPaRotation = -1;

			try
			{
				// byte配列からイメージソースを生成
				using (CGImageSource CGImgSrc = CGImageSource.FromData(InImg)) 
				{
					// Orientation comes from the TIFF sub-dictionary of the first image's
					// properties. If there is no dictionary or no orientation key, the method
					// reports no rotation.
					NSDictionary ImageOop = new NSDictionary();
					//プロパティ取得
					NSDictionary Properties = CGImgSrc.CopyProperties(ImageOop, 0).ObjectForKey(CGImageProperties.TIFFDictionary) as NSDictionary;

					//画像データ向き取得
					if (Properties != null && Properties[CGImageProperties.TIFFOrientation] != null)
					{
						SystemPaRotation = getIntValFromImageProperty(Properties[CGImageProperties.TIFFOrientation]);
					}
					else
					{
						return false;
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure while reading properties is logged and treated as an unrotated
				// image, so conversion continues with the original.
				LogOutputUtil.WriteAsync(CYROVIA.LogOutput.Event.ERROR, "SaveSettingAsync", ex.Message, 8u).Wait();
				return false;
			}

				// 	メモ: exif　Orientation値
				switch (SystemPaRotation) {
					// Only values 3, 6 and 8 are handled. Any other value returns false and leaves
					// rotatedImageData as it was.
					case 3: // 180度
					case 6: // 90度回転
					case 8: // -90度回転
						rt = true;
						break;
					default:
						//対象外の向きは処理しない
						return rt;
				}

			var sourceImage = new NSImage(InImg);

			// 回転前の画像サイズを取得
			CoreGraphics.CGSize sizeOrig = sourceImage.Size;

			// 回転後のサイズを僧
			CoreGraphics.CGSize sizeTrans = sizeOrig;

			// 回転・移動のための行列
			NSAffineTransform transform = new NSAffineTransform();
			// 回転に伴って原点の位置が変わるので、もとに戻すための行列
			NSAffineTransform transform2 = new NSAffineTransform();

			switch (SystemPaRotation)
			{
				case 3: // 180度
					transform.RotateByDegrees(180);
					break;
				case 6: // 90度回転
					transform.RotateByDegrees(270);
					// Quarter turns swap width and height: an 800x600 point image gets a 600x800
					// canvas.
					sizeTrans = new CoreGraphics.CGSize(sourceImage.Size.Height, sourceImage.Size.Width);
					break;
				case 8: // -90度回転
					transform.RotateByDegrees(90);
					sizeTrans = new CoreGraphics.CGSize(sourceImage.Size.Height, sourceImage.Size.Width);
					break;
			}

			//　画像の中心が原点になるように移動
			transform2.Translate(sizeTrans.Width / 2, sizeTrans.Height / 2);

			//　回転を行うための行列と移動を行うための行列を結合
			transform.AppendTransform(transform2);
			//　回転後のサイズで描画先の画像を生成
			NSImage destinationImage = new NSImage(sizeTrans);
			// AppendTransform applies the rotation first and the translation after. The source is
			// drawn with its centre at the origin, rotated about that centre, then shifted to the
			// new canvas centre, (300, 400) for a 600x800 canvas. Concat runs after LockFocus so
			// the transform applies to destinationImage.
			destinationImage.LockFocus();

			//　行列を現在のグラフィックスコンテキストに設定
			transform.Concat();

			//　中心点を基準に描画
			sourceImage.Draw(new CoreGraphics.CGPoint(-1 * sourceImage.Size.Width / 2, -1 * sourceImage.Size.Height / 2), new CoreGraphics.CGRect(0, 0, sourceImage.Size.Width, sourceImage.Size.Height), NSCompositingOperation.Copy, 1);
			destinationImage.UnlockFocus();
			// The result is kept as TIFF data in the field instead of being returned, and the
			// caller builds its NSImage from it.
			rotatedImageData = destinationImage.AsTiff();
			
			return rt;
		}

		/// <summary>
		/// NSString形式の数値の文字列を、数値に変換する
		/// </summary>
		/// <param name="imageProperty">数値に変換したい文字列</param>
		/// <param name="defaultValue">変換元文字列が不正だった場合に返す数値</param>
		private int getIntValFromImageProperty(NSObject imageProperty, int defaultValue = 0)
		{
			int result;
			// Only plain integer text in the object's string form parses. Decimal text such as
			// 72.5, or anything unparsable, gives defaultValue, which is 0 unless supplied.
			if (Int32.TryParse(imageProperty.ToString(), out result))
			{
				return result;
			}

			return defaultValue;
		}

		/// <summary>
		/// カット元の幅と高さや解像度をサイズ調整
		/// </summary>
		/// <param name="InImg">元の画像</param>
		/// <param name="ImageType">元の画像の形式</param>
		private Tuple<int, int, float, float, bool> resizeImageSizeAndResolution(NSImage InImg, ImageType ImageType)
		{

			// Pixel counts come from a TIFF encoding of the image passed in, so after a rotation
			// they follow the rotated orientation.
			ImageIO.CGImageSource origImage = ImageIO.CGImageSource.FromData(InImg.AsTiff());
			NSDictionary ImageOop = new NSDictionary();
			NSDictionary imageProperties = origImage.CopyProperties(ImageOop, 0);
			// 変形の基本サイズだ。
			NSObject oLenX = imageProperties.ObjectForKey(CGImageProperties.PixelWidth);
			NSObject oLenY = imageProperties.ObjectForKey(CGImageProperties.PixelHeight);

			// 取得出来ない場合は終了
			if(oLenX == null ||oLenY == null) {
				// Returning null makes the caller skip reshaping unless the image was rotated.
				return null;
			}
		
			double width = getIntValFromImageProperty(oLenX);
			double height = getIntValFromImageProperty(oLenY);
			//　QA#32428:画像が変形する対応
			//　画像のピクセル数とポイント単位のサイズから、
			// 解像度[dpi]を算出
			CoreGraphics.CGSize sizeOrigInUnit = InImg.Size;
			double xDpi = (RESOLUTION_MAC_DEFAULT * width) / (sizeOrigInUnit.Width);
			double yDpi = (RESOLUTION_MAC_DEFAULT * height) / (sizeOrigInUnit.Height);

			// カットに使用できるデータの幅の下限値:横幅がない細長の画像を読み込んだときの対応

			double defaultXDpi = xDpi;
			double defaultYDpi = yDpi;

			// 100%以上を指定の場合に戻す
			//　NOTE:QA#32442:基準値
			float width_max = 18.0f * 100 / 100;

			bool fg_RemakeImage = false;

			// Pixels over dpi is the width in inches. Above 18, both sides shrink by the same
			// factor: 3000 px at 100 dpi is 30 in, so width becomes round(3000*18/30) = 1800,
			// height is scaled alike, and dpi stays 100.
			var ratio = width / defaultXDpi;
			if (ratio > width_max)
			{
				width = Math.Round(width * (width_max / ratio));
				height = Math.Round(height * (width_max / ratio));
				fg_RemakeImage = true;
			}

			// Canvasが取り扱えるか判定
			if (RESOLUTION_CONVERT_MAX < defaultYDpi 
				|| RESOLUTION_CONVERT_MAX < defaultXDpi
				|| 10 > defaultYDpi
				|| 10 > defaultXDpi)
			{
				// A resolution out of range on either axis forces a remake. The target is 150 dpi,
				// or 96 dpi when either axis is below 10.
				var paramRes = RESOLUTION_CONVERT_MAX;
				fg_RemakeImage = true;

				// 解像度の下限値チェック
				if (10 > defaultYDpi || 10 > defaultXDpi)
				{
					paramRes = RESOLUTION_CONVERT_MIN;
				}

				//高解像度を、最大値・最小値に置き換える(width)
				if (defaultYDpi < defaultXDpi)
				{
					// The axis with the larger dpi is set to the target and the other is scaled by
					// the same factor, so their ratio is kept; when they are equal, the Y branch
					// runs. For example, 300 by 300 dpi becomes 150 by 150.
					defaultXDpi = paramRes;
					defaultYDpi = yDpi * (paramRes / xDpi);
				}
				else
				{
					defaultYDpi = paramRes;
					defaultXDpi = xDpi * (paramRes / yDpi);
				}

				//上限値チェック(計算式)
				if ((RESOLUTION_CONVERT_MAX < yDpi) || (RESOLUTION_CONVERT_MAX < xDpi))
				{
					// Pixel counts shrink only when an original dpi exceeded 150: 3000 px at 300
					// dpi becomes round(3000*150/300) = 1500 px. Raising a dpi below 10 leaves the
					// pixel counts unchanged.
					width = Math.Round(width * (defaultYDpi / yDpi));
					height = Math.Round(height * (defaultXDpi / xDpi));
				}
			}

			// Item1 and Item2 are target pixels, Item3 and Item4 are target dpi, and Item5 tells
			// whether a redraw is needed. The caller derives the point size from these values.
			return Tuple.Create<int, int, float, float, bool>((int)width, (int)height, (float)defaultXDpi, (float)defaultYDpi, fg_RemakeImage);
		}
	}
}
