namespace ScanCanvas.Figure
{
    /// <summary>
    /// ImageTraceを適用する際のパラメータを格納するクラス
    /// </summary>
    public class FreeFormImageTraceParams
    {
        /// <summary>
        /// 塗りつぶし色を取得または設定します
        /// </summary>
        public long FillColor { get; set; }

        /// <summary>
        /// 塗りつぶし色を有効にするかどうかを取得または設定します
        /// </summary>
        public bool UseFillColor { get; set; }

        /// <summary>
        /// 線色を取得または設定します
        /// </summary>
        public long StrokeColor { get; set; }

        /// <summary>
        /// 線色を有効にするかどうかを取得または設定します
        /// </summary>
        public bool UseStrokeColor { get; set; }

        /// <summary>
        /// 初期値：1
        /// 線の幅を取得または設定します
        /// </summary>
        public int StrokeThickness { get; set; } = 1;

        /// <summary>
        /// 線幅を有効にするかどうかを取得または設定します
        /// </summary>
        public bool UseStrokeThickness { get; set; }
    }
}
