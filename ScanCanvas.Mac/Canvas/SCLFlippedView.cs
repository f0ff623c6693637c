/*
 * Provides flipped AppKit views whose y axis grows downward to match the engine's coordinates, and
 * decides which view receives a click. HitTest checks subviews from front to back and then asks
 * HitsSelf. A view with no background and HitsWithoutBackground false therefore lets the click
 * fall through to the views beneath it. Mouse button events go first to MouseDevice.Redirect, then
 * to the engine's MouseHandler, and reach AppKit's default handling only if both decline.
 * SCLMainView reports the canvas rectangle in its own coordinates, and SCLShapeView draws an
 * SKPath and hit-tests on its fill or on a widened band around its line.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ScanCanvas.InputDevices;
using SkiaSharp;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// Y軸が下向きの NSView（エンジンの座標と同じ向き）。キャンバスを載せるビュー、キャンバスの各層、図形の土台。
    /// マウスイベントは MouseHandler（エンジン側の受け手）に渡し、処理されなければ親ビューへ流れる。
    /// </summary>
    [Register("SCLFlippedView")]
    public class SCLFlippedView : NSView
    {
        public SCLFlippedView()
        {
        }

        public SCLFlippedView(CGRect frameRect) : base(frameRect)
        {
        }

        public SCLFlippedView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SCLFlippedView(NSCoder coder) : base(coder)
        {
        }

        /// <summary>
        /// Returning true puts the origin at the top-left, so Frame and Bounds values map directly
        /// to engine coordinates without flipping y.
        /// </summary>
        public override bool IsFlipped => true;

        /// <summary>
        /// このビューのマウスイベントを受けるエンジン側の処理。true を返すと処理済み（親へ流さない）
        /// </summary>
        internal Func<NSEvent, bool> MouseHandler { get; set; }

        /// <summary>
        /// 背景色（null: 背景なし。背景のない所はマウスを下の層へ通す）
        /// </summary>
        internal NSColor Background { get; set; }

        /// <summary>
        /// 背景がなくても自分の範囲でマウスを受けるか（キャンバスを載せるビュー）
        /// </summary>
        internal bool HitsWithoutBackground { get; set; } = true;

        public override void DrawRect(CGRect dirtyRect)
        {
            // With no background nothing is painted, so the view is transparent and lower layers
            // show through.
            if (Background != null)
            {
                Background.SetFill();
                NSBezierPath.FillRect(Bounds);
            }
        }

        public override NSView HitTest(CGPoint aPoint)
        {
            // A hidden view and all of its subviews are skipped, so hidden layers never take
            // clicks.
            if (Hidden)
            {
                return null;
            }
            // AppKit passes aPoint in the superview's coordinates. Converting it once here gives
            // the point that each subview's HitTest expects.
            var local = ConvertPointFromView(aPoint, Superview);
            var subviews = Subviews;
            // Starts at the last subview, which is drawn on top, so the topmost view under the
            // point wins.
            for (var i = subviews.Length - 1; i >= 0; i--)
            {
                var hit = subviews[i].HitTest(local);
                if (hit != null)
                {
                    return hit;
                }
            }
            return HitsSelf(local) ? this : null;
        }

        /// <summary>
        /// 自分の座標の点で自分自身がマウスを受けるか
        /// </summary>
        protected virtual bool HitsSelf(CGPoint point)
        {
            // Example: a layer with Background null and HitsWithoutBackground false returns false
            // even inside Bounds, so the click passes to the view beneath.
            return (Background != null || HitsWithoutBackground) && Bounds.Contains(point);
        }

        public override void MouseDown(NSEvent theEvent) => Handle(theEvent, base.MouseDown);

        public override void MouseDragged(NSEvent theEvent) => Handle(theEvent, base.MouseDragged);

        public override void MouseUp(NSEvent theEvent) => Handle(theEvent, base.MouseUp);

        public override void RightMouseDown(NSEvent theEvent) => Handle(theEvent, base.RightMouseDown);

        public override void RightMouseUp(NSEvent theEvent) => Handle(theEvent, base.RightMouseUp);

        private void Handle(NSEvent theEvent, Action<NSEvent> next)
        {
            // MouseDevice.Redirect gets the first look at the event. If it returns true, neither
            // MouseHandler nor the base class sees the event.
            if (MouseDevice.Redirect(this, theEvent))
            {
                return;
            }
            if (MouseHandler != null && MouseHandler(theEvent))
            {
                return;
            }
            // next is the base NSResponder method, which passes the event on to the next responder
            // in the chain.
            next(theEvent);
        }
    }

    /// <summary>
    /// 図形を載せるキャンバスのビュー。ViewSize はPDF出力の範囲
    /// </summary>
    [Register("SCLMainView")]
    public class SCLMainView : SCLFlippedView
    {
        public SCLMainView()
        {
        }

        public SCLMainView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public SCLMainView(NSCoder coder) : base(coder)
        {
        }

        internal ICanvasManager Owner { get; set; }

        /// <summary>
        /// キャンバス（マット）の範囲：このビューの座標の矩形と、SC単位の大きさ
        /// </summary>
        public ViewSize ViewSize
        {
            get
            {
                // Owner must be set before this is read. CanvasArea is converted from the
                // CanvasBack view's coordinates into this view's, while the size keeps
                // CanvasArea's own width and height.
                var area = Owner.CanvasBack.CanvasArea;
                var back = (CanvasBack)Owner.CanvasBack;
                var rect = ConvertRectFromView(area.ToCGRect(), back.View);
                return new ViewSize(rect, new CGSize(area.Width, area.Height));
            }
        }
    }

    public class ViewSize
    {
        public ViewSize(CGRect canvasRect, CGSize canvasSize)
        {
            CanvasRect = canvasRect;
            CanvasSize = canvasSize;
        }

        /// <summary>
        /// キャンバスのビュー上の矩形
        /// </summary>
        public CGRect CanvasRect { get; }

        /// <summary>
        /// キャンバスの大きさ（SC）
        /// </summary>
        public CGSize CanvasSize { get; }
    }

    /// <summary>
    /// キャンバスに置く図形（線・点・矩形）。位置は Frame の原点、形は原点からの SKPath。
    /// 塗りのある図形は内側、線だけの図形は線の近く（HitWidth）でマウスを受ける
    /// </summary>
    public class SCLShapeView : SCLFlippedView
    {
        public SCLShapeView()
        {
            // Shapes have no background, so with this set to false they take clicks only through
            // the path test in HitsSelf.
            HitsWithoutBackground = false;
        }

        public SKPath Path { get; set; } = new SKPath();

        public NSColor Fill { get; set; }

        public NSColor Stroke { get; set; }

        public double StrokeThickness { get; set; } = 1;

        public double[] StrokeDashArray { get; set; }

        /// <summary>
        /// 線の当たり判定の幅（画面のピクセル、0: 当たらない）
        /// </summary>
        public double HitWidth { get; set; }

        public object Tag { get; set; }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (Path == null || Path.IsEmpty)
            {
                return;
            }
            var path = Path.ToNSBezierPath();
            if (Fill != null)
            {
                Fill.SetFill();
                path.Fill();
            }
            if (Stroke != null && StrokeThickness > 0)
            {
                path.LineWidth = (nfloat)StrokeThickness;
                if (StrokeDashArray != null)
                {
                    // Dash lengths are multiples of the stroke width: a dash array {2, 1} with
                    // StrokeThickness 3 becomes 6 on, 3 off.
                    path.SetLineDash(Array.ConvertAll(StrokeDashArray, v => (nfloat)(v * StrokeThickness)), 0);
                }
                Stroke.SetStroke();
                path.Stroke();
            }
        }

        protected override bool HitsSelf(CGPoint point)
        {
            // A shape without a MouseHandler never takes hits, so shapes without a handler let
            // clicks pass to whatever lies under them.
            if (Path == null || MouseHandler == null)
            {
                return false;
            }
            float x = (float)point.X, y = (float)point.Y;
            // Only filled shapes are hit inside their area; an unfilled path is hit only near its
            // line, and only when HitWidth is above zero.
            if (Fill != null && Path.Contains(x, y))
            {
                return true;
            }
            if (HitWidth <= 0)
            {
                return false;
            }
            // Gives the size of one screen pixel in this view's units by converting a 1x1 size
            // from window coordinates (null). Abs keeps the value positive.
            var pixel = Math.Abs((double)ConvertSizeFromView(new CGSize(1, 1), null).Width);
            // The hit band is HitWidth pixels in view units but never thinner than the drawn
            // stroke. Example: HitWidth 6 with a pixel of 0.5 units gives 3, and a StrokeThickness
            // of 4 raises it to 4.
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = (float)Math.Max(HitWidth * pixel, StrokeThickness) })
            using (var outline = new SKPath())
            {
                // GetFillPath turns the stroked path into its outline, so Contains tests the band
                // around the line; a false return from GetFillPath counts as a miss.
                return paint.GetFillPath(Path, outline) && outline.Contains(x, y);
            }
        }
    }
}
