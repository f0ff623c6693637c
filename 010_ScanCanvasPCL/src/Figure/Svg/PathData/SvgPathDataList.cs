/*
 * Wraps a list of path items with an Add that can merge paths, plus Ungroup and RemoveBlank
 * methods that return new lists.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure.Svg.PathData
{
    /// <summary>
    /// SvgPathDataのリストのラッパー
    /// </summary>
    public class SvgPathDataList : List<ISvgPathData>
    {
        /// <summary>
        /// 要素を追加する
        /// ただし、pathの追加で項目数が1つであり、直前がSvgPathDataの場合は直前のSvgPathDataに統合する
        /// (SVG1.1規格では、連続した線分は、D属性の記法でM～を伴わなくてよい、とされている)
        /// </summary>
        /// <param name="data"></param>
        public new void Add(ISvgPathData data)
        {
            // This Add hides List.Add instead of overriding it, so merging only happens through
            // this type; AddRange and calls through List<ISvgPathData> never merge. A path whose
            // Piercing is "true" and whose Segments.Count is 1 is appended to the figures of the
            // last SvgPathData already in the list, whatever that path's own piercing, and is not
            // added itself. When the list holds no SvgPathData the path is added normally, and
            // null is ignored.
            SvgPathData path = data as SvgPathData;
            if (path?.Piercing == "true" && path.Segments.Count == 1)
            {
                SvgPathData prev = this.OfType<SvgPathData>().LastOrDefault();
                if (prev != null)
                {
                    prev.Segments.Figures.AddRange(path.Segments.Figures);
                    return;
                }
            }
            if (data != null) { base.Add(data); }
        }

        /// <summary>
        /// グループを解除する
        /// 無駄が無いようにlistを返す
        /// </summary>
        /// <returns></returns>
        public SvgPathDataList Ungroup()
        {
            SvgPathDataList list = new SvgPathDataList();
            foreach (var item in this)
            {
                // The list is filled with AddRange, so the piercing merge in Add does not apply to
                // ungrouped items.
                list.AddRange(item.Ungroup());
            }
            return list;
        }

        /// <summary>
        /// 空白を除去する
        /// </summary>
        /// <returns></returns>
        public SvgPathDataList RemoveBlank()
        {
            SvgPathDataList list = new SvgPathDataList();
            foreach (var item in this)
            {
                var it = item.RemoveBlank();
                if (it == null || it.Length == 0) { continue; }
                list.AddRange(it);
            }
            return list;
        }
    }
}
