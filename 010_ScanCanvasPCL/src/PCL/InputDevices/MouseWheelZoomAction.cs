/*
 * Builds zoom actions for a mouse-wheel step. Each action decides at construction whether zooming
 * is possible and what the target ScalePercent is, and afterwards reports through ScrollSize where
 * the view should scroll once the scale has changed. The three variants keep different anchors: a
 * given top-left point scaled with the canvas root size, whatever CanvasSettingOnZoom supplies, or
 * the canvas point under the mouse. The first two take their target from the owner's wheel-zoom
 * callback, while the mouse variant asks the configured modifier-key handlers.
 */
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using System;

namespace ScanCanvas.InputDevices {
    /// <summary>
    /// マウスホイールズーム情報
    /// </summary>
    public class MouseWheelZoomActionParam {
        /// <summary>
        /// プロパティ
        /// </summary>
        public bool CanZoom {
            get;
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public double ScalePercent {
            get;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="canZoom"></param>
        /// <param name="scalePercent"></param>
        public MouseWheelZoomActionParam( bool canZoom, double scalePercent ) {
            CanZoom = canZoom;
            ScalePercent = scalePercent;
        }
    }

    /// <summary>
    /// マウスホイールズームアクション
    /// </summary>
    public class MouseWheelLefTopZoomAction : MouseWheelZoomAction {
        /// <summary>
        /// canvas
        /// </summary>
        private ICanvasManager canvasManager;
        /// <summary>
        /// position
        /// </summary>
        private DoublePoint pos;
        /// <summary>
        /// prev size
        /// </summary>
        private double wh;

        /// <summary>
        /// プロパティ
        /// </summary>
        public double ScalePercent {
            get;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="canvasManager"></param>
        /// <param name="delta"></param>
        /// <param name="topLeft"></param>
        public MouseWheelLefTopZoomAction( ICanvasManager canvasManager, int delta, DoublePoint topLeft ) {
            this.canvasManager = canvasManager;
            pos = topLeft;
            // The owner's callback turns the wheel delta into CanZoom and the target percentage.
            MouseWheelZoomActionParam param = this.canvasManager.Owner.CalcWheelZoomByCallback( delta );
            CanZoom = param.CanZoom;
            ScalePercent = param.ScalePercent;
            // The canvas root area is stored now so that ScrollSize can compare the later area
            // against it.
            wh = canvasManager.CanvasRoot.Width * canvasManager.CanvasRoot.Height;
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public DoubleSize ScrollSize {
            get {
                // The square root of the area ratio gives the linear growth of the canvas, and the
                // stored top-left point is scaled by it. Example: 1000x500 at construction and
                // 2000x1000 now give sqrt(4) = 2, so (30, 40) becomes (60, 80). Until the size
                // changes, the factor is 1.
                double scale = Math.Sqrt( canvasManager.CanvasRoot.Width * canvasManager.CanvasRoot.Height / wh );
                return new DoubleSize( pos.X * scale, pos.Y * scale );
            }
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public bool CanZoom {
            get;
        }
        /// <summary>
        /// ズーム変更
        /// </summary>
        /// <returns></returns>
        public virtual bool ChangeScale() {
            // Changes nothing itself: returns true only when scrolling is enabled and the target
            // percentage differs from the current one.
            return canvasManager.ScrollEnabled && canvasManager.ScalePercent != ScalePercent;
        }
    }

    /// <summary>
    /// マウスホイールズームアクション
    /// </summary>
    public class MouseWheelCenterZoomAction : MouseWheelZoomAction {
        /// <summary>
        /// canvas
        /// </summary>
        private ICanvasManager canvasManager;
        /// <summary>
        /// zooming helper
        /// </summary>
        private CanvasSettingOnZoom zooming;
        /// <summary>
        /// プロパティ
        /// </summary>
        public double ScalePercent {
            get;
        }
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="canvasManager"></param>
        /// <param name="delta"></param>
        public MouseWheelCenterZoomAction( ICanvasManager canvasManager, int delta ) {
            this.canvasManager = canvasManager;
            MouseWheelZoomActionParam param = this.canvasManager.Owner.CalcWheelZoomByCallback( delta );
            CanZoom = param.CanZoom;
            ScalePercent = param.ScalePercent;
            // The helper is built at construction, and ScrollSize returns its value unchanged.
            zooming = new CanvasSettingOnZoom( canvasManager );
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public DoubleSize ScrollSize {
            get {
                return zooming.ScrollSize;
            }
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public bool CanZoom {
            get;
        }
        /// <summary>
        /// ズーム変更
        /// </summary>
        /// <returns></returns>
        public virtual bool ChangeScale() {
            return canvasManager.ScrollEnabled && canvasManager.ScalePercent != ScalePercent;
        }
    }

    /// <summary>
    /// マウスホイールズームアクション
    /// </summary>
    public class MouseWheelMouseZoomAction : MouseWheelZoomAction {
        /// <summary>
        /// canvas
        /// </summary>
        private ICanvasManager canvasManager;
        /// <summary>
        /// プロパティ
        /// </summary>
        public double ScalePercent {
            get;
        }
        /// <summary>
        /// マウス座標
        /// </summary>
        private DoublePoint mousePos;
        /// <summary>
        /// origin value
        /// </summary>
        private DoublePoint origin;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="canvasManager"></param>
        /// <param name="mousePos"></param>
        /// <param name="magnification"></param>
        public MouseWheelMouseZoomAction( ICanvasManager canvasManager, DoublePoint mousePos, double magnification ) {
            this.canvasManager = canvasManager;
            this.mousePos = mousePos;
            // Screen position of the mouse's canvas point at construction, kept as the reference
            // that ScrollSize compares against.
            origin = Global.NativeOperator.CanvasToScreen( canvasManager.Owner, mousePos.X, mousePos.Y );
            double scalePercent = 0;
            // Magnification is passed to the handlers in thousandths, truncated: 1.25 becomes
            // 1250.
            int magnificationIn = (int)( magnification * 1000.0 );
            double scaleValueIn = canvasManager.ScalePercent;
            // lSearchKey takes the values 1, 2, 4 and 8, so each pass sets exactly one of the four
            // modifier flags. Combinations without a handler are skipped, and the first handler
            // that returns a non-zero percentage wins.
            for( int lSearchKey = 1; lSearchKey < 16; lSearchKey <<= 1 ) {
                ModifierKeyCombination lKeys = new ModifierKeyCombination( ( lSearchKey & 1 ) > 0, ( lSearchKey & 2 ) > 0, ( lSearchKey & 4 ) > 0, ( lSearchKey & 8 ) > 0 );
                if( canvasManager.Owner.MouseWheelZoomConfig.Contains( lKeys ) ) {
                    scalePercent = canvasManager.Owner.MouseWheelZoomConfig.Invoke( lKeys, magnificationIn, scaleValueIn );
                }
                if( scalePercent != 0 ) {
                    break;
                }
            }
            // When no handler produced a scale, zooming is disabled and ScalePercent falls back to
            // 100.
            if( scalePercent == 0 ) {
                CanZoom = false;
                ScalePercent = 100;
                return;
            }
            MouseWheelZoomActionParam param = new MouseWheelZoomActionParam( true, scalePercent );
            CanZoom = param.CanZoom;
            ScalePercent = param.ScalePercent;
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public DoubleSize ScrollSize {
            get {
                // Finds where the same canvas point lands on screen now and adds that shift to the
                // current scroll position. Example: origin (100, 100), new screen position (150,
                // 120) and scroll (0, 0) give (50, 20).
                DoublePoint position = Global.NativeOperator.CanvasToScreen( canvasManager.Owner, mousePos.X, mousePos.Y );
                DoublePoint orgPos = canvasManager.ScrollView.Position;
                return new DoubleSize( orgPos.X + position.X - origin.X, orgPos.Y + position.Y - origin.Y );
            }
        }
        /// <summary>
        /// プロパティ
        /// </summary>
        public bool CanZoom {
            get;
        }
        /// <summary>
        /// ズーム変更
        /// </summary>
        /// <returns></returns>
        public virtual bool ChangeScale() {
            // CanZoom is not checked here; when no handler matched, the comparison is made against
            // the fallback of 100.
            return canvasManager.ScrollEnabled && canvasManager.ScalePercent != ScalePercent;
        }
    }
}
