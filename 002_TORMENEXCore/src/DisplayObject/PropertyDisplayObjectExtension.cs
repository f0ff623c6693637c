using System.Collections.ObjectModel;




namespace TORMENEX.Core.DisplayObject

{
    /// <summary>

    /// 提供拡張メソッドのクラスです。

    /// </summary>

    public static class PropertyDisplayObjectExtension

    {

        /// <summary>

        /// コレクションから指定した要素の PropertyDisplayObject を取得します。

        /// </summary>

        /// <typeparam name="T">取得するプロパティの型です。</typeparam>

        /// <param name="collection">表示オブジェクトのコレクションです。</param>

        /// <param name="modelValue">検索する要素です。</param>

        /// <returns>見つかった場合はその要素、そうでない場合は null です。</returns>

        public static PropertyDisplayObject<T> GetDisplayObject<T>(this ObservableCollection<PropertyDisplayObject<T>> collection, object modelValue)

        {

            // A null modelValue or one that is not a T fails the type test and returns default
            // without searching, so the (T) cast never throws.
            return modelValue is T ? PropertyDisplayObject<T>.SearchObjectFromCollection(collection, (T)modelValue) : default(PropertyDisplayObject<T>);

        }

    }

}
