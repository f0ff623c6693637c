/*
 * Holds a fixed array of path items and provides the recursive cleanup used by groups. RemoveBlank
 * asks each child to clean itself and concatenates what survives. Ungroup cleans first and then
 * flattens nested SvgPathDataGroup instances into one list.
 */
namespace ScanCanvas.Figure.Svg.PathData
{
    using System.Collections.Generic;
    using System.Linq;

    public class SvgPathDataContainer : ISvgPathData
    {
        /// <summary>
        /// パスデータ配列
        /// </summary>
        public ISvgPathData[] Items { get; }

        // 要素が無いかどうか
        public bool IsEmpty
        {
            get
            {
                return this.Items.Length == 0;
            }
        }

        public SvgPathDataContainer(ISvgPathData[] items)
        {
            this.Items = items;
        }

        public virtual ISvgPathData[] RemoveBlank()
        {
            List<ISvgPathData> list = new List<ISvgPathData>();
            foreach (var item in this.Items)
            {
                var it = item.RemoveBlank();
                // Children that return null or an empty array are dropped; a child group may
                // return either a single group or one unwrapped item.
                if (it == null || it.Length == 0) { continue; }
                list.AddRange(it);
            }
            return list.ToArray();
        }

        /// <summary>
        /// SvgPathDataGroupの場合は再起的に展開して返す
        /// </summary>
        /// <returns></returns>
        public ISvgPathData[] Ungroup()
        {
            ISvgPathData[] items = this.RemoveBlank();
            if (items == null || items.Length == 0) { return new ISvgPathData[] { }; }

            List<ISvgPathData> list = new List<ISvgPathData>();
            foreach (var item in items)
            {
                // Each member of a group is ungrouped in turn, so nesting of any depth is
                // flattened; plain containers, images and text fall to the else branch and are
                // kept as they are.
                if (item is SvgPathData)
                {
                    list.Add(item);
                }
                else if (item is SvgPathDataGroup)
                {
                    foreach (var subItem in (item as SvgPathDataGroup).Items)
                    {
                        list.AddRange(subItem.Ungroup());
                    }
                }
                else
                {
                    list.Add(item);
                }
            }
            return list.ToArray();
        }
    }
}
