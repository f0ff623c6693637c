/*
 * Manager subclass for the image-trace screen that adds nothing of its own and passes every
 * constructor argument straight to Manager.
 */
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas
{
    /// <summary>
    /// イメージトレース画面用のManager（選択を持たない）
    /// </summary>
    public class ImageTraceManager : Manager
    {
        public ImageTraceManager(CollectionOrder order, ICanvasCreator creator, IDependencyInjectionService diService, UnitVec2 vec, int historyCount = HISTORY_COUNT_DEFAULT)
            : base(order, creator, diService, vec, historyCount)
        {
        }
    }
}
