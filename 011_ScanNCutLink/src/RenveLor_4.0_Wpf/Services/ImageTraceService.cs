/*
 * Validates and normalizes bitmap images before they are placed on the canvas. GetImageInfo checks
 * a byte array for minimum size, minimum resolution and a supported format, and reports its
 * dimensions and dpi. ReadImageByteData loads a file and passes it through
 * convertImageByCanvasSpec. That method applies the EXIF rotation via imageRotation, asks
 * resizeImageSizeAndResolution for a canvas-ready pixel size and dpi, and re-encodes the result as
 * PNG or JPEG. On the normal paths every GDI+ image the methods create is disposed, and no state
 * is shared apart from constants.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using RenveLor.Core.Services;
using DRAWING = System.Drawing;

namespace RenveLor.Wpf.Services
{
    public class ImageTraceService : IImageTraceService
    {
        /// <summary>
        /// 使用可能画像ピクセル数X
        /// </summary>
        private const int IMAGE_LIMIT_SIZE_W = 5;

        /// <summary>
        /// 使用可能画像サイズY
        /// </summary>
        private const int IMAGE_LIMIT_SIZE_H = 5;

        /// <summary>
        /// 使用可能画像解像度X
        /// </summary>
        private const int IMAGE_LIMIT_RESOLUTION_X = 1;

        /// <summary>
        /// 使用可能画像解像度Y
        /// </summary>
        private const int IMAGE_LIMIT_RESOLUTION_Y = 1;

        /// <summary>解像度コンバート上限値（dpi）</summary>
        private const float RESOLUTION_CONVERT_MAX = 150.0f;

        /// <summary>解像度コンバート下限値（dpi）</summary>
        private const float RESOLUTION_CONVERT_MIN = 96.0f;

        /// <summary>解像度下限値（dpi）</summary>
        private const float RESOLUTION_LOWER_LIMIT = 10.0f;

        /// <summary>実解像度所持フラグ（PixelFormatの0x00001000で識別)</summary>
        private const int HAS_REAL_DPI = 4096;

        /// <summary>Windows解像度</summary>
        private const float RESOLUTION_WIN_DEFAULT = 96.0f;

        /// <summary>
        /// 画像情報取得処理
        /// 　画像フォーマットは、bmp,jpg,png,gifを対象。
        /// </summary>
        /// <param name="ImageByteData">[IN]画像バイトデータ</param>
        /// <param name="Width">[OUT]画像サイズ（横）</param>
        /// <param name="Height">[OUT]画像サイズ（縦）</param>
        /// <param name="Xdpi">[OUT]画像解像度（横）</param>
        /// <param name="Ydpi">[OUT]画像解像度（縦）</param>
        /// <param name="ImgType">アップした画像の形式</param>
        /// <returns>取得結果</returns>
        public bool GetImageInfo(byte[] ImageByteData, ref int Width, ref int Height, ref float Xdpi, ref float Ydpi, ref ImageType ImgType)
        {
            // Null or empty input is rejected before any GDI+ parsing. Bytes that are not an image
            // would instead throw from ImageConverter.
            if (ImageByteData == null || ImageByteData.Length == 0)
            {
                return false;
            }

            //ファイル情報をイメージに変換し取得
            Image InImg = (Image)new ImageConverter().ConvertFrom(ImageByteData);

            // Rejects images under 5 pixels on either side or under 1 dpi on either axis. For
            // example, a 4×100 pixel image returns false and leaves every ref output untouched.
            if (InImg.Width < IMAGE_LIMIT_SIZE_W ||
                InImg.Height < IMAGE_LIMIT_SIZE_H ||
                InImg.HorizontalResolution < IMAGE_LIMIT_RESOLUTION_X ||
                InImg.VerticalResolution < IMAGE_LIMIT_RESOLUTION_Y)
            {
                InImg.Dispose();
                return false;
            }

            // Width, Height and both dpi values, and then ImgType, are written before the format
            // check below. A rejected Other image therefore still returns its size, dpi and type
            // to the caller.
            Width = InImg.Width;
            Height = InImg.Height;
            Xdpi = InImg.HorizontalResolution;
            Ydpi = InImg.VerticalResolution;

            //イメージの形式を取得する
            ImgType = new ImageService().ImageTypeChk(InImg);

            if (ImgType == ImageType.Other)
            {
                InImg.Dispose();
                return false;
            }

            InImg.Dispose();

            return true;
        }

        /// <summary>
        /// Reads the EXIF Orientation tag (0x0112) and rotates the image in place. Value 3 turns it
        /// 180°, 6 turns it 90° clockwise and 8 turns it 270°; any other value, including the
        /// mirrored ones, leaves it as it is. Returns the same image object with a flag saying
        /// whether it was rotated, and that flag forces the caller to re-encode.
        /// </summary>
        private Tuple<DRAWING::Image, bool> imageRotation(DRAWING::Image InImg)
        {
            var rotateFlip = DRAWING::RotateFlipType.RotateNoneFlipNone;    // 画像を回転しない
            var bFixed = false;
            foreach (System.Drawing.Imaging.PropertyItem prop in InImg.PropertyItems)
            {
                // 回転タグ以外の場合は次のループへ
                if (prop.Id != 0x0112)
                {
                    continue;
                }
                // 元画像の回転タグから回転方法を取得する
                switch (prop.Value[0])
                {
                    case 3:
                        // 左右180度を行う
                        rotateFlip = DRAWING::RotateFlipType.Rotate180FlipNone;
                        break;
                    case 6:
                        // 左右90度を行う
                        rotateFlip = DRAWING::RotateFlipType.Rotate90FlipNone;
                        break;
                    case 8:
                        // 左右270度を行う
                        rotateFlip = DRAWING::RotateFlipType.Rotate270FlipNone;
                        break;
                }
            }
            // 画像を回転する
            if (rotateFlip != DRAWING::RotateFlipType.RotateNoneFlipNone)
            {
                InImg.RotateFlip(rotateFlip);
                bFixed = true;
            }

            return Tuple.Create(InImg, bFixed);
        }

        /// <summary>
        ///  画像 DPI  変換
        ///  Canvas上に配置する前の画像をCanvasの仕様に合わせて変換する
        /// </summary>
        /// <param name="SrcByteImage">入力画像</param>
        /// <returns></returns>
        private Byte[] convertImageByCanvasSpec(Byte[] SrcByteImage)
        {
            // Returns null for null input or an unsupported format. Otherwise it returns
            // canvas-ready bytes in one of three ways: redrawn and re-encoded when rotation or
            // resizing was needed, re-encoded as PNG for non-JPEG input, or the original JPEG
            // bytes copied unchanged.
            Byte[] imageBytes = null;
            // （1）　引数チェック

            if (SrcByteImage == null)
            {
                return null;
            }

            //（2）　元の画像を取得する
            Image imageSrc =(Image) new ImageConverter().ConvertFrom(SrcByteImage);
            // Flags are read from the decoded source before rotation and cloning; they carry the
            // HasRealDpi bit that resizeImageSizeAndResolution checks for JPEGs.
            var imgFlags = imageSrc.Flags;
            var imgType = new ImageService().ImageTypeChk(imageSrc);
            if (imgType == ImageType.Other)
            {
                imageSrc.Dispose();
                SrcByteImage = null;
                return SrcByteImage;
            }
            // Rotation changes imageSrc in place. The clone keeps the rotated pixels alive after
            // imageSrc is disposed on the next line.
            var rotateResult = imageRotation(imageSrc);
            Image imageCopy = (Image)rotateResult.Item1.Clone();
            imageSrc.Dispose();

            var resizeResult = resizeImageSizeAndResolution(imageCopy, imgFlags, imgType);
            // Item5 is the resize or dpi-change flag and Item2 the rotation flag; either one
            // forces a redraw into a new bitmap at the computed pixel size and dpi. For example, a
            // rotated JPEG with unchanged size is still redrawn and saved again as JPEG.
            if (resizeResult.Item5 || rotateResult.Item2)
            {
                // リサイズが行われた場合
                using (Bitmap imageDest = new Bitmap(resizeResult.Item1, resizeResult.Item2))
                {
                    using (MemoryStream stmDest = new MemoryStream())
                    {
                        // The new bitmap gets the computed dpi before drawing. DrawImage with an
                        // explicit width and height scales the copy to fill the new pixel size
                        // exactly.
                        imageDest.SetResolution(resizeResult.Item3, resizeResult.Item4);
                        var grp = Graphics.FromImage(imageDest);
                        grp.DrawImage(imageCopy, 0, 0, resizeResult.Item1, resizeResult.Item2);
                        grp.Dispose();
                        if (imgType != ImageType.Jpeg)
                        {
                            imageDest.Save(stmDest, ImageFormat.Png);
                            imageBytes = new byte[stmDest.Length];
                            stmDest.Position = 0;
                            stmDest.Read(imageBytes, 0, (int)stmDest.Length);
                        }
                        else
                        {
                            imageDest.Save(stmDest, ImageFormat.Jpeg);
                            imageBytes = new byte[stmDest.Length];
                            stmDest.Position = 0;
                            stmDest.Read(imageBytes, 0, (int)stmDest.Length);
                        }
                    }
                }
            }
            else
            {
                // Without rotation or resizing, non-JPEG input is still re-encoded to PNG, so
                // callers only ever receive PNG or JPEG bytes. JPEG bytes are copied unchanged,
                // which spares them a second lossy encode.
                if (imgType != ImageType.Jpeg)
                {
                    // Jpeg以外はpngとして記録して返す
                    using (MemoryStream stmDest = new MemoryStream())
                    {
                        imageCopy.Save(stmDest, ImageFormat.Png);
                        imageBytes = new byte[stmDest.Length];
                        stmDest.Position = 0;
                        stmDest.Read(imageBytes, 0, (int)stmDest.Length);
                    }
                } else
                {
                    // JPEGの場合
                    imageBytes = new byte[SrcByteImage.Length];
                    Array.Copy(SrcByteImage, imageBytes, SrcByteImage.Length);
                }
            }
            //（6）　リソースを開放する
            imageCopy.Dispose();
            return imageBytes;
        }

        /// <summary>
        /// 画像のバッファファイル読み込み処理
        /// </summary>
        /// <param name="path">画像ファイル名</param>
        /// <returns>画像のバッファデータ、エラー時はnull</returns>
        public Byte[] ReadImageByteData(string path)
        {

            // A missing file leaves bf null, and convertImageByCanvasSpec turns that into a null
            // result. Read errors propagate as exceptions after the stream is closed.
            FileStream fs = null;
            Byte[] bf = null;
            if (File.Exists(path))
            {
                try
                {
                    fs = new FileStream(path, FileMode.Open, FileAccess.Read);

                    bf = new Byte[fs.Length];
                    // ReadExactly throws if the file ends before Length bytes are read, rather
                    // than returning a partial buffer.
                    fs.ReadExactly(bf, 0, bf.Length);

                }
                finally
                {
                    // IOの例外が起きた場合、ファイルを閉じる
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
            }

            Byte[] convertedBf = convertImageByCanvasSpec(bf);
            return convertedBf;
        }

        /// <summary>
        /// 画像サイズと解像度をCanvasの仕様に合わせて計算する
        /// </summary>
        /// <param name="InImg">対象画像</param>
        /// <param name="ImageFlags">画像のフラグ</param>
        /// <param name="ImageType">画像の形式</param>
        /// <returns>幅、高さ、横解像度、縦解像度、変換要否</returns>
        private Tuple<int, int, float, float, bool> resizeImageSizeAndResolution(DRAWING::Image InImg, int ImageFlags, ImageType ImageType)
        {
            // Starts from the image's own pixels and dpi and applies three steps in order. First
            // come the format dpi defaults: a JPEG without real dpi, or a GIF not at 96 dpi,
            // becomes 96×96. Then comes an 18-inch width cap, and last a dpi range clamp to
            // 10–150. The returned flag is true whenever any step changed something.
            var width = InImg.Width;
            var height = InImg.Height;
            float xDpi = InImg.HorizontalResolution;
            float yDpi = InImg.VerticalResolution;
            bool isFix = false; // 画像をリザイズするかどうかフラグ
            // 解像度がなければ96dpiにリザイズする
            if (ImageType == ImageType.Jpeg) {
                // Jpegの場合Flagsから実解像度を所持しているかチェックする
                if (((int)ImageFlags & HAS_REAL_DPI) != HAS_REAL_DPI) {
                    // 解像度が存在しない場合,DPIを96にする
                    yDpi = RESOLUTION_WIN_DEFAULT;
                    xDpi = RESOLUTION_WIN_DEFAULT;
                    isFix = true;
                }
            } else if (ImageType == ImageType.Gif) {
                if (InImg.HorizontalResolution != RESOLUTION_WIN_DEFAULT ||
                    InImg.VerticalResolution != RESOLUTION_WIN_DEFAULT) {
                    // Gifの場合、96dpi以外は96dpiにする
                    yDpi = RESOLUTION_WIN_DEFAULT;
                    xDpi = RESOLUTION_WIN_DEFAULT;
                    isFix = true;
                }
            }
            // 画像の幅をインチで計算する
            var heightInch = InImg.Width / xDpi;
            if (18.0f < heightInch) {
                width = (int)Math.Round((double)(InImg.Width * (18.0f / heightInch)));
                height = (int)Math.Round((double)(InImg.Height * (18.0f / heightInch)));
                isFix = true;
            }
            // The range test uses the possibly replaced dpi values, so a JPEG or GIF forced to 96
            // dpi never converts here. The branch itself then works from the original resolutions.
            if (RESOLUTION_CONVERT_MAX < xDpi ||
                RESOLUTION_CONVERT_MAX < yDpi ||
                RESOLUTION_LOWER_LIMIT > xDpi ||
                RESOLUTION_LOWER_LIMIT > yDpi) {
                // 解像度が範囲外の場合コンバートを行う
                float number = RESOLUTION_CONVERT_MAX;
                isFix = true;
                // 解像度が小さい場合、96dpiにする
                if (RESOLUTION_LOWER_LIMIT > InImg.HorizontalResolution ||
                    RESOLUTION_LOWER_LIMIT > InImg.VerticalResolution) {
                    number = RESOLUTION_WIN_DEFAULT;
                }
                // The axis with the higher original dpi gets the target, and the other axis keeps
                // its ratio. For example, 300×200 dpi gives xDpi 150 and yDpi 150 / 300 × 200 =
                // 100. Equal dpi takes the else branch, and both axes become the target.
                if (InImg.HorizontalResolution < InImg.VerticalResolution) {
                    yDpi = number;
                    xDpi = number / InImg.VerticalResolution * InImg.HorizontalResolution;
                } else {
                    xDpi = number;
                    yDpi = number / InImg.HorizontalResolution * InImg.VerticalResolution;
                }
                // Pixels shrink only for originals above 150 dpi, by new dpi over old dpi, so the
                // physical size is kept; for example, 3000 px at 300 dpi becomes 1500 px at 150
                // dpi. The factor applies to the already capped width, and low-dpi images keep
                // their pixel count.
                if (RESOLUTION_CONVERT_MAX < InImg.HorizontalResolution ||
                    RESOLUTION_CONVERT_MAX < InImg.VerticalResolution) {
                    width = (int)Math.Round((double)(width * (xDpi / InImg.HorizontalResolution)));
                    height = (int)Math.Round((double)(height * (yDpi / InImg.VerticalResolution)));
                }
            }
            return Tuple.Create(width, height, xDpi, yDpi, isFix);
        }
    }
}
