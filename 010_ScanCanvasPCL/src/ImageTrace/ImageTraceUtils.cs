/*
 * Converts selection rectangles and points between canvas coordinates and original image pixels,
 * and works out the stretch and placement used to show a background image for tracing. The stretch
 * rate from GetStrechRate is the factor the other methods take: canvas units are divided by it to
 * reach image pixels and pixel sizes are multiplied by it to reach canvas units.
 * GetImagePosInCenterOfCanvas gives the image rectangle that the selection-frame, element-frame
 * and frame-correction methods clamp against. Other methods pass through to the manager to draw
 * the image and manage the ink canvas, and an enum names the ink canvas modes.
 */
using ScanCanvas.Figure;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.ImageTrace {
    /// <summary>
    /// イメージトレースを処理するメソッドをまとめる
    /// </summary>
    public static class ImageTraceUtils {
        /// <summary>
        /// 最⼤拡⼤率(適当ではあるが基準は600dpiで見たらストレッチされない上限)
        /// 15000.0 / 567.0
        /// </summary>
        private const double MAX_SCALE_RATE = 26.455026455026456;

        /// <summary>
        /// 選択範囲をキャンバス座標で取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <returns></returns>
        public static Rect GetSelectionFrameCoordinateOnCanvas( IManager manager ) {
            // Returns the frame's rectangle as it stands, in canvas coordinates; the other
            // selection getters build on this value.
            return manager.SelectionManager.SelectionFrame.RotatedRect.Rect;
        }

        /// <summary>
        /// 選択範囲を画像の左上を(0,0)とした座標で取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="imageRect"></param>
        /// <returns></returns>
        public static Rect GetSelectionFrameCoordinateOnImage( IManager manager, Rect imageRect ) {
            // Shifts the canvas rectangle by the image's top-left corner, so width and height stay
            // the same and only the origin moves.
            Rect canvasRect = GetSelectionFrameCoordinateOnCanvas( manager );
            double left = canvasRect.Left - imageRect.Left;
            double top = canvasRect.Top - imageRect.Top;
            double right = canvasRect.Right - imageRect.Left;
            double bottom = canvasRect.Bottom - imageRect.Top;
            return new Rect( left, top, right - left, bottom - top );
        }

        /// <summary>
        /// 選択範囲を画像の左上を(0,0)に変換し、画像のストレッチまで考慮した座標で取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="imageRect"></param>
        /// <param name="stretchRate"></param>
        /// <returns></returns>
        public static Rect GetSelectionFrameCoordinateOnOriginalImage( IManager manager, Rect imageRect, double stretchRate ) {
            // Dividing by the stretch rate turns displayed units into image pixels; e.g. with rate
            // 0.5, a selection at (100,40) sized 200x100 on the image becomes (200,80) sized
            // 400x200 in original pixels. A rate of zero would give infinite values.
            var rect = GetSelectionFrameCoordinateOnImage( manager, imageRect );
            double left = rect.Left / stretchRate;
            double top = rect.Top / stretchRate;
            double width = rect.Width / stretchRate;
            double height = rect.Height / stretchRate;
            return new Rect( left, top, width, height );
        }

        /// <summary>
        /// 選択範囲の構成点を⽣画像座標で取得する
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="imageRect"></param>
        /// <param name="stretchRate"></param>
        /// <returns></returns>
        public static IList<DoublePoint> GetSelectionFrameElementPoints( IManager manager, Rect imageRect, double stretchRate ) {
            // Relies on the selection holding at least one item, taken as a free form, and on that
            // item having at least one figure; each point gets the same offset and division as
            // GetSelectionFrameCoordinateOnOriginalImage.
            return manager.SelectionManager.Items[0].AsFreeForm().Figure.Figures.Figures[0].GetPoints()
                .Select( p => new DoublePoint( ( p.X - imageRect.Left ) / stretchRate, ( p.Y - imageRect.Top ) / stretchRate ) ).ToList();
        }

        /// <summary>
        /// ストレッチ率を取得する(Imageのサイズがキャンバスより⼤きい場合は画像を表⽰するためにキャンバスと画像のサイズ⽐でストレッチさせる)
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="backgroundImage"></param>
        /// <returns></returns>
        public static double GetStrechRate( IManager manager, IBackgroundImage backgroundImage ) {
            // The rate is the fit-inside ratio from CalcRate, capped at MAX_SCALE_RATE; e.g.
            // canvas area 1000x800 and image 2000x1000 give min(0.5, 0.8) = 0.5, while a very
            // small image is held to the cap.
            DoubleSize imageRect = backgroundImage.Size;
            return Math.Min( CalcRate( manager.CanvasManager.CanvasBack.CanvasArea, imageRect ), MAX_SCALE_RATE );
        }

        /// <summary>
        /// Imageとキャンバスの⽐から拡⼤率を算出
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="image"></param>
        /// <returns></returns>
        private static double CalcRate( Rect canvas, DoubleSize image ) {
            // Taking the smaller of the two axis ratios keeps the whole image inside the canvas;
            // with doubles, a zero image dimension makes that ratio positive infinity, so the
            // other axis decides.
            return Math.Min( canvas.Width / image.W, canvas.Height / image.H );
        }

        /// <summary>
        /// 画像の最小pixelr数を取得
        /// </summary>
        /// <param name="imageSize"></param>
        /// <param name="stretchRate"></param>
        /// <param name="minPixelInSelection"></param>
        /// <returns></returns>
        internal static DoubleSize GetMinRectInSelection( DoubleSize imageSize, double stretchRate, double minPixelInSelection ) {
            // Each axis needs at most the image's own size in pixels, so a 100x50 image with a
            // minimum of 64 gives 64x50, and a rate of 2 turns it into 128x100 canvas units.
            var minWidth = Math.Min( imageSize.W, minPixelInSelection );
            var minHeight = Math.Min( imageSize.H, minPixelInSelection );
            return new DoubleSize( minWidth * stretchRate, minHeight * stretchRate );
        }

        /// <summary>
        /// 画像がキャンバスの中央となる座標を取得
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="backgroundImage"></param>
        /// <param name="stretchRate"></param>
        /// <returns></returns>
        public static Rect GetImagePosInCenterOfCanvas( IManager manager, IBackgroundImage backgroundImage, double stretchRate ) {
            DoubleSize image = backgroundImage.Size;
            return GetImageRect( manager.CanvasManager.CanvasBack.CanvasArea, image, stretchRate );
        }

        /// <summary>
        /// 画像がキャンバスの中央となる座標を取得
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="image"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        private static Rect GetImageRect( Rect canvas, DoubleSize image, double rate ) {
            // Width and height are capped at the canvas size and the offsets come only from the
            // canvas width and height, not from its Left or Top; e.g. canvas 1000x800, image
            // 2000x1000, rate 0.5 gives 1000x500 at left 0, top 150.
            var width = Math.Min( canvas.Width, image.W * rate );
            var height = Math.Min( canvas.Height, image.H * rate );
            var left = ( canvas.Width - width ) / 2;
            var top = ( canvas.Height - height ) / 2;
            return new Rect( left, top, width, height );
        }

        /// <summary>
        /// 選択範囲を作成
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="selectionRect"></param>
        /// <returns></returns>
        public static IFreeForm CreateFreeFormForSelection( IManager manager, Rect selectionRect ) {
            // The path starts at the top-left corner and AddRectangle closes it at the
            // bottom-right, so the figure covers the selection rectangle exactly.
            IFreeForm imsgeTraceRooF = new FreeFormBuilder( FigureType.path, "" ).AddStart( selectionRect.TopLeft ).AddRectangle( selectionRect.BottomRight ).Build( manager, true );
            imsgeTraceRooF.FillColor = 0;
            imsgeTraceRooF.StrokeColor = 0;
            manager.SCObjectImpl.AddFreeFormToCanvas( imsgeTraceRooF, null, true );
            // AlwaysSelected is set only after the figure has been added to the canvas.
            imsgeTraceRooF.AlwaysSelected = true;
            return imsgeTraceRooF;
        }

        /// <summary>
        /// 選択枠を設定
        /// </summary>
        /// <param name="frame"></param>
        /// <param name="imageRect"></param>
        /// <param name="rangeOfMinSize"></param>
        public static void SetSelectionFrameForImageTrace( Selection.IUISelectionFrame frame, Rect imageRect, DoubleSize rangeOfMinSize ) {
            // Hides the rotation and move handles and limits resizing between the given minimum
            // size and the image rectangle, so the frame cannot grow past the displayed image.
            frame.RotationPointIsVisible = false;
            frame.MoveAreaIsVisible = false;
            frame.IsLimitedSize = true;
            frame.RangeOfMaxSize = new DoubleRange( imageRect );
            frame.RangeOfMinSize = rangeOfMinSize;
        }

        /// <summary>
        /// 選択枠内の⾓の⼩点を設定
        /// </summary>
        /// <param name="elementManager"></param>
        /// <param name="imageRect"></param>
        public static void SetElementFrameForImageTrace( IElementManager elementManager, Rect imageRect ) {
            // Applies the same image-rectangle maximum to the element manager that
            // SetSelectionFrameForImageTrace applies to the frame.
            elementManager.IsLimitedSize = true;
            elementManager.RangeOfMaxSize = new DoubleRange( imageRect );
        }

        /// <summary>
        /// 画像をキャンバスに表示
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="backgroundImage"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void DrawImage( IManager manager, IBackgroundImage backgroundImage, double left, double top, double width, double height ) {
            manager.CanvasManager.DrawImage( backgroundImage, left, top, width, height );
        }

        /// <summary>
        /// ⻆の⼩点の位置から最⼩pixel数で制限をかけた座標を取得する
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="size"></param>
        /// <param name="p"></param>
        /// <param name="pointPosition"></param>
        /// <returns></returns>
        public static DoublePoint GetLimitedMinSizePoint( Rect rect, DoubleSize size, DoublePoint p, PointPosition pointPosition ) {
            // Edge handles clamp one axis so the opposite edge stays at least size away; e.g.
            // TopCenter with rect.Bottom 300 and size.H 50 turns p.Y 280 into min(280, 250) = 250.
            switch( pointPosition ) {
                case PointPosition.TopCenter:
                    return new DoublePoint( p.X, Math.Min( p.Y, rect.Bottom - size.H ) );
                case PointPosition.BottomCenter:
                    return new DoublePoint( p.X, Math.Max( p.Y, rect.Top + size.H ) );
                case PointPosition.CenterLeft:
                    return new DoublePoint( Math.Min( p.X, rect.Right - size.W ), p.Y );
                case PointPosition.CenterRight:
                    return new DoublePoint( Math.Max( p.X, rect.Left + size.W ), p.Y );
                default:
                    // アス⽐
                    double ratio = rect.Width / rect.Height;
                    // 画像サイズに合わせた最⼩値を算出
                    double minSize = Math.Max( size.W, size.H * ratio );
                    double x = 0;
                    switch( pointPosition ) {
                        case PointPosition.TopLeft:
                        case PointPosition.BottomLeft:
                            // Left corners may not come closer than minSize to the right edge, and
                            // right corners may not come closer than minSize to the left edge.
                            x = Math.Min( p.X, rect.Right - minSize );
                            break;
                        case PointPosition.TopRight:
                        case PointPosition.BottomRight:
                            x = Math.Max( p.X, rect.Left + minSize );
                            break;
                    }
                    // Only X is limited for corner handles; the Y of the incoming point passes
                    // through unchanged.
                    return new DoublePoint( x, p.Y );
            }
        }

        /// <summary>
        /// 選択範囲から選択枠を取得。選択範囲が画像のサイズを満たしていない場合は選択範囲を補正する
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="imageRect"></param>
        /// <param name="stretchRate"></param>
        /// <param name="minPixelInSelection"></param>
        /// <returns></returns>
        public static Rect CalcFrameRect( Rect rect, Rect imageRect, double stretchRate, double minPixelInSelection ) {
            // 画像範囲内に背景を補正
            double left = Math.Min( Math.Max( imageRect.Left, rect.Left ), imageRect.Right );
            double right = Math.Max( Math.Min( imageRect.Right, rect.Right ), imageRect.Left );
            double top = Math.Min( Math.Max( imageRect.Top, rect.Top ), imageRect.Bottom );
            double bottom = Math.Max( Math.Min( imageRect.Bottom, rect.Bottom ), imageRect.Top );
            // Abs keeps width and height non-negative after clamping.
            double width = Math.Abs( right - left );
            double height = Math.Abs( bottom - top );
            // 選択範囲が最⼩画素のサイズに満たない場合の補正
            var minSize = minPixelInSelection * stretchRate;
            if( width < minSize ) {
                // The widened size never exceeds the image; e.g. image from 0 to 500 and selection
                // from 480 to 490 gives width 10, which becomes 64, and since 480 + 64 > 500 the
                // left edge moves back to 436.
                width = Math.Min( minSize, imageRect.Width );
                if( left + width > imageRect.Right ) {
                    // キャンバス外に⾏く場合は⼿前に表⽰する
                    left = imageRect.Right - width;
                }
            }
            if( height < minSize ) {
                // Same correction as for the width, applied on the vertical axis against the
                // image's bottom edge.
                height = Math.Min( minSize, imageRect.Height );
                if( top + height > imageRect.Bottom ) {
                    // キャンバス外に⾏く場合は⼿前に表⽰する
                    top = imageRect.Bottom - height;
                }
            }
            return new Rect( left, top, width, height );
        }

        /// <summary>
        /// インクキャンバスの作成
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public static void CreateInkCanvas( IManager manager, double left, double top, double width, double height ) {
            manager.CanvasManager.CreateInkCanvas( left, top, width, height );
        }

        /// <summary>
        /// インクキャンバスの消去
        /// </summary>
        /// <param name="manager"></param>
        public static void ClearInkCanvas( IManager manager ) {
            manager.CanvasManager.ClearInkCanvas();
        }

        /// <summary>
        /// InkCanvasの状態
        /// </summary>
        public enum InkCanvasMode {
            /// <summary>
            /// 変更しない
            /// </summary>
            None,
            /// <summary>
            ///　⾜し込み
            /// </summary>
            Add,
            /// <summary>
            ///　引き去り
            /// </summary>
            Delete,
            /// <summary>
            ///　消しゴム
            /// </summary>
            Erase,
            /// <summary>
            ///　⿊⾊表⽰
            /// </summary>
            AllClear,
            /// <summary>
            ///　「⾜し込み」A「引き去り」A「消しゴム」で表⽰するカーソル
            /// </summary>
            Visible,
            /// <summary>
            /// 字⾊消し
            /// </summary>
            Hidden,
            /// <summary>
            /// These alias names share values with the members above, e.g. PEN_MODE,
            /// DELETE_LINE_MODE and Delete are one value, so a switch cannot have case labels for
            /// two aliases of the same member.
            /// </summary>
            ADD_PEN_MODE = Add, PEN_MODE = Delete, ERASER_MODE = Erase, ALL_CLEAR = AllClear, VISIBLE = Visible, VISIBLE_DRAW = Hidden,
            NONE_MODE = None, ADD_LINE_MODE = Add, DELETE_LINE_MODE = Delete, ERASER_CIRCLE_MODE = Erase, ALL_ERASER_MODE = AllClear, DRAW_SHOW_MODE = Visible, DRAW_NONSHOW_MODE = Hidden,
        }
    }
}
