namespace ScanCanvas.Messages
{
    /// <summary>
    /// グループメッセージの ID (GroupMessage の番号)
    /// </summary>
    public enum GroupMessageID
    {
        CREATE = GroupMessage.CREATE,
    }
}
