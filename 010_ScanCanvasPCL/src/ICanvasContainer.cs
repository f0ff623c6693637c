using ScanCanvas.Figure;

namespace ScanCanvas
{
    /// <summary>
    /// 図形(IFigure)を載せるプラットフォーム側のキャンバス
    /// </summary>
    public interface ICanvasContainer : IShapeOperatorCanvas, ICollection<IFigure>
    {
    }
}
