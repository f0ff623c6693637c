/*
 * Gives ScanCanvas message numbers local names, both as an enum for the receiver and as int
 * constants.
 */
using ScanCanvas.Messages;

namespace RenveLor.Core.CanvasDrawMessages
{
    /// <summary>
    /// CanvasDrawMessageReceiverで受け取るキャンバスのメッセージ番号
    /// </summary>
    public enum CanvasDrawMessageType
    {
        /// <summary>
        /// Members equal the library values, so an int message id can be cast straight to this
        /// enum.
        /// </summary>
        DragLeave = MatMessage.DRAG_LEAVE,
        MouseDown = SCObjectMessage.MOUSE_LEFT_DOWN,
        Selected = SelectionMessage.CHANGED,
    }

    public static class ScanCanvasMessageConst
    {
        public const int Selection_Changed = SelectionMessage.CHANGED;

        public const int Selection_ChangedByLibray = SelectionMessage.CHANGED_BY_LIBRARY;

        public const int SelectionGroup_ChangeProperty = SelectionGroupMessage.CHANGE_PROPERTY;
    }
}
