using ScanCanvas.Structures;
using System.Collections.Generic;

namespace ScanCanvas.InputDevices {
    /// <summary>
    /// マウスホイールズームの設定
    /// </summary>
    public class MouseWheelZoomConfig {
        #region Member
        /// <summary>
        /// manager
        /// </summary>
        private IManager manager;
        /// <summary>
        /// callback table
        /// </summary>
        private Dictionary<ModifierKeyCombination, IMouseWheelZoomScale> mWheelZoomCallbacks = new Dictionary<ModifierKeyCombination, IMouseWheelZoomScale>();
        /// <summary>
        /// Zoom origin
        /// </summary>
        public ZoomOrigin ZoomOrigin {
            get; set;
        }
        #endregion
        #region Alphabetical
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="manager"></param>
        public MouseWheelZoomConfig( IManager manager ) {
            this.manager = manager;
        }
        /// <summary>
        /// キー登録
        /// </summary>
        /// <param name="modifierKeys"></param>
        /// <param name="callback"></param>
        public void Register( ModifierKeyCombination modifierKeys, IMouseWheelZoomScale callback ) {
            // Registering an existing combination replaces its callback.
            mWheelZoomCallbacks[modifierKeys] = callback;
        }
        /// <summary>
        /// キーから登録解除
        /// </summary>
        /// <param name="modifierKeys"></param>
        public void Unregister( ModifierKeyCombination modifierKeys ) {
            // Removing a combination that is not registered leaves the table unchanged.
            mWheelZoomCallbacks.Remove( modifierKeys );
        }
        /// <summary>
        /// 登録をすべて解除する
        /// </summary>
        public void Clear() {
            mWheelZoomCallbacks.Clear();
        }
        /// <summary>
        /// マウスホイールズームを実施可能なModifierKeyの一覧を取得
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ModifierKeyCombination> GetRegisteredModifierKey() {
            // This returns the dictionary's live key view, so it reflects later registrations.
            // Registering or clearing while it is being enumerated throws.
            return mWheelZoomCallbacks.Keys;
        }
        /// <summary>
        /// ModifierKeyが登録されているか？
        /// </summary>
        /// <param name="modifierKey"></param>
        /// <returns></returns>
        public bool Contains( ModifierKeyCombination modifierKey ) {
            return mWheelZoomCallbacks.ContainsKey( modifierKey );
        }
        /// <summary>
        /// ModifierKeyに登録されたズーム処理を取得
        /// </summary>
        /// <param name="modifierKey"></param>
        /// <returns></returns>
        public IMouseWheelZoomScale GetMouseWheelZoomScale( ModifierKeyCombination modifierKey ) {
            // This throws KeyNotFoundException for an unregistered combination, so check Contains
            // first.
            return mWheelZoomCallbacks[modifierKey];
        }

        /// <summary>
        /// Invokes the mouse wheel zoom.
        /// </summary>
        /// <param name="modifierKeys">The modifier keys.</param>
        /// <param name="delta">The delta.</param>
        /// <param name="scalePercent"></param>
        /// <returns></returns>
        public double Invoke( ModifierKeyCombination modifierKeys, int delta, double scalePercent ) {
            // An unregistered combination throws KeyNotFoundException here.
            double result = mWheelZoomCallbacks[modifierKeys].GetScale( delta, scalePercent );
            // The callback's result is clamped to the canvas limits. With min 10 and max 800, a
            // result of 850 becomes 800 and a result of 5 becomes 10. If min exceeds max, max wins
            // because it is applied last.
            double min = manager.CanvasManager.MinScalePercent;
            double max = manager.CanvasManager.MaxScalePercent;
            if( result < min ) {
                result = min;
            }
            if( result > max ) {
                result = max;
            }
            return result;
        }
        #endregion

    }
}
