// Plain stand-in for Xamarin.Mac's ObjCRuntime (macOS only): selectors and classes by name, objects by handle.
using System;
using System.Collections.Generic;
using Foundation;

namespace ObjCRuntime
{
    public class Selector
    {
        public Selector(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override bool Equals(object obj) => obj is Selector other && other.Name == Name;

        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
    }

    public class Class
    {
        public Class(Type type)
        {
            Type = type;
        }

        public Class(string name)
        {
            Name = name;
        }

        public Type Type { get; }

        public string Name { get; }
    }

    public static class Runtime
    {
        private static readonly Dictionary<IntPtr, WeakReference<NSObject>> objects = new Dictionary<IntPtr, WeakReference<NSObject>>();

        public static void Register(NSObject obj)
        {
            lock (objects)
            {
                objects[obj.Handle] = new WeakReference<NSObject>(obj);
            }
        }

        /// <summary>
        /// only objects passed to Register are found, whereas Xamarin.Mac builds a managed wrapper
        /// for a live native handle it has not seen.
        /// </summary>
        public static NSObject GetNSObject(IntPtr ptr)
        {
            NSObject obj = null;
            lock (objects)
            {
                WeakReference<NSObject> reference;
                if (objects.TryGetValue(ptr, out reference))
                {
                    reference.TryGetTarget(out obj);
                }
            }
            return obj;
        }
    }
}
