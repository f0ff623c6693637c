/*
 * Small enumeration helpers: a single-element-or-default lookup, an endless counter, and a
 * dictionary lookup that falls back to the default value.
 */
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// 列挙の小さな拡張
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// 要素が1つだけの時はその要素、それ以外は既定値
        /// </summary>
        public static T SingleValue<T>(this IEnumerable<T> source)
        {
            // At most two elements are read, so a long or endless source is not walked any
            // further.
            using (var e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                {
                    return default(T);
                }
                var value = e.Current;
                // For example, [7] gives 7, while [7, 8] and an empty source both give default (0
                // for int). A lone default-valued element therefore looks the same as no match.
                return e.MoveNext() ? default(T) : value;
            }
        }

        public static T SingleValue<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Where(predicate).SingleValue();

        /// <summary>
        /// 0 から始まる番号の列
        /// </summary>
        public static IEnumerable<int> Index()
        {
            // The sequence never ends, so callers must bound it, for example with Take or Zip. In
            // an unchecked context, i wraps to negative after int.MaxValue.
            for (var i = 0; ; i++)
            {
                yield return i;
            }
        }

        /// <summary>
        /// キーの値。無い時は既定値
        /// </summary>
        public static TValue Get<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            // A missing key gives the same result as a key stored with the default value.
            return dictionary.TryGetValue(key, out value) ? value : default(TValue);
        }
    }
}
