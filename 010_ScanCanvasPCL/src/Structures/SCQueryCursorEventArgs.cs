namespace ScanCanvas.Structures
{
    using System;
    using ScanCanvas.Geometry;
    using ScanCanvas.InputDevices;

    /// <summary>
    /// SCQueryCursorイベントのデータです。
    /// </summary>
    public class SCQueryCursorEventArgs : EventArgs
    {
        /// <summary>
        /// Per-axis tolerance used by CheckAt.
        /// </summary>
        protected const int MARGIN = 10; 

        /// <summary>
        /// 表示するカーソルを取得および設定します。
        /// </summary>
        public CursorTypes Cursor { get; set; }

        /// <summary>
        /// マウスの位置を定義したものを取得します。
        /// </summary>
        public DoublePoint MousePos { get; set; }

        /// <summary>
        /// 図形エレメント（選択枠線エレメントなど）の大きさを取得します。
        /// </summary>
        public Rect ShapeBounds { get; set; }

        /// <summary>
        /// マウスの位置が特定の場所の近くにあるかどうかを取得します。
        /// </summary>
        /// <param name="x">図形エレメントに対する相対的な X 座標</param>
        /// <param name="y">図形エレメントに対する相対的な Y 座標</param>
        /// <returns>マウスの位置が特定の場所の近くにある場合は true; それ以外の場合は false。</returns>
        public bool CheckAt(double x, double y)
        {
            double dx = System.Math.Abs(this.MousePos.X - x);
            double dy = System.Math.Abs(this.MousePos.Y - y);

            // Each axis is tested on its own with a strict comparison, so the hit area is a
            // square. For example, mouse (15, 20) and target (10, 12) give dx 5 and dy 8, both
            // under 10, so the result is true.
            return 
                    (dx < MARGIN)
                && (dy < MARGIN);
        }
    }
}
