/*
 * Manager subclass for the mat display that adds no members and forwards all constructor arguments
 * unchanged to Manager.
 */
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas
{
    /// <summary>
    /// マット表示用のManager
    /// </summary>
    public class MatManager : Manager
    {
        public MatManager(CollectionOrder order, ICanvasCreator creator, IDependencyInjectionService diService, UnitVec2 vec, int historyCount = HISTORY_COUNT_DEFAULT)
            : base(order, creator, diService, vec, historyCount)
        {
        }
    }
}
