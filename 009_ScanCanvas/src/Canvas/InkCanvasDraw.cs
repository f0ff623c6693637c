/*
 * Manages a free-hand ink layer laid over a background rectangle. The constructor builds a
 * transparent, non-focusable InkCanvas and remembers its offset and size; AddInkCanvasData then
 * attaches it to a panel. UpdateInkCanvasPosition has to be called whenever the rectangle moves,
 * so the two stay aligned. ChangeMode switches between drawing, erasing, clearing, showing, hiding
 * and an idle state, with one DrawingAttributes object reused across modes. GetDrawData renders
 * the strokes into BMP bytes at a requested pixel size and DPI, and left-button releases on the
 * layer are re-raised as the program's own mouse event.
 */
using ScanCanvas.ImageTrace;
using ScanCanvas.Structures;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Rect = System.Windows.Rect;

namespace ScanCanvas.Canvas
{
    public class InkCanvasDraw
    {
        /// <summary>
        /// These hold the offset from the background rectangle's Canvas.Left/Top and the logical
        /// size of the layer. All four are set once in the constructor, and the size is also the
        /// divisor in zoomScaleRate.
        /// </summary>
        private double InkCanvas_Left;
        private double InkCanvas_Top;
        private double InkCanvas_Width;
        private double InkCanvas_Height;
        /// <summary>
        /// This is the initial stroke size applied by AddInkCanvasData. The drawing modes overwrite
        /// it with the caller's values.
        /// </summary>
        private const int penWidth = 60;
        private const int penHeight = 60;
        private const int EraserShapeAreaRate = 10;
        /// <summary>
        /// The ink layer gets this Z-index, so it is drawn above sibling elements with a lower
        /// Z-index.
        /// </summary>
        private const int ZIndex = 99;

        /// <summary>
        /// These are public so callers can reach the control and its attributes directly. inkAttr
        /// is the single object that every mode assigns as DefaultDrawingAttributes.
        /// </summary>
        public System.Windows.Controls.InkCanvas inkCanvas;
        public DrawingAttributes inkAttr;
        private IManager Owner;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public InkCanvasDraw(double left, double top, double width, double height, IManager Owner)
        {
            inkCanvas = new System.Windows.Controls.InkCanvas();
            inkAttr = new DrawingAttributes();

            //描画順序
            Panel.SetZIndex(inkCanvas, ZIndex);

            // The cursor comes from the Cursor set in code instead of the default cursor of the
            // current editing mode.
            inkCanvas.UseCustomCursor = true;

            //ベースを透過背景に変更
            inkCanvas.Background = Brushes.Transparent;

            //初期横幅
            InkCanvas_Width = width;
            //初期縦幅
            InkCanvas_Height = height;

            //初期X座標
            InkCanvas_Left = left;

            //初期Y座標
            InkCanvas_Top = top;

            this.Owner = Owner;

            //Scancanvasのshapeが様々な処理を決定するフォーカスを得て
            //行ってた処理を得られなくなってしまうため、フォーカスを不可に
            inkCanvas.Focusable = false;

            // Only left-button release is forwarded, and the manager stored above is passed into
            // each converted event.
            inkCanvas.MouseLeftButtonUp += InkCanvas_MouseLeftButtonUp;
        }

        /// <summary>
        /// InkCanvas初期表示
        /// </summary>
        /// <param name="panel">パネル</param>
        /// <param name="back">背景</param>
        public void AddInkCanvasData(Panel panel, Rectangle back)
        {
            //図形用キャンバス横幅
            inkCanvas.Width = InkCanvas_Width;
            //図形用キャンバス縦幅
            inkCanvas.Height = InkCanvas_Height;

            //線幅
            inkAttr.Width = penWidth;
            //線縦幅
            inkAttr.Height = penHeight;

            //レイアウトを管理する子要素コレクションに追加
            panel.Children.Add(inkCanvas);

            //レイアウトコンテナ内の上下左右の位置設定
            System.Windows.Controls.Canvas.SetLeft(inkCanvas, this.InkCanvas_Left + System.Windows.Controls.Canvas.GetLeft(back));
            System.Windows.Controls.Canvas.SetTop(inkCanvas, this.InkCanvas_Top + System.Windows.Controls.Canvas.GetTop(back));
        }

        /// <summary>
        /// Repeats the positioning from AddInkCanvasData. With back at Canvas (40, 20) and a stored
        /// offset of (10, 5), the layer goes to (50, 25).
        /// </summary>
        public void UpdateInkCanvasPosition(Rectangle back)
        {
            System.Windows.Controls.Canvas.SetLeft(inkCanvas, this.InkCanvas_Left + System.Windows.Controls.Canvas.GetLeft(back));
            System.Windows.Controls.Canvas.SetTop(inkCanvas, this.InkCanvas_Top + System.Windows.Controls.Canvas.GetTop(back));
        }

        public void ChangeMode(ImageTraceUtils.InkCanvasMode InkCanvasMode, int drawWidth, int drawHeight, string drawColor)
        {
            // NONE_MODE and any unlisted value both fall back to NoneMode. The show and hide cases
            // change only visibility and leave the editing mode as it was.
            switch (InkCanvasMode)
            {
                //線描画モード
                case ImageTraceUtils.InkCanvasMode.ADD_LINE_MODE:
                    AddLineDrawMode(drawWidth, drawHeight, drawColor);
                    break;

                //線削除モード
                case ImageTraceUtils.InkCanvasMode.DELETE_LINE_MODE:
                    DeleteLineDrawMode(drawWidth, drawHeight, drawColor);
                    break;

                //円形消しゴムモード
                case ImageTraceUtils.InkCanvasMode.ERASER_CIRCLE_MODE:
                    EraserMode(drawWidth, drawHeight, drawColor);
                    break;

                // Clears the strokes without changing the editing mode, cursor or visibility.
                case ImageTraceUtils.InkCanvasMode.ALL_ERASER_MODE:
                    AllEraserMode();
                    break;

                //描画全般表示
                case ImageTraceUtils.InkCanvasMode.DRAW_SHOW_MODE:
                    inkCanvas.Visibility = Visibility.Visible;
                    break;

                //描画全般非表示
                case ImageTraceUtils.InkCanvasMode.DRAW_NONSHOW_MODE:
                    inkCanvas.Visibility = Visibility.Hidden;
                    break;

                case ImageTraceUtils.InkCanvasMode.NONE_MODE:
                default:
                    NoneMode();
                    break;
            }
        }

        public event SCMouseEventHandler MouseLeftButtonUp;

        private void InkCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //マウスデバイスに作成の委託
            SCMouseEventArgs SCMouse = InputDevices.MouseDevice.CreateMouseArgs(Owner, this.inkCanvas, e);
            //イベントの呼び出し
            MouseLeftButtonUp?.Invoke(this, SCMouse);
            //イベントの呼び出し先でイベントが処理された場合、
            //後続の伝播を止められるように伝播のフラグを更新
            e.Handled = SCMouse.Handled;
        }

        /// <summary>
        /// 線描画モード
        /// </summary>
        private void AddLineDrawMode(int drawWidth, int drawHeight, string drawColor)
        {
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;

            //カーソルを+型に
            Global.InputDevices.Mouse.UserCursor.Assign(ImageTraceView.EITCursorNames.AddCursor, inkCanvas, false);

            // An unparsable color string makes ColorConverter throw, and the width and height are
            // then left unchanged. DeleteLineDrawMode behaves the same.
            inkAttr.Color = (Color)ColorConverter.ConvertFromString(drawColor);
            inkAttr.Width = drawWidth;
            inkAttr.Height = drawHeight;
            inkCanvas.DefaultDrawingAttributes = inkAttr;
        }

        /// <summary>
        /// 線削除モード
        /// </summary>
        private void DeleteLineDrawMode(int drawWidth, int drawHeight, string drawColor)
        {
            // Same editing mode and attribute handling as AddLineDrawMode; only the cursor
            // differs.
            inkCanvas.EditingMode = InkCanvasEditingMode.Ink;

            //カーソルを-型に
            Global.InputDevices.Mouse.UserCursor.Assign(ImageTraceView.EITCursorNames.DeleteCursor, inkCanvas, false);

            inkAttr.Color = (Color)ColorConverter.ConvertFromString(drawColor);
            inkAttr.Width = drawWidth;
            inkAttr.Height = drawHeight;
            inkCanvas.DefaultDrawingAttributes = inkAttr;
        }

        /// <summary>
        /// 消しゴムモード
        /// </summary>
        private void EraserMode(int drawWidth, int drawHeight, string drawColor)
        {
            // EraseByPoint removes only the parts of strokes under the eraser, not whole strokes.
            // The eraser is an ellipse of drawWidth by drawHeight.
            inkCanvas.EditingMode = InkCanvasEditingMode.EraseByPoint;

            //カーソルを消しゴムに
            Global.InputDevices.Mouse.UserCursor.Assign(ImageTraceView.EITCursorNames.EraserCursor, inkCanvas, false);

            inkCanvas.EraserShape = new EllipseStylusShape(drawWidth, drawHeight);
            // Reassigns the shared attributes, which still carry the color and size of the last
            // drawing mode.
            inkCanvas.DefaultDrawingAttributes = inkAttr;
        }

        /// <summary>
        /// 表示切替
        /// </summary>
        private void VisibleInkCanvas()
        {
            // Hidden turns to Visible, and Visible or Collapsed turns to Hidden.
            if (inkCanvas.Visibility == Visibility.Hidden)
            {
                inkCanvas.Visibility = Visibility.Visible;
            }
            else
            {
                inkCanvas.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// 全消しゴムモード
        /// </summary>
        public void AllEraserMode()
        {
            inkCanvas.Strokes.Clear();
        }

        /// <summary>
        /// InkCanvasの描画モードを初期化しNoneの状態に設定するメソッド.
        /// </summary>
        public void NoneMode()
        {
            // With None the InkCanvas neither collects nor erases ink, and the existing strokes
            // stay.
            inkCanvas.EditingMode = InkCanvasEditingMode.None;
        }

        /// <summary>
        /// Streamからビットマップ化
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public byte[] GetDrawData(int width, int height, float xdpi, float ydpi)
        {
            byte[] IMG_DATA = null;

            Rect rect = new Rect(0, 0, width, height);
            DrawingVisual drawingVisual = new DrawingVisual();
            var dc = drawingVisual.RenderOpen();
            RenderOptions.SetEdgeMode(drawingVisual, EdgeMode.Aliased);
            // The black background is drawn before the transform is pushed, so it covers the full
            // width by height and is not scaled with the strokes.
            dc.DrawRectangle(Brushes.Black, null, rect);

            //表示領域分、線を拡大縮小
            var screenRate = zoomScaleRate(width, height, xdpi, ydpi);

            // Each axis is scaled by the fixed factor, times that axis's DPI, times the rate from
            // zoomScaleRate. As a result, x and y can scale differently.
            dc.PushTransform(new ScaleTransform(0.00039370078740157485 * xdpi * screenRate.Item1, 0.00039370078740157485 * ydpi * screenRate.Item2));

            inkCanvas.Strokes.Draw(dc);
            // The drawing context must be closed before the visual can be rendered.
            dc.Close();

            // The bitmap is width by height pixels at the given DPI, in premultiplied BGRA.
            var Rtb = new RenderTargetBitmap(width, height, xdpi, ydpi, PixelFormats.Pbgra32);
            Rtb.Render(drawingVisual);
            using (var ms = new System.IO.MemoryStream())
            {
                var be = new BmpBitmapEncoder();
                be.Frames.Add(BitmapFrame.Create(Rtb));
                be.Save(ms);

                IMG_DATA = new byte[ms.Length];
                // Save leaves the stream at its end, so it is rewound before all bytes are copied
                // out in one read.
                ms.Position = 0;
                ms.Read(IMG_DATA, 0, (int)ms.Length);
            }

            return IMG_DATA;
        }

        /// <summary>
        /// 表示領域分、線を拡大縮小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Tuple<double, double> zoomScaleRate(int width, int height, float xdpi, float ydpi)
        {
            // Each rate is the requested size converted by PixelToSC with that axis's DPI, divided
            // by the layer's own size. If the converted width is twice InkCanvas_Width, rateX is
            // 2.
            var rateX = (Geometry.UnitConverter.PixelToSC(width, xdpi) / this.InkCanvas_Width);
            var rateY = (Geometry.UnitConverter.PixelToSC(height, ydpi) / this.InkCanvas_Height);
            return Tuple.Create(rateX, rateY);
        }
    }
}
