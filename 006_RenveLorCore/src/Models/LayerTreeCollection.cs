/*
 * Tree of layer items bound to a canvas manager, answering selection queries for the layer panel.
 * Select-all and clear are forwarded to the manager. The selected items are read back as a cached
 * list that is rebuilt lazily: a tree change marks the cache stale, and the next read of
 * SelectedItems recomputes it. Property and predicate queries either flatten the selection to the
 * canvas objects of its terminal items or walk groups recursively. Drag-drop and paste checks use
 * the same selection together with the manager's z-order and clipboard.
 */
using TORMENEX.Core.Interface;
using TORMENEX.Core.Model;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Selection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenveLor.Core.Models
{
    public class LayerTreeCollection<T> : TreeCollection<T> where T : class, ITreeViewItemContext, IScanCanvasObjectOwner
    {
        /// <summary>
        /// Starts true so that the first read of SelectedItems builds the list. TreeChangedHandler
        /// sets it again, and UpdateSelectedItems clears it.
        /// </summary>
        private bool collectionChanged = true;

        /// <summary>
        /// 選択状態のアイテム
        /// </summary>
        private ObservableCollection<T> selectedItems;

        public LayerTreeCollection(ScanCanvas.Manager canvasManager)
        {
            Manager = canvasManager;
            // This subscription is what marks the selection cache stale whenever the tree
            // structure changes.
            TreeChanged += TreeChangedHandler;
        }

        /// <summary>
        /// 全選択
        /// </summary>
        public override void SelectAllItem()
        {
            Manager.SelectionImpl.SelectAll();
        }

        /// <summary>
        /// 全選択解除
        /// </summary>
        public override void ClearSelection()
        {
            Manager.SelectionImpl.ClearSelection();
        }

        /// <summary>
        /// Managerインスタンス
        /// </summary>
        private ScanCanvas.Manager Manager;

        /// <summary>
        /// PropertyComparer
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        public class PropertyComparer<T1> : IEqualityComparer<T1>
        {
            private Func<T1, T1, bool> _comparer;

            public PropertyComparer(Func<T1, T1, bool> comparer)
            {
                _comparer = comparer;
            }

            public bool Equals(T1 x, T1 y)
            {
                return _comparer(x, y);
            }

            /// <summary>
            /// Every value hashes to 0, so Distinct puts all values in one bucket and decides
            /// equality only through the wrapped delegate. This lets a delegate compare any
            /// properties without needing a matching hash.
            /// </summary>
            public int GetHashCode(T1 obj)
            {
                return 0;
            }

            /// <summary>
            /// Lets GetProperty cast its optional delegate. A null delegate becomes a null
            /// comparer, which Distinct treats as the default equality comparer.
            /// </summary>
            public static implicit operator PropertyComparer<T1>(Func<T1, T1, bool> comparer)
            {
                return comparer == null ? null : new PropertyComparer<T1>(comparer);
            }
        }

        /// <summary>
        /// 選択状態のアイテム分のプロパティを取得する.
        /// </summary>
        /// <typeparam name="T1">プロパティ型</typeparam>
        /// <param name="getValueFunc">アイテム単体で取得する場合の処理</param>
        /// <param name="getGroupValueFunc">グループに属しているアイテム群で取得する場合の処理</param>
        /// <param name="comparer">値の比較方法</param>
        /// <returns>
        /// 未選択の場合: null
        /// 選択しているオブジェクト群が同じ値を取得した場合: 取得された値
        /// 選択しているオブジェクト群が違う値を取得した場合: 値の有無
        /// </returns>
        /// <example>    
        ///  layerTreeCollectionVM.GetProperty(
        ///      value => value.LineProp.RealPower,
        ///      value => value.Parent.LineProp.RealPower,
        ///      (value0, value1) => true));
        /// </example>
        public T1 GetProperty<T1>(Func<IScanCanvasObject, T1> getValueFunc, Func<IScanCanvasObject, T1> getGroupValueFunc = null, Func<T1, T1, bool> comparer = null)
        {
            // 選択なしの場合null
            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                // For a value-type T1 this returns the type's default, for example 0 for int,
                // rather than null.
                return default(T1);
            }

            // グループに属するアイテムで取得を行う場合
            if (getGroupValueFunc != null)
            {
                // 単体選択している場合
                if (SelectedItems.Count == 1)
                {
                    // When a group accessor is given, only the first selected item is ever read:
                    // getValueFunc if it is the only selection, getGroupValueFunc otherwise.
                    return getValueFunc(SelectedItems[0].ScanCanvasObject);
                }

                // 複数・グループを選択している場合
                return getGroupValueFunc(SelectedItems[0].ScanCanvasObject);
            }

            // nullを除外したうえで、値が1種類の場合はその値を返却し、違う場合はnull.
            return GetAllSCObjectList(SelectedItems).Select(getValueFunc).Where(v => v != null).Distinct((PropertyComparer<T1>)comparer).SingleValue();
        }

        /// <summary>
        /// 全選択アイテム中の最小値を取得する。
        /// </summary>
        /// <typeparam name="T1">プロパティ型</typeparam>
        /// <param name="getValueFunc">アイテムのプロパティ値を取得する処理</param>
        /// <returns></returns>
        public T1? GetMinimumDisplayProperty<T1>(Func<IScanCanvasObject, T1?> getValueFunc)
            where T1 : struct
        {
            // 選択なしの場合null
            if (SelectedItems == null || SelectedItems.Count == 0)
            {
                return null;
            }

            // Values come from the canvas objects of all terminal items under the selection, not
            // only from the selected rows themselves.
            var valueList = GetAllSCObjectList(SelectedItems).Select(getValueFunc);
            // OfType<double?> keeps only the non-null values that box as double, and Min over an
            // empty nullable sequence yields null. A selection with no such values therefore gives
            // null.
            var min = valueList.OfType<double?>().Min();
            // The double? result is boxed through object so it can be returned as the declared T1?
            // type.
            return (T1?)(object)min;

        }

        /// <summary>
        /// すべてのIScanCanvasObjectを取得する.
        /// </summary>
        /// <param name="items">調査を始める要素リスト</param>
        private IEnumerable<IScanCanvasObject> GetAllSCObjectList(IList<T> items)
        {
            // Terminal items come from the base class's GetAllTerminalItemList, and each one is
            // mapped to the canvas object it owns.
            return GetAllTerminalItemList(items).Select(item => item.ScanCanvasObject);
        }

        /// <summary>
        /// ツリー構造が変更された際に呼ばれるメソッド
        /// </summary>
        private void TreeChangedHandler()
        {
            collectionChanged = true;
        }

        /// <summary>
        /// 選択状態のアイテム
        /// </summary>
        public ObservableCollection<T> SelectedItems
        {
            get
            {
                // Rebuilds only when the tree has changed since the last build; otherwise the same
                // collection instance is returned.
                if (collectionChanged)
                {
                    UpdateSelectedItems();
                }
                return selectedItems;
            }
        }

        /// <summary>
        /// 選択状態のアイテム(SelectedItem)を更新する。
        /// </summary>
        public void UpdateSelectedItems()
        {
            // Because this method is public, callers can also invoke it directly to force a
            // rebuild regardless of the flag.
            selectedItems = GetSelectedItems();
            collectionChanged = false;
        }

        /// <summary>
        /// 再帰メソッドを用いて選択状態の全アイテムを取得する。
        /// 選択状態のアイテムが1つでもあれば、OberableCollectionへ設定する。
        /// </summary>
        public ObservableCollection<T> GetSelectedItems()
        {
            // OfType<T> drops any selected entries of another item type, and each call returns a
            // new collection.
            return new ObservableCollection<T>(GetAllSelectedItemList().OfType<T>());
        }

        /// <summary>
        /// 引数にしたがい、全アイテムを取得する。取得する際に、containerと比較を行い同じものを返却する。
        /// </summary>
        /// <typeparam name="T1">取得するアイテム</typeparam>
        /// <param name="container">LayerContainerなど</param>
        public T GetLayerObject<T1>(T1 container)
        {
            return GetLayerObject(GetAllItemList(), container);
        }

        /// <summary>
        /// 指定された要素中から引数にしたがい、取得する。取得する際に、containerと比較を行い同じものを返却する。
        /// </summary>
        /// <typeparam name="T1">取得するアイテム</typeparam>
        /// <param name="container">LayerContainerなど</param>
        /// <param name="hintList">検索対象とするコレクション</param>
        /// <returns>見つかったオブジェクト</returns>
        public T GetLayerObject<T1>(IEnumerable<ITreeViewItemContext> hintList, T1 container)
        {
            // Layer containers are never resolved to an item; null is returned for them before any
            // search.
            if (container is ILayerContainer)
            {
                return null;
            }
            // The first item of type T whose Equals accepts the container wins; null is returned
            // when none does.
            return hintList.OfType<T>().FirstOrDefault(item => item.Equals(container));
        }

        /// <summary>
        /// 選択しているアイテムを編集モードへ
        /// </summary>
        public void SetLayerTextEditMode()
        {
            // Editing is switched on only when exactly one item is selected; zero or several
            // selected items do nothing.
            if (SelectedItems.Count != 1)
                return;
            SelectedItems.FirstOrDefault().IsEditing = true;
        }

        internal void DropAction(ITreeViewItemContext orgItem, ITreeViewItemContext dstItem)
        {
            // The drop target is cast to T to reach its canvas object. orgItem is not used: the
            // whole current selection is what gets moved.
            IScanCanvasObject item = (dstItem as T).ScanCanvasObject;

            // The move runs inside a HistoryProhibitManager scope, which is disposed when the
            // block exits.
            using (var hp = new HistoryProhibitManager(Manager.HistoryManager))
            {
                // Dropping before or after a row, or onto a free form, places the selection next
                // to the target inside the target's parent. isAfter picks which side.
                if (dstItem.InsertionPosition == InsertionPosition.Before || dstItem.InsertionPosition == InsertionPosition.After || item.IsFreeForm())
                {
                    bool isAfter = (dstItem.InsertionPosition == InsertionPosition.After);
                    item.Manager.ObjectZIndexImpl.MoveTo(SelectedItems.Select(e => e.ScanCanvasObject).ToList(), item.Parent, item, isAfter);
                }
                else
                {
                    // Otherwise the target is treated as a group, and the selection is moved into
                    // it, before the group's first child.
                    item.Manager.ObjectZIndexImpl.MoveTo(SelectedItems.Select(e => e.ScanCanvasObject).ToList(), item.AsGroup(), item.AsGroup().Items.Items[0], false);
                }
            }
        }

        internal bool IsPasteAvailable(int max)
        {
            int cur = 0;
            // cur is the hierarchy level of the first selected item, or 0 when nothing is
            // selected.
            if (SelectedItems.Count > 0) cur = SelectedItems[0].Hierarchy;
            int add = 0;
            if (Manager.Clipboard.CopiedObjects != null)
            {
                foreach (var obj in Manager.Clipboard.CopiedObjects)
                {
                    // Only copied groups add depth; a copied free form leaves add unchanged.
                    if (!obj.IsGroup()) continue;
                    int c = 1;
                    // c starts at 1 for the copied group itself, and getGroupDepth raises it for
                    // each nested level. add therefore ends as the depth of the deepest copied
                    // group.
                    getGroupDepth(obj.AsGroup(), 1, ref c);
                    if (c > add) add = c;
                }
            }
            // Example: cur 2 plus a copied group containing one child group gives add 2, so the
            // paste is allowed for max 4 and refused for max 3.
            return (cur + add) <= max;
        }
        /// <summary>
        /// Depth-first walk over child groups that raises max_depth to the deepest level reached,
        /// counting the starting group as parent_depth. A group with no child groups leaves
        /// max_depth unchanged.
        /// </summary>
        private void getGroupDepth(IGroup group, int parent_depth, ref int max_depth)
        {
            foreach (var new_group in group.GetChildGroup())
            {
                if ((parent_depth + 1) > max_depth)
                {
                    max_depth = (parent_depth + 1);
                }
                getGroupDepth(new_group.AsGroup(), (parent_depth + 1), ref max_depth);
            }
        }

        public bool IsSelectedIncludeNontext()
        {
            // True if any terminal canvas object is either not a free form or a free form that is
            // neither text nor a guide line.
            return GetAllSCObjectList(SelectedItems).Any((IScanCanvasObject obj) =>
            {
                var f = obj?.AsFreeForm();
                return f == null || (!f.IsTextObject && !f.IsGuideLine);
            });
        }

        /// <summary>
        /// 選択アイテムが無いか判定
        /// </summary>
        /// <param name="ignoreGuideLine">ガイドラインを無視するか</param>
        public bool IsSelectionEmpty(bool ignoreGuideLine = false)
        {
            if (SelectedItems.Count == 0)
                return true;
            // Without ignoreGuideLine, any non-empty selection counts as not empty.
            if (!ignoreGuideLine)
                return false;
            // With ignoreGuideLine, a selection made up only of guide lines and non-free-form
            // objects counts as empty.
            return GetAllSCObjectList(SelectedItems).All((IScanCanvasObject obj) =>
            {
                var f = obj?.AsFreeForm();
                return f == null || f.IsGuideLine;
            });
        }

        /// <summary>
        /// 選択アイテム中にイメージ要素が1片でも含まれていたらtrue
        /// </summary>
        public bool IsImageElementSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsImage; });
        }

        /// <summary>
        /// 選択アイテム中ラインストーンが1片でも含まれていたらtrue
        /// </summary>
        public bool IsRhinestoneSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsRhinestone; });
        }

        /// <summary>
        /// 選択アイテム中テキストが1片でも含まれていたらtrue
        /// </summary>
        public bool IsTextSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsTextObject; });
        }

        /// <summary>
        /// 選択アイテム中ピアス刺し位置が1片でも含まれていたらtrue
        /// </summary>
        public bool IsPierceSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsPierce; });
        }

        /// <summary>
        /// 選択アイテム中既製ピアスがあるかを判定
        /// </summary>
        public bool IsReadyMadePierceSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsPierce && f.IsRhinestone; });
        }

        /// <summary>
        /// 選択アイテム中線パス貼り付けが含まれるかを判定
        /// </summary>
        public bool IsPathFittingSelected()
        {
            return CheckSelectedFreeForm((ScanCanvas.IFreeForm f) => { return f.IsPathFitting; });
        }

        /// <summary>
        /// 対象のselectionItemsから条件にあう要素があったか
        /// </summary>
        public bool CheckSelectedFreeForm(Func<IFreeForm, bool> pred)
        {
            // Starts from the selected items' own canvas objects; the private overload descends
            // into groups by itself.
            return CheckSelectedFreeForm(SelectedItems.Select(e => e.ScanCanvasObject), pred);
        }

        private bool CheckSelectedFreeForm(IEnumerable<IScanCanvasObject> scanCanvasObjectList, Func<IFreeForm, bool> pred)
        {
            foreach (var obj in scanCanvasObjectList)
            {
                // Free forms are tested directly. Any other object is treated as a group, and its
                // items are searched recursively, returning at the first match.
                if (obj.IsFreeForm())
                {
                    var item = obj.AsFreeForm();
                    if (pred(item))
                    {
                        return true;
                    }
                }
                else if (CheckSelectedFreeForm(obj.AsGroup().Items.Items, pred)) return true;
            }

            return false;
        }
    }
}
