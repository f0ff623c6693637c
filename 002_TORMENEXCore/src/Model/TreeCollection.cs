/*
 * Manages a tree whose root items sit directly in this observable collection with Parent null,
 * while deeper items sit in their parent's Children collection. The adding, moving and removing
 * methods keep Parent links and PropertyChanged subscriptions in step. Edits below the root are
 * announced by resetting this collection, so CollectionChanged and then TreeChanged fire for
 * changes at any depth. StopUpdating silences the root and every group's children until the
 * returned object is disposed.
 */
namespace TORMENEX.Core.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using TORMENEX.Core.Interface;

    public class TreeCollection<T> : ObservableCollectionEx<T>, ITreeCollection, IViewActionContainer
        where T : class, ITreeViewItemContext
    {
        /// <summary>
        /// Constructing this helper turns suppression on for the collection and its groups, and
        /// disposing it turns suppression off, so it fits a using block.
        /// </summary>
        private class SupressNotificationHelper : IDisposable
        {
            private TreeCollection<T> collection;

            public SupressNotificationHelper(TreeCollection<T> collection)
            {
                this.collection = collection;
                collection.SupressNotification = true;
            }

            public void Dispose()
            {
                this.collection.SupressNotification = false;
            }
        }

        #region IViewActionContainer

        public Action ViewAction { get; set; }

        #endregion IViewActionContainer

        public TreeCollection()
        {
            // Each change of the root collection, including the resets raised for nested edits,
            // becomes a TreeChanged call.
            this.CollectionChanged += this.TreeCollection_CollectionChanged;
        }

        public virtual void SelectAllItem()
        {
            foreach (ITreeViewItemContext item in this.GetAllItemList())
            {
                item.IsSelected = true;
            }
        }

        /// <summary>
        /// The whole tree's selection is cleared first, so no earlier selection survives next to
        /// the given items.
        /// </summary>
        public virtual void ClearAndSelectItems(params ITreeViewItemContext[] items)
        {
            this.ClearSelection();
            foreach (ITreeViewItemContext item in items)
            {
                item.IsSelected = true;
            }
        }

        public virtual void ClearSelection()
        {
            foreach (ITreeViewItemContext item in this.GetAllSelectedItemList())
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns the last sibling of item, or the first when isLastItem is false; this may be
        /// item itself, and it is null when the sibling list is empty.
        /// </summary>
        public ITreeViewItemContext GetSiblingItem(T item, bool isLastItem = true)
        {
            var siblingCollection = this.GetSiblingCollection(item);

            if (isLastItem)
                return siblingCollection.LastOrDefault();
            else
                return siblingCollection.FirstOrDefault();
        }

        private IList<ITreeViewItemContext> GetSiblingCollection(T item)
        {
            // Root items are copied into a new list, while a nested item gets its parent's live
            // Children collection.
            if (this.Contains(item))
            {
                return this.Items.Cast<ITreeViewItemContext>().ToList();
            }
            else
            {
                return item.Parent.Children;
            }
        }

        /// <summary>
        /// Returns the neighbour right after item, or right before it when isAfterItem is false.
        /// The result is null at either end or when item isn't found. Example: with siblings A,B,C
        /// and item C, the result is null for after and B for before.
        /// </summary>
        public ITreeViewItemContext GetNextItem(T item, bool isAfterItem = true)
        {
            var siblingCollection = this.GetSiblingCollection(item);

            var index = siblingCollection.IndexOf(item);

            if (index == -1)
                return null;

            if (isAfterItem)
            {
                if (index + 1 >= siblingCollection.Count)
                    return null;

                return siblingCollection[index + 1];
            }
            else
            {
                if (index - 1 < 0)
                    return null;

                return siblingCollection[index - 1];
            }
        }

        private void TreeCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.TreeChanged?.Invoke();
        }

        public event Action TreeChanged;

        public void Move(T item, T dstItem, ItemInsertionPosition position)
        {
            // This stops a move onto the item itself or onto one of its descendants, which would
            // cut the whole subtree out of the tree.
            if (this.IsContainInDescendant(item, dstItem))
                return;

            // Removing first means the destination index that AddSibling reads already reflects
            // the item's absence.
            this.Remove(item);

            this.AddSibling(item, dstItem, position);
        }

        private bool IsContainInDescendant(ITreeViewItemContext item, ITreeViewItemContext dstItem)
        {
            if (item == dstItem)
                return true;

            return item.Children.Any(child => this.IsContainInDescendant(child, dstItem));
        }

        public void AddChild(T item, ItemInsertionPoint insertionPoint = ItemInsertionPoint.End)
        {
            item.PropertyChanged += this.Item_PropertyChanged;

            if (insertionPoint == ItemInsertionPoint.End)
            {
                this.Add(item);
            }
            else
            {
                this.Insert(0, item);
            }

            item.Parent = null;
        }

        public void AddChild(T item, T dstItem, ItemInsertionPoint insertionPoint = ItemInsertionPoint.End)
        {
            // A null destination makes the item a root appended at the end, whatever
            // insertionPoint says.
            if (dstItem == null)
            {
                this.AddChild(item, ItemInsertionPoint.End);
                return;
            }

            var children = dstItem.Children;

            if (children == null)
            {
                dstItem.Children = children = new ObservableCollectionEx<ITreeViewItemContext>();
            }

            item.PropertyChanged += this.Item_PropertyChanged;

            if (insertionPoint == ItemInsertionPoint.End)
            {
                children.Add(item);
            }
            else
            {
                children.Insert(0, item);
            }

            item.Parent = dstItem;

            // The root collection doesn't see changes in a nested Children collection, so this
            // reset refreshes views and fires TreeChanged.
            this.OnCollectionReset();
        }

        public void AddChildren(IList<T> items, ItemInsertionPoint insertionPoint = ItemInsertionPoint.End)
        {
            if (insertionPoint == ItemInsertionPoint.End)
            {
                this.AddRange(items);
            }
            else
            {
                this.InsertRange(0, items);
            }

            foreach (T item in items)
            {
                item.PropertyChanged += this.Item_PropertyChanged;
                item.Parent = null;
            }
        }

        public void AddChildren(IList<T> items, T dstItem, ItemInsertionPoint insertionPoint = ItemInsertionPoint.End)
        {
            if (dstItem == null)
            {
                this.AddChildren(items, ItemInsertionPoint.End);
                return;
            }

            var children = dstItem.Children;

            if (children == null)
            {
                dstItem.Children = children = new ObservableCollectionEx<ITreeViewItemContext>();
            }

            if (insertionPoint == ItemInsertionPoint.End)
            {
                children.AddRange(items);
            }
            else
            {
                children.InsertRange(0, items);
            }

            foreach (T item in items)
            {
                item.PropertyChanged += this.Item_PropertyChanged;
                item.Parent = dstItem;
            }

            this.OnCollectionReset();
        }

        public void AddSibling(T item, T dstItem, ItemInsertionPosition position = ItemInsertionPosition.Before)
        {
            // After inserts just past dstItem, and Before inserts at its index; for example,
            // dstItem at index 2 with After puts the new item at 3.
            var offset = position == ItemInsertionPosition.After ? 1 : 0;

            var newItem = item;
            var parentItem = dstItem.Parent;

            newItem.Parent = parentItem;
            newItem.PropertyChanged += this.Item_PropertyChanged;

            if (parentItem == null)
            {
                this.Insert(this.IndexOf(dstItem) + offset, newItem);
                // The root Insert raises its own CollectionChanged, so this path needs no reset.
                return;
            }
            else
            {
                parentItem.Children.Insert(parentItem.Children.IndexOf(dstItem) + offset, newItem);
            }

            this.OnCollectionReset();
        }

        public void AddSiblings(IList<T> items, T dstItem, ItemInsertionPosition position = ItemInsertionPosition.Before)
        {
            var offset = position == ItemInsertionPosition.After ? 1 : 0;
            var parentItem = dstItem.Parent;

            // The index is read before any insertion, and the list then goes in as one block
            // starting there, keeping its order.
            int dstIndex =
    parentItem == null
        ? this.IndexOf(dstItem)
        : parentItem.Children.IndexOf(dstItem);

            dstIndex += offset;

            foreach (T item in items)
            {
                item.Parent = parentItem;
                item.PropertyChanged += this.Item_PropertyChanged;
            }

            if (parentItem == null)
            {
                this.InsertRange(dstIndex, items);
                return;
            }
            else
            {
                parentItem.Children.InsertRange(dstIndex, items);
            }

            this.OnCollectionReset();
        }

        /// <summary>
        /// Walks from target up through the Parent links and returns true when parent equals target
        /// or any of its ancestors; it returns false once it passes the root.
        /// </summary>
        public static bool IsParentDescendant(ITreeViewItemContext parent, ITreeViewItemContext target)
        {
            for (ITreeViewItemContext current = target; current != null; current = current.Parent)
            {
                if (current.Equals(parent))
                {
                    return true;
                }
            }

            return false;
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var item = sender as ITreeViewItemContext;

            this.TreeChanged?.Invoke();

            // Any change other than IsEditing ends text editing. Exempting IsEditing keeps
            // ExitTextEdit's own writes from calling the handler again.
            if (nameof(item.IsEditing) != e.PropertyName)
            {
                this.ExitTextEdit();
            }
        }

        public void Remove(T item)
        {
            if (item == null)
                return;

            item.PropertyChanged -= this.Item_PropertyChanged;

            if (item.Parent == null)
            {
                // base.Remove handles root items directly instead of passing back through this
                // overload.
                base.Remove(item);
            }
            else
            {
                item.Parent.Children.Remove(item);

                this.OnCollectionReset();
            }
        }

        public void Remove(IList<T> items)
        {
            if (items == null || items.Count == 0)
                return;

            var itemParentList = items.Select(item => item.Parent).Distinct();

            // Items spread over several parents, or lying at root level, are removed one at a
            // time; items that share one nested parent go out in a single RemoveRange followed by
            // one reset.
            if (itemParentList.Count() != 1 || itemParentList.First() == null)
            {
                foreach (T item in items)
                {
                    this.Remove(item);
                }
            }
            else
            {
                foreach (T item in items)
                {
                    item.PropertyChanged -= this.Item_PropertyChanged;
                }

                itemParentList.First().Children.RemoveRange(items);

                this.OnCollectionReset();
            }
        }

        public IList<ITreeViewItemContext> GetAllSelectedItemList()
        {
            return this.GetAllItemList().Where(item => item.IsSelected).ToList();
        }

        /// <summary>
        /// Order is depth-first pre-order: each root comes before its whole subtree. Example: root
        /// A with children B and C, where B has child D, gives A, B, D, C.
        /// </summary>
        public IList<ITreeViewItemContext> GetAllItemList()
        {
            var resutList = new List<ITreeViewItemContext>();

            foreach (T item in this)
            {
                resutList.Add(item);
                resutList.AddRange(this.GetAllItemList(item));
            }

            return resutList;
        }

        public IList<ITreeViewItemContext> GetAllItemList(ITreeViewItemContext parent)
        {
            var resutList = new List<ITreeViewItemContext>();

            foreach (ITreeViewItemContext item in parent.Children)
            {
                resutList.Add(item);
                resutList.AddRange(this.GetAllItemList(item));
            }

            return resutList;
        }

        public IList<ITreeViewItemContext> GetAllGroupItemList()
        {
            return this.GetAllItemList().Where(item => item.Children.Count > 0).ToList();
        }

        public ITreeViewItemContext GetMostDeepHierarchyItem(IEnumerable<ITreeViewItemContext> itemList)
        {
            // Keeps the first item with the largest Hierarchy, because a tie doesn't replace the
            // current maximum; Aggregate without a seed throws InvalidOperationException on an
            // empty sequence.
            return itemList.Aggregate((max, elem) => (max.Hierarchy < elem.Hierarchy) ? elem : max);
        }

        /// <summary>
        /// Collects leaves depth first: an item with children adds its descendants' leaves, and a
        /// childless item adds itself. Each visited item must be a T, or the cast throws.
        /// </summary>
        private static void GetAllTerminalItemList(IList<ITreeViewItemContext> InputItems, IList<T> OutputItems)
        {
            foreach (ITreeViewItemContext item in InputItems)
            {
                var tItem = (T)item;
                if (tItem.Children.Count != 0)
                {
                    GetAllTerminalItemList(tItem.Children, OutputItems);
                }
                else
                {
                    OutputItems.Add(tItem);
                }
            }
        }

        /// <summary>
        /// For inputs A, with children B and C, and D, with no children, the result is B, C, D.
        /// </summary>
        public static IList<T> GetAllTerminalItemList(IList<T> InputItems)
        {
            var resultItems = new List<T>();
            GetAllTerminalItemList(InputItems.Cast<ITreeViewItemContext>().ToList(), resultItems);

            return resultItems;
        }

        public void ExitTextEdit()
        {
            foreach (ITreeViewItemContext item in this.GetAllSelectedItemList())
            {
                item.IsEditing = false;
            }
        }

        /// <summary>
        /// Setting the value also sets it on the Children of every current group item, so nested
        /// collections are silenced together with the root; reads come from the base getter.
        /// </summary>
        public override bool SupressNotification
        {
            set
            {
                base.SupressNotification = value;

                foreach (ITreeViewItemContext item in this.GetAllGroupItemList())
                {
                    item.Children.SupressNotification = value;
                }
            }
        }

        /// <summary>
        /// Meant for a using block; notifications resume when the returned object is disposed.
        /// </summary>
        public IDisposable StopUpdating()
        {
            return new SupressNotificationHelper(this);
        }
    }
}
