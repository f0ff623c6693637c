/*
 * Wraps an NSScrollView so the engine can scroll in its own terms: position, visible (physical)
 * size, content (virtual) size and clamped scroll calls. Every scroll goes through ScrollXY, which
 * clamps the target, moves the clip view and then calls NotifyScroll. NotifyScroll raises
 * ScrollChanged only when the origin has actually moved. Wheel events on the document view go to
 * OnScrollWheel, which first offers them to PreviewMouseWheel listeners. The document view resets
 * the cursor to the current tool's cursor on request and whenever the canvas context menu closes.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// キャンバスのスクロール（NSScrollView）。中身（DocumentView）が各層を重ねるグリッド
    /// </summary>
    public class ScrollViewerWrapper : IScrollViewerWrapper
    {
        /// <summary>
        /// Holds the origin last reported through ScrollChanged. It starts at (0,0), so a scroll
        /// that stays at the origin raises no event.
        /// </summary>
        private CGPoint mLastOrigin;

        public ICanvasManager Owner { get; set; }

        public NSScrollView ScrollView { get; private set; }

        public ScrollDocumentView DocumentView { get; private set; }

        /// <summary>
        /// キャンバスの右クリックメニューのデリゲート
        /// </summary>
        public NSMenuDelegate MenuDelegate { get; private set; }

        public bool Enabled
        {
            // Reads only the horizontal scroller; the setter keeps both scrollers in step.
            get { return ScrollView.HasHorizontalScroller; }
            set
            {
                ScrollView.HasHorizontalScroller = value;
                ScrollView.HasVerticalScroller = value;
            }
        }

        public event ScrollChangedEventHandler ScrollChanged;
        public event MouseWheelEventHandler PreviewMouseWheel;

        public ScrollViewerWrapper(NSScrollView scrollView)
        {
            ScrollView = scrollView;
            DocumentView = new ScrollDocumentView(this);
            ScrollView.DocumentView = DocumentView;
            MenuDelegate = new CanvasMenuDelegate(this);
        }

        internal bool OnScrollWheel(NSEvent e)
        {
            // DeltaY is scaled by 120 and rounded; a DeltaY of 0.5 gives 60.
            var args = new SCMouseWheelEventArgs((int)Math.Round((double)e.DeltaY * 120));
            PreviewMouseWheel?.Invoke(this, args);
            if (!args.Handled)
            {
                // The deltas are negated before being added to the origin, so a positive DeltaY
                // lowers the scroll position.
                ScrollDelta(-(double)e.DeltaX, -(double)e.DeltaY);
            }
            // Always returns true, so ScrollDocumentView never passes wheel events to its base
            // class, even when a listener handled them.
            return true;
        }

        private NSClipView Clip => ScrollView.ContentView;

        /// <summary>
        /// The clip view's bounds origin is the scroll offset in document coordinates.
        /// </summary>
        public DoublePoint Position => Clip.Bounds.Location.ToDoublePoint();

        public double PhysicalWidth => (double)ScrollView.Frame.Width;

        public double PhysicalHeight => (double)ScrollView.Frame.Height;

        /// <summary>
        /// Never smaller than the visible size, so the maximum offset computed in ScrollXY is never
        /// negative.
        /// </summary>
        public double VirtualWidth => Math.Max(PhysicalWidth, (double)DocumentView.Frame.Width);

        public double VirtualHeight => Math.Max(PhysicalHeight, (double)DocumentView.Frame.Height);

        public double PhysicalWorkAreaWidth => PhysicalWidth;

        public double PhysicalWorkAreaHeight => PhysicalHeight;

        public bool IsRulerInScrollArea => true;

        public void ScrollX(double x)
        {
            ScrollXY(x, Position.Y);
        }

        public void ScrollY(double y)
        {
            ScrollXY(Position.X, y);
        }

        /// <summary>
        /// 中身の範囲に収めてスクロール
        /// </summary>
        public void ScrollXY(double x, double y)
        {
            // Clamps the target into [0, Virtual - Physical]. Example: with VirtualWidth 1000 and
            // PhysicalWidth 400, x = 700 becomes 600 and x = -5 becomes 0.
            x = Math.Max(0, Math.Min(x, VirtualWidth - PhysicalWidth));
            y = Math.Max(0, Math.Min(y, VirtualHeight - PhysicalHeight));
            Clip.ScrollToPoint(new CGPoint(x, y));
            NotifyScroll();
        }

        public void ScrollDelta(double dx, double dy)
        {
            ScrollXY(Position.X + dx, Position.Y + dy);
        }

        public void ScrollToCenter(double dx, double dy)
        {
            // Centers the content, then shifts it by dx and dy; ScrollXY still clamps the result.
            ScrollXY((VirtualWidth - PhysicalWidth) / 2 + dx, (VirtualHeight - PhysicalHeight) / 2 + dy);
        }

        internal void NotifyScroll()
        {
            var origin = Clip.Bounds.Location;
            // Comparing against the last origin suppresses duplicate events when a clamped scroll
            // leaves the position unchanged.
            if (origin != mLastOrigin)
            {
                mLastOrigin = origin;
                ScrollChanged?.Invoke(this, new ScrollChangedEventArgs((double)origin.X, (double)origin.Y));
            }
        }

        public void ToolModeChanged()
        {
            DocumentView.ForceUpdateCursor();
        }

        /// <summary>
        /// キャンバスの右クリックメニュー：閉じたらキャンバスのカーソルを戻す
        /// </summary>
        class CanvasMenuDelegate : NSMenuDelegate
        {
            private readonly ScrollViewerWrapper mOwner;

            public CanvasMenuDelegate(ScrollViewerWrapper owner)
            {
                mOwner = owner;
            }

            public override void MenuDidClose(NSMenu menu)
            {
                // Runs after any context menu using this delegate closes, putting back the tool
                // cursor that the menu replaced.
                mOwner.DocumentView.ForceUpdateCursor();
            }
        }
    }

    /// <summary>
    /// スクロールの中身（グリッドのビュー）
    /// </summary>
    public class ScrollDocumentView : SCLFlippedView
    {
        private readonly ScrollViewerWrapper mOwner;

        public ScrollDocumentView(ScrollViewerWrapper owner)
        {
            mOwner = owner;
        }

        public override void ScrollWheel(NSEvent theEvent)
        {
            if (!mOwner.OnScrollWheel(theEvent))
            {
                base.ScrollWheel(theEvent);
            }
        }

        /// <summary>
        /// 今のツールのカーソルを付け直す
        /// </summary>
        public void ForceUpdateCursor()
        {
            // If any link in the owner chain is missing, or no tool is active, the cursor is left
            // as it is.
            var tool = mOwner.Owner?.Owner?.ToolManager?.Current;
            if (tool != null)
            {
                // Looks up the cursor by tool name plus "_0". If none is found, or the result is
                // not an NSCursor, the arrow cursor is used.
                var cursor = Global.InputDevices.Mouse.UserCursor.GetCursor(tool.Name + "_0") as NSCursor;
                (cursor ?? NSCursor.ArrowCursor).Set();
            }
        }
    }
}
