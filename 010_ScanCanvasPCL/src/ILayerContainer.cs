namespace ScanCanvas
{
    /// <summary>
    /// レイヤーとしてIScanCanvasObjectを持つコンテナ
    /// </summary>
    public interface ILayerContainer : IBaseSCObjectContainer, ICollectable
    {
    }
}
