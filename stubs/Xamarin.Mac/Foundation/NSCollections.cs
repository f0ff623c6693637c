// Plain stand-in for Xamarin.Mac's Foundation collections (macOS only): arrays, dictionaries, sets, index sets and paths.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
    public class NSArray : NSObject, IEnumerable<NSObject>
    {
        protected readonly List<NSObject> items = new List<NSObject>();

        public NSArray()
        {
        }

        public NSArray(IEnumerable<NSObject> objects)
        {
            items.AddRange(objects);
        }

        public nuint Count => (nuint)items.Count;

        public static NSArray FromNSObjects(params NSObject[] items)
        {
            return new NSArray(items);
        }

        public static NSArray FromStrings(params string[] items)
        {
            return new NSArray(items.Select(s => (NSObject)new NSString(s)));
        }

        public T GetItem<T>(nuint index) where T : NSObject
        {
            return items[(int)index] as T;
        }

        public NSObject ValueAt(nuint index)
        {
            return items[(int)index];
        }

        public static T[] ArrayFromHandle<T>(IntPtr handle) where T : NSObject
        {
            // Ignores the handle and always gives an empty array, unlike Xamarin.Mac, which reads
            // the elements of the native NSArray at that handle.
            return new T[0];
        }

        public IEnumerator<NSObject> GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NSMutableArray : NSArray
    {
        public void Add(NSObject obj)
        {
            items.Add(obj);
        }

        public void Insert(NSObject obj, nint index)
        {
            items.Insert((int)index, obj);
        }

        public void InsertObjects(NSObject[] objects, NSIndexSet atIndexes)
        {
            var i = 0;
            foreach (var index in atIndexes.ToArray())
            {
                items.Insert((int)index, objects[i++]);
            }
        }

        public void RemoveObject(nint index)
        {
            items.RemoveAt((int)index);
        }

        public void RemoveObjectsAtIndexes(NSIndexSet indexSet)
        {
            foreach (var index in indexSet.ToArray().OrderByDescending(i => i))
            {
                items.RemoveAt((int)index);
            }
        }

        public void RemoveAllObjects()
        {
            items.Clear();
        }
    }

    public class NSDictionary : NSObject, IEnumerable<KeyValuePair<NSObject, NSObject>>
    {
        protected readonly Dictionary<NSObject, NSObject> entries = new Dictionary<NSObject, NSObject>();

        public NSDictionary()
        {
        }

        public nuint Count => (nuint)entries.Count;

        public NSObject[] Keys => entries.Keys.ToArray();

        public NSObject[] Values => entries.Values.ToArray();

        /// <summary>
        /// The setter stores the value even on this immutable class, while Xamarin.Mac's
        /// NSDictionary setter throws NotSupportedException and only NSMutableDictionary stores it.
        /// </summary>
        public virtual NSObject this[NSObject key]
        {
            get { return ObjectForKey(key); }
            set { entries[key] = value; }
        }

        public virtual NSObject this[NSString key]
        {
            get { return ObjectForKey(key); }
            set { entries[key] = value; }
        }

        public virtual NSObject this[string key]
        {
            get { return ObjectForKey(new NSString(key)); }
            set { entries[new NSString(key)] = value; }
        }

        public NSObject ObjectForKey(NSObject key)
        {
            NSObject value;
            return key != null && entries.TryGetValue(key, out value) ? value : null;
        }

        public bool ContainsKey(NSObject key)
        {
            return entries.ContainsKey(key);
        }

        public override void SetValueForKey(NSObject value, NSString key)
        {
            entries[key] = value;
        }

        public override NSObject ValueForKey(NSString key)
        {
            return ObjectForKey(key);
        }

        public IEnumerator<KeyValuePair<NSObject, NSObject>> GetEnumerator()
        {
            return entries.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NSMutableDictionary : NSDictionary
    {
        public NSMutableDictionary()
        {
        }

        public NSMutableDictionary(NSDictionary other, bool copyItems)
        {
            // copyItems is ignored and the same value objects are shared, whereas Foundation sends
            // each value a copy message when it is true.
            foreach (var entry in other ?? new NSDictionary())
            {
                entries[entry.Key] = entry.Value;
            }
        }

        public void Add(NSObject key, NSObject value)
        {
            entries[key] = value;
        }

        public void Remove(NSObject key)
        {
            entries.Remove(key);
        }
    }

    public class NSDictionary<TKey, TValue> : NSDictionary where TKey : NSObject where TValue : NSObject
    {
    }

    public class NSSet : NSObject, IEnumerable<NSObject>
    {
        private readonly List<NSObject> items = new List<NSObject>();

        public NSSet(params NSObject[] objs)
        {
            items.AddRange(objs.Distinct());
        }

        public nuint Count => (nuint)items.Count;

        public NSObject AnyObject => items.FirstOrDefault();

        public T[] ToArray<T>() where T : NSObject
        {
            return items.OfType<T>().ToArray();
        }

        public IEnumerator<NSObject> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class NSSet<T> : NSSet where T : NSObject
    {
        public NSSet(params T[] objs) : base(objs)
        {
        }
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        private readonly SortedSet<nuint> indexes = new SortedSet<nuint>();

        public NSIndexSet()
        {
        }

        public NSIndexSet(nint value)
        {
            indexes.Add((nuint)value);
        }

        public NSIndexSet(int value) : this((nint)value)
        {
        }

        public nuint Count => (nuint)indexes.Count;

        /// <summary>
        /// An empty set gives nuint.MaxValue here, while Foundation gives NSNotFound, which equals
        /// nint.MaxValue.
        /// </summary>
        public nuint FirstIndex => indexes.Count == 0 ? nuint.MaxValue : indexes.Min;

        public nuint LastIndex => indexes.Count == 0 ? nuint.MaxValue : indexes.Max;

        public static NSIndexSet FromArray(int[] items)
        {
            var set = new NSIndexSet();
            foreach (var i in items)
            {
                set.indexes.Add((nuint)i);
            }
            return set;
        }

        public static NSIndexSet FromArray(nint[] items)
        {
            return FromArray(items.Select(i => (int)i).ToArray());
        }

        public static NSIndexSet FromNSRange(NSRange indexRange)
        {
            return FromArray(Enumerable.Range((int)indexRange.Location, (int)indexRange.Length).ToArray());
        }

        public bool Contains(nuint index)
        {
            return indexes.Contains(index);
        }

        public bool Contains(nint index)
        {
            return index >= 0 && indexes.Contains((nuint)index);
        }

        public bool Contains(int index)
        {
            return Contains((nint)index);
        }

        public nuint[] ToArray()
        {
            return indexes.ToArray();
        }

        public IEnumerator<nuint> GetEnumerator()
        {
            return indexes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// Adds no members, unlike Foundation's mutable index set, which can add and remove indexes.
    /// </summary>
    public class NSMutableIndexSet : NSIndexSet
    {
    }

    public class NSIndexPath : NSObject
    {
        public nint Item { get; private set; }

        public nint Section { get; private set; }

        public static NSIndexPath FromItemSection(nint item, nint section)
        {
            return new NSIndexPath { Item = item, Section = section };
        }

        public override bool Equals(object obj)
        {
            return obj is NSIndexPath other && other.Item == Item && other.Section == Section;
        }

        public override int GetHashCode()
        {
            return (int)(Item * 397 + Section);
        }
    }
}
