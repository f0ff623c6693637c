/*
 * Keeps a table from each drag condition to the modifier keys it needs, and checks that table
 * against the live keyboard state in Global.InputDevices.Keyboard. Register fills or replaces an
 * entry, IsMatch reads it, and Clear empties the table. A match needs every registered key to be
 * held; extra keys held do not stop a match, and the Command key is not checked.
 */
using System.Collections.Generic;

namespace ScanCanvas.InputDevices {
    /// <summary>
    /// ドラッグ操作のキー設定
    /// </summary>
    public class ModifierKeyDragConfig {
        /// <summary>
        /// callback table
        /// </summary>
        private Dictionary<DragCondition, ModifierKeyCombination> dragKeyConditions = new Dictionary<DragCondition, ModifierKeyCombination>();
        /// <summary>
        /// キー登録
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="alt"></param>
        /// <param name="control"></param>
        /// <param name="shift"></param>
        public void Register( DragCondition condition, bool alt, bool control, bool shift ) {
            // This overload leaves Command false.
            Register( condition, new ModifierKeyCombination( alt, control, shift ) );
        }
        /// <summary>
        /// キー登録
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="keyCombination"></param>
        public void Register( DragCondition condition, ModifierKeyCombination keyCombination ) {
            // The indexer replaces any combination already registered for the condition.
            dragKeyConditions[condition] = keyCombination;
        }

        /// <summary>
        /// 指定ドラッグタイプのキー状態が一致するか？
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public bool IsMatch( DragCondition condition ) {
            // A condition that has never been registered, or was removed by Clear, never matches.
            if( !dragKeyConditions.ContainsKey( condition ) ) {
                return false;
            }
            return Pressed( dragKeyConditions[condition] );
        }

        /// <summary>
        /// 登録をすべて解除する
        /// </summary>
        public void Clear() {
            dragKeyConditions.Clear();
        }

        /// <summary>
        /// 条件で押されているか？
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        private static bool Pressed( ModifierKeyCombination keys ) {
            // Only keys set in the combination are checked; e.g. a Control-only entry matches
            // while Ctrl+Shift is held, and an entry with no keys set always matches.
            if( keys.Alt && !Global.InputDevices.Keyboard.Alt ) {
                return false;
            }
            if( keys.Control && !Global.InputDevices.Keyboard.Control ) {
                return false;
            }
            return !keys.Shift || Global.InputDevices.Keyboard.Shift;
        }

        /// <summary>
        /// 条件でちょうど押されているか？
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        private static bool ExactlyPressed( ModifierKeyCombination keys ) {
            // Requires Alt, Control and Shift to equal the keyboard state exactly, so an extra
            // held key fails; Command is not compared.
            return keys.Alt == Global.InputDevices.Keyboard.Alt && keys.Control == Global.InputDevices.Keyboard.Control && keys.Shift == Global.InputDevices.Keyboard.Shift;
        }
    }
}
