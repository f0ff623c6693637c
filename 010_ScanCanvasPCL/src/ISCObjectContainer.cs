namespace ScanCanvas
{
    /// <summary>
    /// IScanCanvasObjectを子に持つIScanCanvasObject（グループ・複数選択）
    /// </summary>
    public interface ISCObjectContainer : IBaseSCObjectContainer, IScanCanvasObject
    {
    }
}
