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
        Post_SCObjectsInSameGroup_UpdateFigure = SCObjectMessage.CHANGE_PROPERTY_ITEMS_IN_SAME_GROUP,
    }

    /// <summary>
    /// キャンバスへの操作のメッセージ ID (CanvasMessage の続き番号)
    /// </summary>
    public enum CanvasMessageID
    {
        SELECT_ALL = CanvasMessage.ZOOM_END + 1,
        CANCEL_ALL,
    }
}
