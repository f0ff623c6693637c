/*
 * Carries a figure's drawing settings: stroke color and thickness, pierce size, fill color and pen
 * style. A Pen is built either blank through the constructor or filled from the shared defaults
 * held by FreeFormCommonSetting.Instance.
 */
namespace ScanCanvas.Figure {
    /// <summary>
    /// フィギュアの共通設定
    /// </summary>
    public class Pen {
        /// <summary>
        /// Sets the colors and thickness to zero; PierceSize stays 0 and PenStyle keeps its type's
        /// default value.
        /// </summary>
        public Pen() {
            this.StrokeColor = 0;
            this.StrokeThickness = 0;
            this.FillColor = 0;
        }

        /// <summary>
        /// デフォルトの共通設定を反映して生成
        /// </summary>
        /// <returns>デフォルト設定を反映したPen</returns>
        public static Pen CreateByDefaultSetting() {
            // Each value is read from the shared settings' Pen once, when this is called, so later
            // assignments to those shared properties do not change the returned Pen.
            return new Pen() {
                StrokeColor = FreeFormCommonSetting.Instance.Pen.StrokeColor,
                StrokeThickness = FreeFormCommonSetting.Instance.Pen.StrokeThickness,
                PierceSize = FreeFormCommonSetting.Instance.Pen.PierceSize,
                FillColor = FreeFormCommonSetting.Instance.Pen.FillColor,
                PenStyle = FreeFormCommonSetting.Instance.Pen.PenStyle
            };
        }

        /// <summary>
        /// 線の色
        /// </summary>
        public long StrokeColor { get; set; }

        /// <summary>
        /// 線の太さ
        /// </summary>
        public int StrokeThickness { get; set; }

        /// <summary>
        /// ピアスのサイズ
        /// </summary>
        public int PierceSize { get; set; }

        /// <summary>
        /// 塗りつぶし色
        /// </summary>
        public long FillColor { get; set; }

        /// <summary>
        /// 線のスタイル
        /// </summary>
        public PenStyle PenStyle { get; set; }
    }
}
