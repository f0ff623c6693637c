/*
 * Immutable event payloads: a count of arranged forms, a horizontal and vertical scroll offset
 * pair, a wheel delta added on top of the mouse arguments, and an empty marker for history
 * changes. Each value is set once in its constructor and read-only afterwards.
 */
using System;

namespace ScanCanvas.Structures
{
    public class ArrangeProcessedFormEventArgs : EventArgs
    {
        public int Count { get; private set; }
        public ArrangeProcessedFormEventArgs(int count) { Count = count; }
    }

    public class ScrollChangedEventArgs : EventArgs
    {
        public double HorizontalOffset { get; private set; }
        public double VerticalOffset { get; private set; }
        public ScrollChangedEventArgs(double horizontalOffset, double verticalOffset)
        {
            HorizontalOffset = horizontalOffset;
            VerticalOffset = verticalOffset;
        }
    }

    public class SCMouseWheelEventArgs : SCMouseEventArgs
    {
        public int Delta { get; private set; }
        public SCMouseWheelEventArgs(int delta) { Delta = delta; }
    }

    public class HistoryChangedEventArgs : EventArgs
    {
    }
}
