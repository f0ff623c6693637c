/*
 * Base for tools that react to modifier keys. These tools always capture the mouse and never clear
 * a selection from a press outside it. While the tool is current, each modifier change refreshes
 * the cursor and calls ChangedModifierKeys.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Tool
{
    /// <summary>
    /// キーボードを使用するツールの基本クラス
    /// </summary>
    public abstract class ToolNeedKeyboardBase : ToolBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ToolNeedKeyboardBase(IToolManager owner) : base(owner, true)
        {
        }

        /// <summary>
        /// 範囲指定の左外でダウンした時に、選択を解除するか
        /// </summary>
        protected override bool GetCanClearSelection()
        {
            return false;
        }

        /// <summary>
        /// ModifierKeysが変更されたときに動作する
        /// </summary>
        protected virtual void ChangedModifierKeys()
        {
        }

        /// <summary>
        /// ツールが選択された時に呼ばれる
        /// </summary>
        public override void Begin()
        {
            base.Begin();
            // The cursor is refreshed first, so InputDeviceStatus already holds the new key bits
            // when subclasses react.
            Global.InputDevices.Keyboard.StartWatchModifierKeys(() =>
            {
                SetCursor();
                ChangedModifierKeys();
            });
        }

        /// <summary>
        /// ツールから切り替わる時に呼ばれる
        /// </summary>
        public override void End()
        {
            base.End();
            // Watching stops when another tool is chosen.
            Global.InputDevices.Keyboard.EndWatchModifierKeys();
        }
    }
}
