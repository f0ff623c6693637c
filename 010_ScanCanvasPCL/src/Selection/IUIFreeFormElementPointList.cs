/*
 * Declares a point collection backed by a HashSet, so duplicate points collapse and the collection
 * keeps no order.
 */
using System.Collections.Generic;

namespace ScanCanvas.Selection
{
    using System.Collections.Generic;
    using ScanCanvas.Figure;

    /// <summary>
    /// UIFreeFormのポイントリストのインターフェース。
    /// リストでありながら無順序リストでもあります。
    /// </summary>
    public interface IUIFreeFormElementPointList
    {
        HashSet<IUIFreeFormElementPoint> Points { get; }
        /// <summary>
        /// Returning the HashSet's struct enumerator lets foreach use it directly.
        /// </summary>
        HashSet<IUIFreeFormElementPoint>.Enumerator GetEnumerator();
        Dictionary<PathSegmentCollection, FreeFormPointRelationList> ExcludeStartPoint();
        void AddRange(IEnumerable<IUIFreeFormElementPoint> pointCollection);
    }
}
