/*
 * Shows one background image centred on the canvas for tracing and keeps a selection frame over
 * it, with ImageTraceUtils doing the drawing and geometry. LoadImage(IBackgroundImage, bool)
 * clears the canvas, keeps the image and lays it out through the parameterless LoadImage, which
 * stores StretchRate and ImageRect. The frame setup and every coordinate getter read those two
 * values, so they are meaningful only after an image has been loaded. The constructor turns off
 * the canvas's own selection and listens for selection-group property messages, forwarding
 * creation and change as OnChangeSelection.
 */
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;

namespace ScanCanvas.ImageTrace {
    /// <summary>
    /// ImageTraceUtilsを使ったImageTrace機能
    /// </summary>
    public class ImageTraceView {
        /// <summary>
        /// EIT のカーソル名称
        /// </summary>
        public static class EITCursorNames {
            /// <summary>
            /// Add
            /// </summary>
            public static string AddCursor {
                get {
                    return "add_cursor";
                }
            }
            /// <summary>
            /// Delete
            /// </summary>
            public static string DeleteCursor {
                get {
                    return "delete_cursor";
                }
            }
            /// <summary>
            /// Eraser
            /// </summary>
            public static string EraserCursor {
                get {
                    return "eraser_cursor";
                }
            }
        }
        /// <summary>
        /// Managerインターフェイス
        /// </summary>
        private IManager manager;
        /// <summary>
        /// background image
        /// </summary>
        private IBackgroundImage backgroundImage;
        /// <summary>
        /// 画像の表⽰座標
        /// </summary>
        public Rect ImageRect {
            get; private set;
        }
        /// <summary>
        /// 画像の拡⼤率
        /// </summary>
        public double StretchRate {
            get; private set;
        }
        /// <summary>
        /// 選択範囲変更
        /// </summary>
        public event EventHandler OnChangeSelection;
        /// <summary>
        /// 画像に対する選択範囲の最小pixel
        /// </summary>
        public double MinPixelInSelection {
            get; private set;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="minPixelInSelection"></param>
        public ImageTraceView( IManager manager, double minPixelInSelection = 14 ) {
            // MinPixelInSelection, 14 by default, feeds GetMinRectInSelection together with the
            // image size and StretchRate whenever a frame is set up.
            this.manager = manager;
            this.MinPixelInSelection = minPixelInSelection;
            // The receiver is registered only for this message id and casts each message it gets
            // to SelectionGroupMessage_ChangeProperty.
            manager.MessageCenter.AddReceiver( SelectionGroupMessageReceiver, new int[] {
                1600
            } );
            // Canvas selection is switched off and the back colour is set to 0 for as long as the
            // view is used; nothing in this class restores them.
            manager.CanvasManager.CanvasSelect.EnableSelection = false;
            manager.CanvasManager.CanvasBack.BackColor = 0;
        }
        /// <summary>
        /// 選択要素が変更されたらアラート発⽕
        /// </summary>
        /// <param name="msg"></param>
        private void SelectionGroupMessageReceiver( SCMessageBase msg ) {
            var m = msg as SelectionGroupMessage_ChangeProperty;
            // Only Create and Change raise OnChangeSelection, with empty arguments; every other
            // operation is ignored.
            switch( m.Param ) {
                case ChangePropOperation.Create:
                case ChangePropOperation.Change:
                    this.OnChangeSelection?.Invoke( this, EventArgs.Empty );
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize() {
            manager.CanvasManager.CanvasBack.ClearImage();
        }
        /// <summary>
        /// 画像をキャンバスに貼る
        /// </summary>
        /// <param name="backgroundImage"></param>
        /// <param name="createInkCanvas"></param>
        public void LoadImage( IBackgroundImage backgroundImage, bool createInkCanvas ) {
            Initialize();
            this.backgroundImage = backgroundImage;
            // StretchRate and ImageRect are computed here, and the ink canvas and frame below
            // depend on them.
            LoadImage();
            if( createInkCanvas ) {
                // インキャンバスを新規作成した場合は選択範囲も新規に調整する
                manager.SelectionManager.Remove();
                ImageTraceUtils.CreateInkCanvas( manager, ImageRect.Left, ImageRect.Top, ImageRect.Width, ImageRect.Height );
            }
            // When a selection already exists and no ink canvas was created, the existing frame is
            // kept as it is.
            if( manager.SelectionManager.Count == 0 ) {
                ImageTraceUtils.CreateFreeFormForSelection( manager, ImageRect );
                // The minimum frame size comes from the image's pixel size and StretchRate, so it
                // follows how large the image is drawn.
                var minRectInSelection = ImageTraceUtils.GetMinRectInSelection( backgroundImage.Size, StretchRate, MinPixelInSelection );
                ImageTraceUtils.SetSelectionFrameForImageTrace( manager.SelectionManager.SelectionFrame, ImageRect, minRectInSelection );
            }
        }
        /// <summary>
        /// 選択枠をリセットする
        /// </summary>
        public void ResetFrame() {
            // Unlike LoadImage, this always discards the current selection and rebuilds the
            // default frame. It reads backgroundImage.Size, so an image must have been loaded
            // first.
            manager.SelectionManager.Remove();
            ImageTraceUtils.CreateFreeFormForSelection( manager, ImageRect );
            var minRectInSelection = ImageTraceUtils.GetMinRectInSelection( backgroundImage.Size, StretchRate, MinPixelInSelection );
            ImageTraceUtils.SetSelectionFrameForImageTrace( manager.SelectionManager.SelectionFrame, ImageRect, minRectInSelection );
        }
        /// <summary>
        /// 新規追加
        /// </summary>
        public void LoadImage() {
            // Without an image nothing is laid out, and StretchRate and ImageRect keep their
            // previous values.
            if( backgroundImage == null ) {
                return;
            }
            // StretchRate is computed first because the centred rectangle is sized from it.
            StretchRate = ImageTraceUtils.GetStrechRate( manager, backgroundImage );
            ImageRect = ImageTraceUtils.GetImagePosInCenterOfCanvas( manager, backgroundImage, StretchRate );
            ImageTraceUtils.DrawImage( manager, backgroundImage, ImageRect.Left, ImageRect.Top, ImageRect.Width, ImageRect.Height );
        }
        /// <summary>
        /// 選択範囲をキャンバス座標で取得する
        /// </summary>
        /// <returns></returns>
        public Rect GetSelectionFrameCoordinateOnCanvas() {
            return ImageTraceUtils.GetSelectionFrameCoordinateOnCanvas( manager );
        }
        /// <summary>
        /// 選択範囲を画像の左上を(0,0)とした座標で取得する
        /// </summary>
        /// <returns></returns>
        public Rect GetSelectionFrameCoordinateOnImage() {
            // Relies on ImageRect, so the result reflects the layout from the most recent
            // LoadImage.
            return ImageTraceUtils.GetSelectionFrameCoordinateOnImage( manager, ImageRect );
        }
        /// <summary>
        /// 選択範囲を画像の左上を(0,0)に変換し、画像のストレッチまで考慮した座標で取得する
        /// </summary>
        /// <returns></returns>
        public Rect GetSelectionFrameCoordinateOnOriginalImage() {
            return ImageTraceUtils.GetSelectionFrameCoordinateOnOriginalImage( manager, ImageRect, StretchRate );
        }
        /// <summary>
        /// 選択範囲の構成点を⽣画像座標で取得する
        /// </summary>
        /// <returns></returns>
        public IList<DoublePoint> GetSelectionFrameElementPoints() {
            // Uses the same ImageRect and StretchRate as
            // GetSelectionFrameCoordinateOnOriginalImage, so the points share its coordinate
            // space.
            return ImageTraceUtils.GetSelectionFrameElementPoints( manager, ImageRect, StretchRate );
        }
    }
}
