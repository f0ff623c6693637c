namespace ScanCanvas.Selection
{
    /// <summary>
    /// 要素編集の始点・終点（制御点でない点）
    /// </summary>
    public interface IUIFreeFormElementStartEndPoint : IUIFreeFormElementPoint
    {
    }
}
