/*
 * Gives every collectable object a lazily assigned integer id from one static counter, and wraps a
 * List<T> of such objects with insert and move by position and linear lookup by id.
 * CollectableBase draws an id from the counter on the first read of Id. Static helpers read,
 * overwrite or raise the counter, and ForceSetId stores an id directly. Collections<T> routes both
 * Add and Move through Move, which first pulls the item out if present and then inserts or appends
 * it.
 */
using System;
using System.Collections.Generic;

namespace ScanCanvas.Collections
{
    public class CollectableBase : ICollectable
    {
        // IDがユニークになるように、初回取得時にIdをインクリメント
        private static int mCollectableId = 1;
        /// <summary>
        /// -1 marks "no id yet"; any negative value stored through ForceSetId also makes the next
        /// read of Id take a fresh id from the counter.
        /// </summary>
        protected int mId = -1;
        public int Id
        {
            get
            {
                // Example: with the counter at 1, the first object read gets 1 and the counter
                // becomes 2; later reads of the same object keep returning 1.
                if (mId < 0)
                    mId = mCollectableId++;
                return mId;
            }
        }

        public void ForceSetId(int id) { mId = id; }

        public static int GetCollectableId()
        {
            return mCollectableId;
        }

        public static void ForceSetCollectableId(int id)
        {
            mCollectableId = id;
        }

        /// <summary>
        /// Only ever raises the counter: at 5, newId 3 leaves 5 and newId 9 sets 9, so the next
        /// fresh id is 9.
        /// </summary>
        public static void ForceSetMaxCollectableId(int newId)
        {
            mCollectableId = Math.Max(mCollectableId, newId);
        }
    }

    public sealed class Collections<T> : IEnumerable<ICollectable>, ICollection2<T>, ICollection<T> where T : ICollectable
    {
        private List<T> mItems;

        public CollectionOrder Order { get; private set; }

        public IList<T> Items
        {
            get { return mItems; }
        }

        /// <summary>
        /// Out-of-range indexes return default(T) instead of throwing.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (IsValid(index))
                    return Items[index];

                return default(T);
            }
        }

        public int Count
        {
            get { return mItems.Count; }
        }

        public Collections(CollectionOrder order)
        {
            Order = order;
            mItems = new List<T>();
        }

        // index 番目に要素があるかどうか
        public bool IsValid(int index)
        {
            return index > -1 && index < Items.Count;
        }

        /// <summary>
        /// The index counts positions after the item has been taken out. Example: in [A,B,C],
        /// Move(1,A) removes A to get [B,C] and inserts it to give [B,A,C], returning 1. Move(5,A)
        /// appends to give [B,C,A] and returns 2. A negative index or a null item returns -1 with
        /// the list unchanged.
        /// </summary>
        public int Move(int index, T item)
        {
            if (index < 0 || item == null)
                return -1;

            // 既にあるなら、リストから一回消す
            if (Items.IndexOf(item) > -1)
                Items.Remove(item);

            // indexで挿入できるならOK
            if (index < Items.Count)
            {
                Items.Insert(index, item);
            }
            // indexがItemsの要素数を超えているならば末尾に追加して, indexを修正
            else
            {
                Items.Add(item);
                index = Items.Count - 1;
            }

            // 挿入できたかどうかのチェック
            if (Items[index].Id == item.Id)
                return index;

            return -1;
        }

        /// <summary>
        /// Passing the current Count means an item already in the list shrinks the list on removal,
        /// falls into the append branch, and moves to the end.
        /// </summary>
        public int Add(T item)
        {
            int index = mItems.Count;
            return Move(index, item);
        }

        public void Remove(int Id)
        {
            // An Id that no item has finds default(T), and nothing is removed.
            var removeItem = Find(Id);
            if (removeItem != null) Remove(removeItem);
        }
        public void Remove(T item)
        {
            mItems.Remove(item);
        }

        public T Find(int Id)
        {
            foreach (T item in mItems)
                if (item.Id == Id)
                    return item;

            return default(T);
        }

        public void Clear()
        {
            mItems.Clear();
        }
        
        public int IndexOf(T item)
        {
            return mItems.IndexOf(item);
        }

        #region Interface
        System.Collections.Generic.IEnumerator<ICollectable> IEnumerable<ICollectable>.GetEnumerator()
        {
            // Yields the stored items typed as ICollectable so the collection can be enumerated
            // without knowing T.
            foreach (T item in mItems)
                yield return item;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mItems.GetEnumerator();
        }
        #endregion
    }
}
