/*
 * Adapts a WPF ScrollViewer to IScrollViewerWrapper. It re-raises the viewer's scroll and preview
 * wheel events as the library's own event types, reports offsets and sizes, and scrolls by
 * absolute, relative or centred positions. Owner can be assigned after construction, because the
 * wheel handler tolerates it being null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    public class ScrollViewerWrapper : IScrollViewerWrapper
    {
        public ICanvasManager Owner { get; set; }
        public ScrollViewer ScrollViewer { get; private set; }
        public bool Enabled
        {
            get
            {
                // Only the horizontal bar is checked; the setter always switches both bars
                // together.
                return ScrollViewer.HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled;
            }
            set
            {
                if (value)
                {
                    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                    ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
        }
        public event Structures.ScrollChangedEventHandler ScrollChanged;
        public event Structures.MouseWheelEventHandler PreviewMouseWheel;

        public ScrollViewerWrapper(ScrollViewer viewer)
        {
            this.ScrollViewer = viewer;
            this.ScrollViewer.ScrollChanged += ScrollViewerScrollChanged;
            this.ScrollViewer.PreviewMouseWheel += ScrollViewerPreviewMouseWheel;
        }

        private void ScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var args = new SCMouseWheelEventArgs(e.Delta);
            InputDevices.MouseDevice.SetMouseArgsProperties(Owner?.Owner, args, ScrollViewer, e);
            PreviewMouseWheel?.Invoke(this, args);
            // Handled is copied back from the subscribers, so a handler can stop the viewer's own
            // wheel scrolling.
            e.Handled = args.Handled;
        }

        private void ScrollViewerScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            ScrollChanged?.Invoke(this, new Structures.ScrollChangedEventArgs(e.HorizontalOffset, e.VerticalOffset));
        }

        public DoublePoint Position
        {
            get
            {
                return new DoublePoint(ScrollViewer.HorizontalOffset, ScrollViewer.VerticalOffset);
            }
        }

        public double PhysicalWidth
        {
            get
            {
                return ScrollViewer.ActualWidth;
            }
        }

        public double PhysicalHeight
        {
            get
            {
                return ScrollViewer.ActualHeight;
            }
        }

        public double VirtualWidth
        {
            get
            {
                // Full content extent: an 800-wide viewer with 400 scrollable width reports 1200.
                return PhysicalWidth + ScrollViewer.ScrollableWidth;
            }
        }

        public double VirtualHeight
        {
            get
            {
                return PhysicalHeight + ScrollViewer.ScrollableHeight;
            }
        }

        public double PhysicalWorkAreaWidth
        {
            get
            {
                var ret = PhysicalWidth;
                // A vertical bar appears only when vertical scrolling is possible, and it takes
                // width from the visible area. So 800 wide with a 17-pixel system bar leaves 783.
                if (ScrollViewer.ScrollableHeight > 0)
                {
                    ret -= SystemParameters.VerticalScrollBarWidth;
                }
                return ret;
            }
        }

        public double PhysicalWorkAreaHeight
        {
            get
            {
                var ret = PhysicalHeight;
                // The horizontal bar likewise takes height when horizontal scrolling is possible.
                if (ScrollViewer.ScrollableWidth > 0)
                {
                    ret -= SystemParameters.HorizontalScrollBarHeight;
                }
                return ret;
            }
        }

        public void ScrollX(double x)
        {
            ScrollViewer.ScrollToHorizontalOffset(x);
        }

        public void ScrollXY(double x, double y)
        {
            ScrollX(x);
            ScrollY(y);
        }

        public void ScrollY(double y)
        {
            ScrollViewer.ScrollToVerticalOffset(y);
        }

        public void ScrollDelta(double dx, double dy)
        {
            // Relative scroll built on the current offsets; each axis goes through ScrollX and
            // ScrollY separately.
            ScrollX(ScrollViewer.HorizontalOffset + dx);
            ScrollY(ScrollViewer.VerticalOffset + dy);
        }

        public void ScrollToCenter(double dx, double dy)
        {
            // dx and dy are offsets from the middle of the scroll range. With 400 × 200 scrollable
            // and dx = 10, dy = 0, it scrolls to (210, 100).
            ScrollXY(ScrollViewer.ScrollableWidth / 2 + dx, ScrollViewer.ScrollableHeight / 2 + dy);
        }

        public bool IsRulerInScrollArea
        {
            // Always true for this wrapper.
            get { return true; }
        }

        /// <summary>
        /// A tool mode change needs no action here.
        /// </summary>
        public void ToolModeChanged()
        {
        }
    }
}
