/*
 * Defines the text message base, which passes 0 as the payload with the Normal type, and the
 * message for BEGIN_EDIT_MODE, id 900.
 */
namespace ScanCanvas.Messages
{
    /// <summary>
    /// テキストのメッセージの抽象クラス
    /// </summary>
    public class TextMessage_Base
        : SCMessageNotify
    {
        protected TextMessage_Base(int id)
            : base(id, 0, MessageType.Normal)
        {
        }
    }

    /// <summary>
    /// テキスト編集モードに変更開始
    /// </summary>
    public class TextMessage_BeginEditMode
        : TextMessage_Base
    {
        public TextMessage_BeginEditMode()
            : base(TextMessage.BEGIN_EDIT_MODE)
        {
        }
    }
}
