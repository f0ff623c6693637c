/*
 * Reads image bytes to report their pixel size, resolution and format, and prepares image bytes
 * for the canvas by copying, re-encoding or resampling them. ReadImageByteData loads a file and
 * passes the bytes to convertImageByCanvasSpec. That method asks resizeImageSizeAndResolution
 * whether the image is wider than 18 inches or outside the 10 to 150 dpi range. If it is, the
 * image is redrawn into a new bitmap with the returned pixel size and resolution. Resolution is
 * always derived from ImageIO's pixel counts divided by NSImage's size in points, at 72 points per
 * inch.
 */
using System;
using RenveLor.Core.Services;
using System.IO;
using CYROVIAImageLib;
using Foundation;
using AppKit;
using ImageIO;
using CoreGraphics;

namespace RenveLor.Mac.Services
{
	public class ImageTraceService : IImageTraceService
	{
		// 画像データからWidth,height,dpi,画像格式の取得
		public bool GetImageInfo(byte[] ImageByteData,ref int Width, ref int Height, ref float Xdpi, ref float Ydpi,ref ImageType ImgType)
		{
			// Null or empty input returns false before any ref argument is written.
			if ((ImageByteData == null) || (ImageByteData.Length == 0))
			{
				return false;
			}
			NSData ImageData = NSData.FromArray (ImageByteData);

			NSImage originImg = new NSImage (ImageData);

            //画像属性の取得　ImageIO使用
            CGImageSource imgSource = CGImageSource.FromData(ImageData);
            if (imgSource == null)
            {
                return false;
            }

            NSDictionary Option = new NSDictionary();

            // Reads the properties of the image at index 0 only, so later frames of multi-image
            // data are ignored.
            NSDictionary ImgProperty = imgSource.CopyProperties(Option, 0);

            NSObject imageWidth = ImgProperty.ObjectForKey(new NSString(CGImageProperties.PixelWidth));
            NSObject imageHeight = ImgProperty.ObjectForKey(new NSString(CGImageProperties.PixelHeight));
            if ( (imageWidth == null) || (imageHeight == null) )
            {
                return false;
            }

            // A property that does not parse as an integer reads as 0, which the size check below
            // rejects.
            double pxWidth = getIntValFromImageProperty(imageWidth);
            double pxHeight = getIntValFromImageProperty(imageHeight);
            CGSize imgSize = originImg.Size;

            // NSImage.Size is in points of 1/72 inch, so 600 pixels over a 144-point width gives
            // 72 * 600 / 144 = 300 dpi.
            double xdpi = 72d * (double)pxWidth / (double)imgSize.Width;
            double ydpi = 72d * (double)pxHeight / (double)imgSize.Height;

            if ((pxWidth < 5)||(pxHeight < 5)||(xdpi < 1) ||( ydpi < 1))
            {
                return false;
            }

            //チェック済み
	    	Width = (int)pxWidth ;
			Height = (int)pxHeight;
			Xdpi = (float)xdpi;
			Ydpi = (float)ydpi;

            // Width, Height and both resolutions are already written at this point, so a false
            // return for an unknown format still leaves them, and ImgType, changed.
            ImgType = new ImageService().ImageTypeChk(ImageByteData);
            if (ImgType == ImageType.Unknown)
            {
                return false;    
            }

            return true;
		}

		//ファイルPathから画像データを読み込み
		public byte[] ReadImageByteData(string path)
		{	
			byte[] imgByte = null;

			// A missing path leaves imgByte null, and the conversion then returns null.
			if (File.Exists (path)) {
				imgByte = File.ReadAllBytes(path);
			}

     		return convertImageByCanvasSpec(imgByte);
		}

		//Canvasでサポートする範囲に画像編集　BMP jpg を想定
		private byte[] convertImageByCanvasSpec(byte[] SrcByteImage)
		{

            // Stays null, and is returned as null, for null input or for a format ImageService
            // does not recognise.
            byte[] imageByte = null;

			if (SrcByteImage == null) {
				return null;
			}
			//表示可能画像チェック

			ImageType imageType = new ImageService().ImageTypeChk (SrcByteImage);

            //表示不可能→空で返す
			if (imageType == ImageType.Unknown) {
				SrcByteImage = null;
                return SrcByteImage;
			}

            NSData ImageData = NSData.FromArray(SrcByteImage);
            NSImage originalImage = new NSImage(ImageData);

			// Item1 and Item2 are the target pixel counts, Item3 and Item4 resolutions, and Item5
			// whether any change is needed. A null result, from missing pixel properties, takes
			// the unchanged path below.
			var resizeInfo = resizeImageSizeAndResolution(originalImage, imageType);

			if (resizeInfo != null && resizeInfo.Item5) //変換データ取得と解像度300dpi
			{
				CGRect rect = new CGRect (0, 0, originalImage.Size.Width, originalImage.Size.Height);

                // Point size = pixels / dpi * 72. For 1500 pixels at 150 dpi this gives 720
                // points, and setting that as the bitmap size below makes the bitmap report 150
                // dpi.
                double width = resizeInfo.Item1/(double)resizeInfo.Item3*72.0;
                double height = resizeInfo.Item2 / (double)resizeInfo.Item4 * 72.0;

                CGRect bounds = new CGRect(0, 0, width, height);

                // Allocates an 8-bit-per-channel RGBA bitmap with the target pixel counts. The
                // zero data pointer and row bytes let AppKit allocate and lay out the buffer
                // itself.
                NSBitmapImageRep bitmap = new NSBitmapImageRep(
                    IntPtr.Zero,                        // data (IntPtr)
                    resizeInfo.Item1,                   // widthPixel
                    resizeInfo.Item2,                   // heightPixel
                    8,                                  // bitsPerSample
                    4,                                  // samplesPerPixel
                    true,                               // hasAlpha
                    false,                              // isPlanar
                    NSColorSpace.CalibratedRGB,         // colorSpaceName
                    0,                                  // rowBytes
                    0                                   // bitmap Depth Info, 0 is default（％8=0）
                );

                bitmap.Size = new CGSize(width, height);

                // The current graphics context is saved, switched to the bitmap for the draw and
                // then restored, so later drawing is not redirected into this bitmap. Copy
                // compositing at full opacity scales the whole source rect into bounds.
                NSGraphicsContext.GlobalSaveGraphicsState();
                NSGraphicsContext.CurrentContext = NSGraphicsContext.FromBitmap(bitmap);
                originalImage.Draw(bounds, rect, NSCompositingOperation.Copy, 1);
                NSGraphicsContext.GlobalRestoreGraphicsState();

                //データ埋め込みの無いBMP BMPはそのFILEInfoHeaderの値が必要
                if (imageType != ImageType.Bmp)
                {
                    // Every edited format other than BMP is written out as PNG data.
                    imageByte = bitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png).ToArray();
                    imageType = ImageType.Jpeg;
                }
                else
                {
                    imageByte = bitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Bmp).ToArray();
                    imageType = ImageType.Bmp;
                }
			}
			else {
                // Unedited BMP and JPEG come back as a new array holding the same bytes; other
                // recognised formats are re-encoded to PNG.
                if ((imageType == ImageType.Bmp) ||ImageType.Jpeg == imageType)
                {
                    //作成済みデータ
                    imageByte = new byte[SrcByteImage.Length];
                    Array.Copy(SrcByteImage, imageByte, SrcByteImage.Length);
                }
                else
                {
                    //Pngに変換
                    NSBitmapImageRep bitmap = new NSBitmapImageRep(ImageData);
                    imageByte = bitmap.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png).ToArray();
                }
			}

			return imageByte;
		}

		private int getIntValFromImageProperty(NSObject imageProperty,int defaultValue = 0)
		{			
			int res;
            // Parses the property's string form, so a number such as 600 gives 600 and anything
            // that is not an integer gives defaultValue.
            if (int.TryParse(imageProperty.ToString(), out res))
			{
				return res;
			}
			return defaultValue;
		}

		private const int IMAGE_LIMIT_SIZE_W = 5;
		private const int IMAGE_LIMIT_SIZE_H = 5;

		private const int IMAGE_LIMIT_RESOLUTION_X = 1;
		private const int IMAGE_LIMIT_RESOLUTION_Y = 1;

        /// <summary>
        /// Xdpi、Ydpiが150以上の場合に96～150に変更
        /// </summary>
        private const float RESOLUTION_CONVERT_MAX = 150.0f;

        /// <summary>
        /// Xdpi、Ydpiが10未満の場合の変換先解像度
        /// </summary>
        private const float RESOLUTION_CONVERT_MIN = 96.0f;

        /// <summary>
        /// 実DPIが取得できた場合
        /// </summary>
        private const int HAS_REAL_DPI = 4096;

        /// <summary>
        /// Macのデフォルト解像度
        /// </summary>
        private const float RESOLUTION_MAC_DEFAULT = 72;

		// 元画像が条件を満たすように必要であれば変換する
		// BMP Jpg を想定
		// 18inch制限/解像度150超・10未満の変換
		private Tuple<int,int,float,float,bool> resizeImageSizeAndResolution(NSImage InImg, ImageType ImageType)
		{
            //画像属性の取得　ImageIO使用
			CGImageSource imgSource = CGImageSource.FromData(InImg.AsTiff());

            NSDictionary Option = new NSDictionary();

			// Properties come from the NSImage's TIFF representation, not from the original bytes,
			// so the pixel counts are those of that representation.
			NSDictionary ImgProperty = imgSource.CopyProperties(Option, 0);

			NSObject imageWidth = ImgProperty.ObjectForKey(new NSString(CGImageProperties.PixelWidth));
			NSObject imageHeight = ImgProperty.ObjectForKey(new NSString(CGImageProperties.PixelHeight));
            if ((imageWidth == null) || (imageHeight == null))
            {
                return null;
            }

			double pxWidth = getIntValFromImageProperty(imageWidth);
			double pxHeight = getIntValFromImageProperty(imageHeight);
			CGSize imgSize = InImg.Size;

			double xdpi =72d * (double)pxWidth / (double)imgSize.Width;
			double ydpi = 72d * (double)pxHeight / (double)imgSize.Height;

			//出力する解像度
			double outX = xdpi;
			double outY = ydpi;

            var isEdit = false;

            //18inch制限 18未満にする
			var decreaseRate = pxWidth / outY;
			// decreaseRate is the pixel width divided by the vertical resolution. For 3600 pixels
			// at 150 dpi it is 24, so both pixel counts are scaled by 18 / 24 = 0.75, giving 2700
			// pixels wide.
			if (decreaseRate > (double)18d)
            {
				pxWidth = (int)Math.Round(pxWidth * ((double)18 / decreaseRate));
				pxHeight = (int)Math.Round(pxHeight * ((double)18 / decreaseRate));
				isEdit = true;
            }


			//解像度が150Dpi超、10Dpi未満の場合に編集
            if (((RESOLUTION_CONVERT_MAX < outY)||(RESOLUTION_CONVERT_MAX < outX))||
				((10d > outY)||(10d > outX)))
            {
				// A resolution above 150 dpi targets 150, and one below 10 dpi targets 96. The 96
				// target wins when one axis is high and the other is low.
				float baseResolution = RESOLUTION_CONVERT_MAX;
				isEdit = true;
                //検出した解像度が10dpi未満なら96dpi相当に自動変換
                if ((10d > outY)||(10d > outX))
                {
					baseResolution = RESOLUTION_CONVERT_MIN;
                }

				//Dpi変換
				if (outY < outX)
				{
					// The larger of the two resolutions is set to the target and the other is
					// scaled by the same factor, keeping their ratio; 300 by 300 dpi becomes 150
					// by 150.
					outX = baseResolution;
					outY = baseResolution / xdpi * outY;
				}
				else
				{
					outY = baseResolution;
					outX = baseResolution / ydpi * outX;
				}

				// Pixel counts shrink only when the source was above 150 dpi: 3000 pixels at 300
				// dpi become 3000 * 150 / 300 = 1500. A low-resolution image keeps its pixels and
				// only gets a larger point size.
				if ((RESOLUTION_CONVERT_MAX < ydpi) ||( RESOLUTION_CONVERT_MAX < xdpi))
				{
					pxWidth = (int)Math.Round(pxWidth * (outY / ydpi));
					pxHeight = (int)Math.Round(pxHeight * (outX / xdpi));
				}


            }
			// isEdit stays false when neither the 18-inch limit nor the resolution range applied,
			// and the caller then keeps the image as it is.
			return Tuple.Create((int)pxWidth, (int)pxHeight, (float)outY, (float)outX, isEdit);
		}
	}
}
