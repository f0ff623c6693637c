/*
 * Holds the display state of one frame part as plain values and raises PropertyChanged on each
 * set, which PathBinding turns into updates of a WPF Path. Mouse events from the Path arrive
 * through the internal On methods and are raised again as this class's own events, so listeners
 * attach here rather than to the Path. Colours are packed ARGB longs, turned into brushes only
 * when applied.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ScanCanvas.Vm
{
    /// <summary>
    /// 選択枠の部品(WPFのPath)の表示内容。PathBinding.Bind で Path と結び付ける
    /// </summary>
    public class PathVm : INotifyPropertyChanged
    {
        private System.Windows.Media.Geometry data;
        private long fill;
        private long stroke;
        private double strokeThickness;
        private bool transparency;
        private bool snapsToDevicePixels;
        /// <summary>
        /// New parts start visible and hit-testable. Fill and stroke start at 0, which as ARGB is
        /// fully transparent.
        /// </summary>
        private bool isVisible = true;
        private bool isHitTestVisible = true;
        private int zIndex;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised with the Path as sender, because the relay methods pass the original sender on.
        /// </summary>
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseButtonEventHandler MouseRightButtonDown;
        public event MouseButtonEventHandler MouseRightButtonUp;

        public System.Windows.Media.Geometry Data { get { return data; } set { Set(ref data, value); } }

        /// <summary>
        /// 塗りの色(ARGB)。Transparency のときは塗らない
        /// </summary>
        public long Fill { get { return fill; } set { Set(ref fill, value); } }

        public long Stroke { get { return stroke; } set { Set(ref stroke, value); } }

        public double StrokeThickness { get { return strokeThickness; } set { Set(ref strokeThickness, value); } }

        /// <summary>
        /// マウスに反応させたい線の太さの広がり(WPFのPathは線を一本しか持たないので PathBinding は映さない)
        /// </summary>
        public double StrokeThicknessExpand { get; set; }

        /// <summary>
        /// 内側を塗らない(線だけがマウスに反応する)
        /// </summary>
        public bool Transparency { get { return transparency; } set { Set(ref transparency, value); } }

        public bool SnapsToDevicePixels { get { return snapsToDevicePixels; } set { Set(ref snapsToDevicePixels, value); } }

        public virtual bool IsVisible { get { return isVisible; } set { Set(ref isVisible, value); } }

        public bool IsHitTestVisible { get { return isHitTestVisible; } set { Set(ref isHitTestVisible, value); } }

        public int ZIndex { get { return zIndex; } set { Set(ref zIndex, value); } }

        /// <summary>
        /// Both shape setters replace Data with a new geometry and raise one Data change. Width and
        /// height must not be negative, because Rect rejects negative sizes.
        /// </summary>
        public void SetEllipseData(double x, double y, double width, double height)
        {
            Data = new EllipseGeometry(new Rect(x, y, width, height));
        }

        public void SetRectangleData(double x, double y, double width, double height)
        {
            Data = new RectangleGeometry(new Rect(x, y, width, height));
        }

        /// <summary>
        /// Notifies even when the value is unchanged, so setting the same value still makes
        /// PathBinding re-apply everything. CallerMemberName supplies the name: setting Fill raises
        /// "Fill".
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Each relay raises the event again with the same sender and arguments, and does nothing
        /// when no one listens.
        /// </summary>
        internal void OnMouseEnter(object sender, MouseEventArgs e) { MouseEnter?.Invoke(sender, e); }
        internal void OnMouseLeave(object sender, MouseEventArgs e) { MouseLeave?.Invoke(sender, e); }
        internal void OnMouseMove(object sender, MouseEventArgs e) { MouseMove?.Invoke(sender, e); }
        internal void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) { MouseLeftButtonDown?.Invoke(sender, e); }
        internal void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) { MouseLeftButtonUp?.Invoke(sender, e); }
        internal void OnMouseRightButtonDown(object sender, MouseButtonEventArgs e) { MouseRightButtonDown?.Invoke(sender, e); }
        internal void OnMouseRightButtonUp(object sender, MouseButtonEventArgs e) { MouseRightButtonUp?.Invoke(sender, e); }
    }
}
