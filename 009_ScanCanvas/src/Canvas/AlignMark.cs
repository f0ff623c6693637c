/*
 * Draws alignment marks onto a dedicated overlay panel. It paints a white rectangle over each area
 * in the owner's AlignMarkAreas, then draws four mark-brush rectangles at the corners of the
 * canvas area, inset by the AlignMarkInfo offsets. Changing Visible either draws or clears.
 * ActuallyVisible also suppresses the marks for two canvas mat types. SetCanvas must run before
 * Draw or Clear, because both use the panel it stores.
 */
using ScanCanvas.Geometry;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScanCanvas.Canvas
{
    /// <summary>
    /// アライメントマーク
    /// </summary>
    public class AlignMark
    {
        private CanvasBack mBack;
        private PanelWrapper mCanvasAlignMark;
        private DrawingBrush mMark;
        private bool mVisible;

        /// <summary>
        /// 表示・非表示
        /// </summary>
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                // The setter acts only on a real change. Setting true on a suppressed mat type
                // clears instead of drawing, because the choice uses ActuallyVisible.
                if (mVisible != value)
                {
                    mVisible = value;
                    if (ActuallyVisible) { Draw(); }
                    else { Clear(); }
                }
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="back">使用キャンバス背景</param>
        public AlignMark(CanvasBack back)
        {
            mBack = back;
            // The brush is read from a XAML resource with an "as" cast, so anything other than a
            // DrawingBrush leaves mMark null and makes Draw return early.
            mMark = Util.GetBrushFromXaml("Resources/AlignMark.xaml", "AlignMark") as DrawingBrush;
        }

        /// <summary>
        /// 使用キャンバスセット
        /// </summary>
        /// <param name="canvas">キャンバス</param>
        public void SetCanvas(PanelWrapper canvas)
        {
            mCanvasAlignMark = canvas;
            // Turning off hit testing lets mouse input pass through the mark overlay to the
            // elements beneath it.
            mCanvasAlignMark.Container.IsHitTestVisible = false;
        }

        /// <summary>
        /// 全消去
        /// </summary>
        public void Clear()
        {
            mCanvasAlignMark.Container.Children.Clear();
        }

        /// <summary>
        /// 描画
        /// </summary>
        public void Draw()
        {
            // Draw only adds shapes; it removes nothing that is already on the panel.
            if (mBack.WorkArea == null || mMark == null) { return; }
            if (!ActuallyVisible) { return; }

            Structures.Rect rcCanvas = mBack.CanvasArea;
            // Corner coordinates: with canvas Left=0, Right=1000, AlignMarkInfo.Left=10, Right=10,
            // Width=20, the near x is 10 and the far x is 1000-10-20=970, so the far mark ends 10
            // units inside the right edge. The y values follow the same pattern with Top, Bottom
            // and Height.
            double nRight = rcCanvas.Left + AlignMarkInfo.Left;
            double nLeft = rcCanvas.Right - AlignMarkInfo.Right - AlignMarkInfo.Width;
            double nBottom = rcCanvas.Top + AlignMarkInfo.Top;
            double nTop = rcCanvas.Bottom - AlignMarkInfo.Bottom - AlignMarkInfo.Height;
            foreach (var area in mBack.Owner.AlignMarkAreas)
            {
                Rectangle rc = new Rectangle();
                rc.Width = area.Width;
                rc.Height = area.Height;
                rc.Fill = Brushes.White;
                // The area coordinates are shifted by the back's margin, so they are relative to
                // the work area rather than to the panel origin.
                mCanvasAlignMark.AddShape(rc, area.X + mBack.Margin.W, area.Y + mBack.Margin.H);
            }
            // The four corners are visited in this order: (near x, near y), (far x, near y), (far
            // x, far y), (near x, far y).
            foreach (var pt in new Structures.DoublePoint[] {
                new Structures.DoublePoint(nRight, nBottom),
                new Structures.DoublePoint(nLeft, nBottom),
                new Structures.DoublePoint(nLeft, nTop),
                new Structures.DoublePoint(nRight, nTop) })
            {
                Rectangle rc = new Rectangle();
                rc.Width = AlignMarkInfo.Width;
                rc.Height = AlignMarkInfo.Height;
                rc.Fill = mMark;
                mCanvasAlignMark.AddShape(rc, pt.X, pt.Y);
            }
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        public bool ActuallyVisible
        {
            get
            {
                return Visible && (mBack.Type != CanvasMatType.NEW_FCM_BOTTOM_OR_COVER)
                    && (mBack.Type != CanvasMatType.NEW_FCM_TOP_OR_SEAL);
            }
        }
    }
}
