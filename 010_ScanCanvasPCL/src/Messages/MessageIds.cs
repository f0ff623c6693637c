/*
 * Gives enum names to engine message numbers. SCMessageId aliases SCObjectMessage values.
 * SCMessageType keeps older names for canvas, selection and figure mouse messages. CanvasMessageID
 * continues the CanvasMessage numbering after ZOOM_END.
 */
namespace ScanCanvas.Messages
{
    /// <summary>
    /// SCObject メッセージの ID (SCObjectMessage の番号)
    /// </summary>
    public enum SCMessageId
    {
        SCObject_Add = SCObjectMessage.ADD,
        SCObject_Remove = SCObjectMessage.REMOVE,
        SCObject_ChangeProperty = SCObjectMessage.CHANGE_PROPERTY,
        SCObject_Add_All = SCObjectMessage.ADD_ITEMS_IN_SAME_GROUP,
        SCObject_Remove_All = SCObjectMessage.REMOVE_ITEMS_IN_SAME_GROUP,
        SCObject_ChangeProperty_All = SCObjectMessage.CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP,
    }

    /// <summary>
    /// Post されるメッセージの ID
    /// </summary>
    public enum SCMessageType
    {
        /// <summary>
        /// This has the same number as SCMessageId.SCObject_ChangeProperty_All, so a cast between
        /// the two enums keeps the meaning.
        /// </summary>
        Post_SCObjectsInSameGroup_UpdateFigure = SCObjectMessage.CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP,

        // 旧版の名前: マウスの操作はキャンバス・選択枠・図形それぞれのメッセージで届く
        MSGTYPE_LEFT_MOUSE_DOWN = CanvasMessage.MOUSE_DOWN,
        MSGTYPE_LEFT_MOUSE_UP = CanvasMessage.MOUSE_UP,
        MSGTYPE_RIGHT_MOUSE_DOWN = CanvasMessage.MOUSE_RIGHT_DOWN,
        MSGTYPE_RIGHT_MOUSE_UP = CanvasMessage.MOUSE_RIGHT_UP,
        /// <summary>
        /// The select, move and zoom names take their values from SelectionMessage and
        /// SCObjectMessage, not from CanvasMessage. Compare them only with messages from those
        /// classes.
        /// </summary>
        MSGTYPE_MAIN_OPERATION_MOUSE_SELECT = SelectionMessage.MOUSE_LEFT_UP,
        MSGTYPE_MAIN_OPERATION_MOUSE_MOVE_PREPARE = SelectionMessage.MOUSE_RIGHT_DOWN,
        MSGTYPE_MAIN_OPERATION_MOUSE_MOVE_FINISH = SelectionMessage.MOUSE_RIGHT_UP,
        MSGTYPE_MAIN_OPERATION_ZOOM_MOVE_PREPARE = SCObjectMessage.MOUSE_RIGHT_DOWN,
        MSGTYPE_MAIN_OPERATION_ZOOM_MOVE_FINISH = SCObjectMessage.MOUSE_RIGHT_UP,
    }

    /// <summary>
    /// キャンバスへの操作のメッセージ ID (CanvasMessage の続き番号)
    /// </summary>
    public enum CanvasMessageID
    {
        /// <summary>
        /// Enum numbering makes CANCEL_ALL equal to CanvasMessage.ZOOM_END + 2.
        /// </summary>
        SELECT_ALL = CanvasMessage.ZOOM_END + 1,
        CANCEL_ALL,
    }
}
