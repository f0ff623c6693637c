/*
 * Orders canvas objects by their stacking position and flattens them into FreeForms. CompareZOrder
 * first compares the layers the two objects sit in. On a shared layer it walks both objects' group
 * paths downward from the layer and compares positions inside the first container where the paths
 * split; manager.Order decides whether lower indices sort first or last. GetSortedFreeForms sorts
 * the selection with this comparison and expands each group into its FreeForms, which
 * GetSelectedFreeForms collects recursively and sorts again with the same comparison.
 */
using System.Collections.Generic;
using System.Linq;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// FreeFormの配置順考慮のためのユーティリティ。
    /// </summary>
    public static class FreeFormOrderUtility
    {
        /// <summary>
        /// オブジェクトが所属するグループを根本から順にたどり、
        /// 最後にオブジェクト自身を含めた列を返す。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="obj">オブジェクト</param>
        /// <returns>根本のグループからオブジェクトまでの列</returns>
        public static IEnumerable<IScanCanvasObject> GetObjectTree(IManager manager, IScanCanvasObject obj)
        {
            // Recursion stops at an object that has no container or sits directly in a layer.
            // Otherwise the container's path is built first, so for layer L holding group G1
            // holding group G2 holding FreeForm F, the result for F is [G1, G2, F].
            var container = manager.FindContainer(obj);
            if (container == null || container is ILayer)
            {
                return new[] { obj };
            }

            var list = GetObjectTree(manager, container as IGroup)
                .ToList();
            list.Add(obj);

            return list;
        }

        /// <summary>
        /// オブジェクトをレイヤーから検索して、オブジェクトの位置するレイヤーを返す補助メソッド。
        /// オブジェクトがOutlineCopyによって作成されている場合など、
        /// 位置するグループのインスタンスがレイヤーアイテムに存在しない参照であった場合には、
        /// グループ内の別のアイテムを指定して根本のグループが所属しているレイヤーを検索する。
        /// 言い換えると、普通のグループに対する FindLayer は、 Serach の中にある層数が１つ以上であれば
        /// 根本のグループを指定して根本のグループの所属レイヤーを返すことが出来るが、
        /// OutlineCopy されたグループに対しては根本のグループを指定しても FindLayer が Null を返してしまう。
        /// そのため、１つ１つのグループのアイテムのうち、根本のグループ以外が同じレイヤーに所属
        /// していることを利用し、 curves for ink などで生成されたグループに対しても最初のグループを返すようにする。
        /// つまり、 curves for ink等が返すグループは根本のグループ以外の他のオブジェクトが同じグループに
        /// 所属しているならばレイヤー検索でnull が返ってこなくなる。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="obj">オブジェクト</param>
        /// <returns>位置するレイヤー</returns>
        private static ILayer FindLayer(IManager manager, IScanCanvasObject obj)
        {
            // The direct lookup comes first. The root-group lookup is used only when the layer
            // manager does not find obj itself.
            var layer = manager.LayerManager.Find(obj);
            if (layer != null)
            {
                return layer;
            }

            var group = manager.GroupManager.FindRootGroup(obj);
            return manager.LayerManager.Find(group);
        }

        /// <summary>
        /// オブジェクトの順序を比較する。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="obj1">オブジェクト1</param>
        /// <param name="obj2">オブジェクト2</param>
        /// <returns>順序</returns>
        public static int CompareZOrder(IManager manager, IScanCanvasObject obj1, IScanCanvasObject obj2)
        {
            // Reference-equal objects compare as 0 before any layer lookup.
            if (obj1 == obj2)
            {
                return 0;
            }

            var layer1 = FindLayer(manager, obj1);
            var layer2 = FindLayer(manager, obj2);
            // Objects on different layers are ordered by layer index alone. With Asc order and
            // layer indices 0 and 2 the result is -2, so obj1 comes first; with the other order
            // the result is 2.
            if (layer1 != layer2)
            {
                var index1 = manager.LayerManager.Layers.Items.IndexOf(layer1);
                var index2 = manager.LayerManager.Layers.Items.IndexOf(layer2);

                if (manager.Order == ScanCanvasOrder.Asc)
                {
                    return index1 - index2;
                }

                return index2 - index1;
            }

            // 同じレイヤーに属する場合は、グループの詳細を比較
            IBaseSCObjectContainer itemContainer = layer1;
            var objTree1 = GetObjectTree(manager, obj1).ToList();
            var objTree2 = GetObjectTree(manager, obj2).ToList();
            for (;;)
            {
                // When one path runs out, that object is an ancestor of the other, and the count
                // difference puts it first whatever the Order. For example, [G1] against [G1, F]
                // reaches counts 0 and 1 and returns -1.
                if (objTree1.Count == 0 || objTree2.Count == 0)
                {
                    return objTree1.Count - objTree2.Count;
                }

                var item1 = objTree1.First();
                var item2 = objTree2.First();

                if (item1 != item2)
                {
                    // Every earlier element matched, so both items are children of itemContainer,
                    // and their indices there decide the order.
                    var index1 = itemContainer.Items.IndexOf(item1);
                    var index2 = itemContainer.Items.IndexOf(item2);

                    if (manager.Order == ScanCanvasOrder.Asc)
                    {
                        return index1 - index2;
                    }

                    return index2 - index1;
                }

                // Both paths share item1 here, so it is the container of the next pair.
                itemContainer = item1.AsGroup();
                objTree1.RemoveAt(0);
                objTree2.RemoveAt(0);
            }
        }

        /// <summary>
        /// 整列指定されたIScanCanvasObjectのEnumerableからIFreeFormを列挙する。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="objs">検査するIEnumerableのIScanCanvasObject</param>
        /// <returns>整列して重畳したIFreeFormのEnumerable</returns>
        public static IEnumerable<IFreeForm> GetSortedFreeForms(IManager manager, IEnumerable<IScanCanvasObject> objs)
        {
            // The input is copied into a new list, so sorting does not reorder the caller's
            // sequence.
            var list = objs.ToList();
            list.Sort((obj1, obj2) => CompareZOrder(manager, obj1, obj2));

            // Each group is replaced in place by its FreeForms, so the selection keeps its sorted
            // order and a group's contents follow that group's own order. The expansion is
            // deferred and runs again each time the result is enumerated.
            return list
                .SelectMany(obj =>
                    obj.IsFreeForm() ? new[] { obj.AsFreeForm() } : GetSelectedFreeForms(manager, obj.AsGroup()));
        }

        /// <summary>
        /// グループアイテムから再帰的にIFreeFormを列挙する。
        /// </summary>
        /// <param name="manager">マネージャ</param>
        /// <param name="group">検査するグループ</param>
        /// <returns>整列して重畳したIFreeFormのEnumerable</returns>
        private static IEnumerable<IFreeForm> GetSelectedFreeForms(IManager manager, IGroup group)
        {
            // Nested groups are expanded recursively; any other item is taken as a FreeForm
            // through AsFreeForm.
            var freeForms = group.Items.Items
                .SelectMany(item => item.IsGroup() ? GetSelectedFreeForms(manager, item.AsGroup()) : new[] { item.AsFreeForm() })
                .ToList();
            // FreeForms from all nesting levels are sorted together, so the result follows z-order
            // across subgroups rather than the order in which they were collected.
            freeForms.Sort((obj1, obj2) => CompareZOrder(manager, obj1, obj2));

            return freeForms;
        }
    }
}
