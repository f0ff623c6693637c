/*
 * Defines id-bearing collectable items and generic containers for them: ICollection exposes
 * ordered items with lookup by index or id, ICollection2 adds moving, position lookup and a count,
 * and the container interfaces wrap an ICollection2 of their items.
 */
using System.Collections.Generic;

namespace ScanCanvas
{
    public interface ICollectable
    {
        int Id { get; }
        void ForceSetId(int id);
    }
    public interface IBaseContainer<T> : ICollectable where T : ICollectable
    {
        ICollection2<T> Items { get; }
        int Add(T obj);
        void Remove(T obj);
        void RemoveAt(int index);
        void Clear();
    }
    public interface IBaseSCObjectContainer : IBaseContainer<IScanCanvasObject>, ICollectable
    {
        int Move(int index, IScanCanvasObject obj);
        void RemoveForAdd(IScanCanvasObject obj);
    }

    /// <summary>
    /// TopIsLast is 0 and TopIsFirst is 1; Stack and First equal TopIsFirst, and INDEX equals
    /// TopIsLast.
    /// </summary>
    public enum CollectionOrder
    {
        TopIsLast,
        TopIsFirst,
        Stack = TopIsFirst,
        First = TopIsFirst,
        INDEX = TopIsLast,
    }
    public interface ICollection<T> where T : ICollectable
    {
        CollectionOrder Order { get; }

        /// <summary>
        /// This default interface member forwards enumeration to Items, so implementers need not
        /// write their own enumerator.
        /// </summary>
        IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IList<T> Items { get; }
        bool IsValid(int index);
        int Add(T item);
        void Remove(T item);
        void Remove(int Id);
        T Find(int Id);
        void Clear();
        T this[int index] { get; }
    }
    public interface ICollection2<T> : ICollection<T> where T : ICollectable
    {
        int Move(int index, T item);
        int IndexOf(T item);
        int Count { get; }
    }
}
