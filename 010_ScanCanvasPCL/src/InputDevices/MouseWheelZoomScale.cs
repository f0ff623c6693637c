namespace ScanCanvas.InputDevices {
    /// <summary>
    /// マウスホイールズーム処理のパラメータクラス
    /// </summary>
    public class MouseWheelZoomScale : IMouseWheelZoomScale {
        #region Property
        /// <summary>
        /// スケールを取得する
        /// </summary>
        public double Scale { get; }
        #endregion
        #region Alphabetical
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="scale"></param>
        public MouseWheelZoomScale( double scale ) {
            Scale = scale;
        }
        /// <summary>
        /// スケール取得
        /// </summary>
        /// <param name="delta"></param>
        /// <param name="scale"></param>
        /// <returns></returns>
        public double GetScale( int delta, double scale ) {
            // The change is linear in delta. With scale 100, delta 120 and Scale 0.1, the result
            // is 112. A negative delta zooms out, and no clamping happens here.
            return scale + delta * Scale;
        }
        #endregion
    }
}
