namespace ScanCanvas.InputDevices {
    /// <summary>
    /// 複合キーの情報
    /// </summary>
    public struct ModifierKeyCombination {
        /// <summary>
        /// Altキー
        /// </summary>
        public bool Alt {
            get;
            set;
        }
        /// <summary>
        /// Ctrlキー
        /// </summary>
        public bool Control {
            get;
            set;
        }
        /// <summary>
        /// Shiftキー
        /// </summary>
        public bool Shift {
            get;
            set;
        }
        /// <summary>
        /// Commandキー(Mac)
        /// </summary>
        public bool Command {
            get;
            set;
        }
        /// <summary>
        /// 指定キーで作成
        /// </summary>
        /// <param name="alt"></param>
        /// <param name="control"></param>
        /// <param name="shift"></param>
        /// <param name="command"></param>
        public ModifierKeyCombination( bool alt, bool control, bool shift, bool command = false ) {
            // As a struct, equality compares all four flags, so two combinations differing only in
            // Command are different dictionary keys.
            Alt = alt;
            Control = control;
            Shift = shift;
            // Command defaults to false, so callers using three arguments always get a combination
            // without Command.
            Command = command;
        }
        /// <summary>
        /// キーボードの状態から作成
        /// </summary>
        /// <param name="keyboard"></param>
        /// <returns></returns>
        public static ModifierKeyCombination Create( IKeyboardDevice keyboard ) {
            // This captures the keyboard state at the moment of the call; later key changes do not
            // update the result.
            return new ModifierKeyCombination( keyboard.Alt, keyboard.Control, keyboard.Shift, keyboard.Command );
        }
    }
}
