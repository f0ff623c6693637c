namespace ScanCanvas
{
    using ScanCanvas.Structures;

    public interface IScrollViewerWrapper
    {
        ICanvasManager Owner { get; set; }

        /// <summary>
        /// ScrollViewer を導入・設定
        /// スクロールバーを付ける
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// 実寸のスクロール位置を返す
        /// </summary>
        DoublePoint Position { get; }

        /// <summary>
        /// 実寸の幅
        /// </summary>
        double PhysicalWidth { get; }
        /// <summary>
        /// 実寸の高さ
        /// </summary>
        double PhysicalHeight { get; }

        /// <summary>
        /// 仮想キャンバスの幅
        /// </summary>
        double VirtualWidth { get; }
        /// <summary>
        /// 仮想キャンバスの高さ
        /// </summary>
        double VirtualHeight { get; }

        /// <summary>
        /// 実寸の画面表示領域の幅
        /// </summary>
        double PhysicalWorkAreaWidth { get; }

        /// <summary>
        /// 実寸の画面表示領域の高さ
        /// </summary>
        double PhysicalWorkAreaHeight { get; }

        /// <summary>
        /// ルーラーがスクロール領域かどうかを調べます。
        /// </summary>
        bool IsRulerInScrollArea { get; }

        /// <summary>
        /// ScrollX, ScrollY and ScrollXY take positions, while ScrollDelta takes offsets.
        /// </summary>
        void ScrollX(double x);
        void ScrollY(double x);
        void ScrollXY(double x, double y);
        void ScrollDelta(double dx, double dy);
        /// <summary>
        /// Takes dx and dy like ScrollDelta, but centers the view.
        /// </summary>
        void ScrollToCenter(double dx, double dy);

        /// <summary>
        /// Raised when the scroll position changes. PreviewMouseWheel exposes wheel input to
        /// callers.
        /// </summary>
        event ScrollChangedEventHandler ScrollChanged;
        event MouseWheelEventHandler PreviewMouseWheel;

        /// <summary>
        /// Called when the tool mode changes, so scrolling behaviour can follow the new mode.
        /// </summary>
        void ToolModeChanged();
    }
}
