/*
 * Produces canvas thumbnails in three forms. InnerCreateFCMXThumbnail paints a cropped region of
 * the root canvas through a VisualBrush into a size-capped Viewbox and returns ImageUtil's base64
 * text. CreateFCMThumbnail redraws the selected layer's visible outline figures as black lines on
 * white and thresholds the result to a 1-bit BMP, rotating it for one mat type.
 * CreateTilingThumbnail hides the given excluded forms around a CreateFCMXThumbnail call and
 * restores them in a finally block. Create1BppImage performs the per-pixel thresholding and bit
 * packing.
 */
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.ImageTrace;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ScanCanvas.Fcmx
{
    public class ThumbnailCreator : ThumbnailCreatorBase
    {
        #region 関数


        /// <summary>
        /// FCMXサムネイル作成(内部制御)
        /// </summary>
        protected override string InnerCreateFCMXThumbnail(Structures.Rect Rect, ThumbnailSetting setting)
        {
            var global = Manager.CanvasManager;

            var view = (global.CanvasRoot as PanelWrapper).Container;

            // Translating by (-X, -Y) moves the crop origin to the rectangle's top-left. The
            // absolute viewport sized to the view's render size, together with Stretch.None, keeps
            // the brush at 1:1 scale instead of fitting the whole view into the rectangle.
            Rectangle rect = new Rectangle()
            {
                Width = Rect.Width,
                Height = Rect.Height,
                Fill = new VisualBrush
                {
                    Visual = view,
                    Stretch = Stretch.None,
                    Transform = new TranslateTransform(-Rect.X, -Rect.Y),
                    AlignmentX = System.Windows.Media.AlignmentX.Left,
                    AlignmentY = System.Windows.Media.AlignmentY.Top,
                    Viewport = new System.Windows.Rect(view.RenderSize),
                    ViewportUnits = BrushMappingMode.Absolute,
                },
                Stroke = setting.BorderColor.ToBrush(),
                StrokeThickness = global.CanvasBack.StrokeThickness,
                SnapsToDevicePixels = true
            };

            // Uniform stretch under MaxWidth and MaxHeight keeps the aspect ratio. For example, an
            // 800×400 crop with 200×200 caps comes out as 200×100.
            Viewbox viewbox = new Viewbox();
            viewbox.Child = rect;
            viewbox.Stretch = Stretch.Uniform;
            viewbox.MaxWidth = setting.MaxWidth;
            viewbox.MaxHeight = setting.MaxHeight;

            (global.CanvasSelect as PanelWrapper).Container.Visibility = Visibility.Hidden;

            // The selection canvas is hidden only around this capture, so selection frames are
            // left out of the image.
            var base64 = ImageUtil.VisualToBase64(viewbox);

            (global.CanvasSelect as PanelWrapper).Container.Visibility = Visibility.Visible;

            return base64;
        }

        /// <summary>
        /// ＦＣＭ用サムネイル作成
        /// </summary>
        public override byte[] CreateFCMThumbnail()
        {
            var sheet = Manager.CanvasManager.TypeForFCM;
            // The offset array is read as [0]=left, [1]=top, [2]=right, [3]=bottom padding around
            // the drawn figures.
            int[] offset = GetOffset(sheet);
            int stroke_length = 1;

            var size = GetCanvasSize(sheet);
            var sheetsize = GetSheetSize(sheet);

            // Canvas size 1000×500 with offsets {10,20,10,20} gives a 1020×540 render size.
            System.Windows.Size renderSize = new System.Windows.Size(
                size.W + offset[0] + offset[2],
                size.H + offset[1] + offset[3]);

            //ガイドラインが使われた場合にはスケール値が広げたいシートとの合間になってしまうため
            //実際のシートの広さを取得し広げたいキャンバスとの比率とする
            double scale = Math.Min(size.W / sheetsize.W, size.H / sheetsize.H);

            DrawingVisual drawing = new DrawingVisual();
            using (DrawingContext dc = drawing.RenderOpen())
            {
                DrawingGroup drawingcontext = new DrawingGroup();

                // Aliased edges avoid anti-aliased gray pixels along the strokes. Create1BppImage
                // would turn those gray pixels black, because they fall below its 0.9 brightness
                // threshold.
                RenderOptions.SetEdgeMode(drawingcontext, EdgeMode.Aliased);

                // The scale is the smaller of the two canvas-to-sheet ratios, which keeps the
                // aspect ratio. For example, canvas 1000×500 and sheet 2000×1500 give min(0.5,
                // 0.333)=0.333. Selected is cast directly to a container.
                RenderDrawingGroupToDrawingContext(drawingcontext, stroke_length, scale, (IBaseSCObjectContainer)Manager.LayerManager.Selected);

                // The white fill covers the full padded size before the translation, so the
                // padding stays white while the figures are shifted by the left and top offsets.
                dc.DrawRectangle(Brushes.White, null, new System.Windows.Rect(new System.Windows.Point(0, 0), renderSize));
                dc.PushTransform(new TranslateTransform(offset[0], offset[1]));

                dc.DrawDrawing(drawingcontext);
            }

            // At 96 DPI one device-independent unit is one pixel. The size is truncated to whole
            // pixels.
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)renderSize.Width, (int)renderSize.Height, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(drawing);

            using (var ms = new MemoryStream())
            {
                // The WPF bitmap goes through an in-memory BMP so that System.Drawing can read its
                // pixels with GetPixel.
                var encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(rtb));
                encoder.Save(ms);

                using (var bitmap = new System.Drawing.Bitmap(ms))
                {
                    using (System.Drawing.Bitmap img = Create1BppImage(bitmap))
                    {
                        using (var toryMs = new MemoryStream())
                        {
                            //新FCM形式箇所フォームなら作成済みデータを90度回転して保存する
                            if (sheet == CanvasMatType.NEW_FCM_BOTTOM_OR_COVER)
                            {
                                // Only NEW_FCM_BOTTOM_OR_COVER sheets are rotated 90 degrees
                                // clockwise before encoding.
                                img.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                            }

                            img.Save(toryMs, System.Drawing.Imaging.ImageFormat.Bmp);

                            return toryMs.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// タイリング用サムネイル(excludes の図形を除いた画像)
        /// </summary>
        public override byte[] CreateTilingThumbnail(System.Collections.Generic.IEnumerable<IFreeForm> excludes)
        {
            // Only forms that are visible now are hidden and later restored, so forms that were
            // already hidden stay hidden. The finally block restores them even if the capture
            // throws.
            var hidden = excludes.Where(form => form.Visible).ToList();
            hidden.ForEach(form => form.Visible = false);
            try
            {
                // Uses a default ThumbnailSetting and decodes the base64 result into raw image
                // bytes.
                return Convert.FromBase64String(CreateFCMXThumbnail(new ThumbnailSetting()));
            }
            finally
            {
                hidden.ForEach(form => form.Visible = true);
            }
        }

        //----------それぞれの図形を描画する内容

        /// <summary>
        /// 該当グループに含まれる図形を書き込む際に指定した情報で描画する
        /// </summary>
        /// <param name="drawingcontext">描画コンテキスト</param>
        /// <param name="nLineThickness">線太さ</param>
        /// <param name="scale">枠に対するスケール値</param>
        /// <param name="group">書き込み対象グループ</param>
        private void RenderDrawingGroupToDrawingContext(
            System.Windows.Media.DrawingGroup drawingcontext,
            double nLineThickness,
            double scale,
            IBaseSCObjectContainer group)
        {
            // 対象図形を用意して●スケール値でアフィン変換している
            foreach (IScanCanvasObject obj in group.Items.Items)
            {
                // Each item passes through the single-object overload, which recurses into nested
                // groups.
                RenderDrawingGroupToDrawingContext(drawingcontext, nLineThickness, scale, obj);
            }
        }
        private void RenderDrawingGroupToDrawingContext(
            System.Windows.Media.DrawingGroup drawingcontext,
            double nLineThickness,
            double scale,
            IScanCanvasObject obj)
        {
            // Filters run in order: hidden objects, groups (recursed), non-free-forms, images,
            // guide lines, and forms rejected by the manager's CheckCutArea. Only the forms left
            // after all of these are drawn.
            if (!obj.Visible)
            {
                return;
            }

            if (obj.IsGroup())
            {
                RenderDrawingGroupToDrawingContext(drawingcontext, nLineThickness, scale, obj as IBaseSCObjectContainer);
                return;
            }

            var freeForm = obj.AsFreeForm();
            if (freeForm == null)
            {
                return;
            }

            if (freeForm.IsImage)
            {
                return;
            }

            if (freeForm.IsGuideLine)
            {
                return;
            }

            if (!freeForm.Manager.CheckCutArea(freeForm)
                || !freeForm.Manager.CheckCutArea(freeForm))
            {
                return;
            }

            GeometryDrawing drawing = new GeometryDrawing();
            Geometry.PathGeometry pg = (freeForm as Figure.BaseFreeForm).GetActualPathGeometry();

            pg.Transform = new Geometry.TranslateTransform(-300, -300); //キャンパス上の数値に合わせて書く
            pg.Transform = new Geometry.ScaleTransform(scale, scale);

            // Each figure is drawn as an unfilled black outline at the given thickness.
            drawing.Geometry = pg.ToNativePathGeometry();
            drawing.Brush = null;
            drawing.Pen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, nLineThickness);
            // Every line type other than Solid is drawn as a dotted line.
            if (freeForm.LineProp.Line != Figure.LineProperty.LineType.Solid)
            {
                drawing.Pen.DashStyle = DashStyles.Dot;
            }

            drawingcontext.Children.Add(drawing);
        }
        #endregion

        #region bitmap関連

        /// <summary>
        ///  指定したBitmapを１ビットの2値化イメージにして返す
        /// </summary>
        /// <param name="img">元Bitmap</param>
        /// <returns>1ビット2値化イメージ</returns>
        private static System.Drawing.Bitmap Create1BppImage(System.Drawing.Bitmap img)
        {
            // The new 1bpp pixel buffer starts as all zero bits. Only pixels that pass the
            // brightness test get a set bit, and those are the pixels treated as white.
            System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(
                img.Width, img.Height,
                System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

            System.Drawing.Imaging.BitmapData bmpdata =
                bmp.LockBits(
                new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                bmp.PixelFormat);

            // Stride includes row padding. For example, a width of 100 needs 13 bytes per row but
            // has a stride of 16, so the buffer covers the padding too.
            byte[] pixels = new byte[bmpdata.Stride * bmpdata.Height];

            //読み込んだ画像の赤・緑・青の値を0から1の範囲で、
            //浮動小数点型の値として得る
            //値が0.9以上の時、白とする
            for (int y = 0; y < bmpdata.Height; y++)
            {
                // For x=10, y=2 and stride 16, the byte is (10>>3)+16*2=33 and the mask is
                // 0x80>>2=0x20. The leftmost pixel of each byte is its high bit.
                for (int x = 0; x < bmpdata.Width; x++)
                {
                    // GetBrightness is the HSL lightness, (max+min)/2. Pure yellow (255,255,0)
                    // gives 0.5 and stays black; only near-white colors reach 0.9.
                    if (img.GetPixel(x, y).GetBrightness() >= 0.9)
                    {
                        //一千万画素数のビットマップファイル（左上原点）の
                        //画素数をx、yとした場合、
                        //数式(2)　n	=	(x / 8) + Stride × y
                        //で、そのバイトを表すことができます。さらに、
                        //ビットを表すビットオフセットＢは以下の式で、
                        //数式(3)　Ｂ	=	x mod 8
                        int nByte =
                            (x >> 3) + (bmpdata.Stride * y);

                        //ビットの 8－B 乗をこの値に OR 演算してください。
                        // （かっこの中は右シフトオペレータで計算しています）
                        pixels[nByte] |= (byte)(0x80 >> (x & 7));
                    }
                }
            }

            IntPtr address = bmpdata.Scan0;
            // The whole buffer, padding included, is copied into the write-only locked region.
            Marshal.Copy(pixels, 0, address, pixels.Length);

            // The bits are unlocked before the bitmap is returned. The caller owns the bitmap and
            // disposes it.
            bmp.UnlockBits(bmpdata);

            return bmp;
        }
        #endregion
    }
}
