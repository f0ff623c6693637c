namespace ScanCanvas.Messages {
    /// <summary>
    /// テキスト編集モード終了メッセージ
    /// </summary>
    public class TextMessage_EndEditMode : TextMessage_Base {
        /// <summary>
        /// constructor
        /// </summary>
        public TextMessage_EndEditMode()
            : base( 901 ) {
        }
    }
    /// <summary>
    /// テキスト編集モード開始メッセージ
    /// </summary>
    public class TextMessage_BeginTextEdit : TextMessage_Base {
        /// <summary>
        /// constructor
        /// </summary>
        public TextMessage_BeginTextEdit()
            : base( 902 ) {
        }
    }
    /// <summary>
    /// テキスト編集終了
    /// </summary>
    public class TextMessage_EndTextEdit : TextMessage_Base {
        /// <summary>
        /// constructor
        /// </summary>
        public TextMessage_EndTextEdit()
            : base( 903 ) {
        }
    }
}
