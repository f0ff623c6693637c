/*
 * Flattens a tree lazily. A non-group yields itself, and a group yields the expanded leaves of its
 * children, depth first, in the order the children delegate returns them.
 */
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// グループを展開する拡張
    /// </summary>
    public static class ExpandGroupExtension
    {
        /// <summary>
        /// obj がグループ(TGroup)なら子を再帰的に展開した要素、そうでなければ obj 自身を列挙する
        /// </summary>
        public static IEnumerable<T> ExpandGroup<T, TGroup>(this T obj, Func<TGroup, IEnumerable<T>> children) where TGroup : class
        {
            var group = obj as TGroup;
            // A null obj also fails the cast, so it is yielded as an item.
            if (group == null)
            {
                yield return obj;
                yield break;
            }
            foreach (var child in children(group))
            {
                // Recursion goes as deep as the groups are nested, and each level adds a nested
                // iterator.
                foreach (var item in child.ExpandGroup(children))
                {
                    yield return item;
                }
            }
        }
    }
}
