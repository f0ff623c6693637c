/*
 * Keeps a most-recently-used list: Add only appends to a raw list, and every read goes through a
 * computed view that drops older duplicates and keeps the newest Size entries in insertion order.
 * Refresh writes that view back into the raw list, and both removing methods call it first so they
 * act on what callers see.
 */
namespace TORMENEX.Core.Model
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class RecentUsedContainer<T> : ICollection<T>
    {
        private List<T> data;

        private IEnumerable<T> view
        {
            get
            {
                // Example with raw data a,b,a,c and Size 2: reversing gives c,a,b,a, Distinct
                // keeps the first (newest) copy giving c,a,b, Take gives c,a, and the second
                // Reverse yields a,c.
                return this.data.AsEnumerable().Reverse().Distinct().Take(this.Size).Reverse();
            }
        }

        public RecentUsedContainer()
        {
            this.data = new List<T>();
            this.Size = int.MaxValue;
        }

        public RecentUsedContainer(int size)
        {
            this.data = new List<T>();
            this.Size = size;
        }

        public RecentUsedContainer(IEnumerable<T> collection)
        {
            this.data = new List<T>(collection);
            this.Size = int.MaxValue;
        }

        public RecentUsedContainer(IEnumerable<T> collection, int size)
        {
            this.data = new List<T>(collection);
            this.Size = size;
        }

        public int Size { get; set; }

        #region Implementation of ICollection<T>

        public int Count
        {
            get
            {
                // The view is rebuilt on every call, so Count costs a full pass over the raw list.
                return this.view.Count();
            }
        }

        #endregion Implementation of ICollection<T>

        #region Implementation of ICollection<T>

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public void Add(T item)
        {
            this.data.Add(item);
        }

        public void Clear()
        {
            this.data.Clear();
        }

        public void Refresh()
        {
            this.data = this.view.ToList();
        }

        public bool Contains(T item)
        {
            return this.view.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.view.ToList().CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.view.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var i in this.view)
            {
                yield return i;
            }
        }

        public bool Remove(T item)
        {
            // Without this Refresh, List.Remove would delete the oldest copy of a duplicated item,
            // and a newer copy would stay visible in the view.
            this.Refresh();
            return this.data.Remove(item);
        }

        public bool RemoveLast()
        {
            this.Refresh();
            if (this.data.Count == 0)
                return false;

            this.data.RemoveAt(this.data.Count - 1);
            return true;
        }

        #endregion Implementation of ICollection<T>
    }
}
