// Plain stand-in for Xamarin.Mac's Foundation.NSObject (macOS only): key-value coding and observing over
// .NET properties and a key dictionary, main-thread calls through MainThread.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Foundation
{
    public class NSObject : IDisposable, IEquatable<NSObject>
    {
        private static long nextHandle = 1;
        private readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject>();
        private readonly List<Tuple<NSObject, string>> observers = new List<Tuple<NSObject, string>>();

        public static readonly NSString ChangeNewKey = new NSString("new");

        public NSObject()
        {
            Handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle));
            ObjCRuntime.Runtime.Register(this);
        }

        public NSObject(IntPtr handle)
        {
            Handle = handle;
        }

        public NSObject(NSCoder coder) : this()
        {
        }

        public IntPtr Handle { get; protected set; }

        public virtual string Description => GetType().Name;

        public virtual void AwakeFromNib()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Clones any object field by field, where Foundation's copy raises an exception for
        /// classes that do not adopt NSCopying.
        /// </summary>
        public virtual NSObject Copy()
        {
            return (NSObject)MemberwiseClone();
        }

        public virtual NSObject MutableCopy()
        {
            return Copy();
        }

        public virtual bool IsEqual(NSObject anObject)
        {
            return Equals(anObject);
        }

        public bool Equals(NSObject other)
        {
            return Equals((object)other);
        }

        public void InvokeOnMainThread(Action action)
        {
            MainThread.Invoke(action);
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            MainThread.BeginInvoke(action);
        }

        // runs the action on the main thread after the delay
        public void Invoke(Action action, double delay)
        {
            NSTimer.CreateScheduledTimer(delay, _ => action());
        }

        public void Invoke(Action action, TimeSpan delay)
        {
            Invoke(action, delay.TotalSeconds);
        }

        /// <summary>
        /// A key with no writable matching property goes into a side dictionary, whereas
        /// Foundation's key-value coding raises NSUnknownKeyException for an undefined key.
        /// </summary>
        public virtual void SetValueForKey(NSObject value, NSString key)
        {
            var property = FindProperty(key.ToString());
            WillChangeValue(key.ToString());
            if (property != null && property.CanWrite)
            {
                property.SetValue(this, FromObject(value, property.PropertyType));
            }
            else
            {
                values[key.ToString()] = value;
            }
            DidChangeValue(key.ToString());
        }

        /// <summary>
        /// An unknown key gives the stored value or null instead of raising NSUnknownKeyException
        /// as Foundation does.
        /// </summary>
        public virtual NSObject ValueForKey(NSString key)
        {
            var property = FindProperty(key.ToString());
            if (property != null)
            {
                var value = property.GetValue(this);
                switch (value)
                {
                    case bool b:
                        return new NSNumber(b);
                    case int i:
                        return new NSNumber(i);
                    case long l:
                        return new NSNumber(l);
                    case double d:
                        return new NSNumber(d);
                    case null:
                        return null;
                    default:
                        return value as NSObject ?? new NSString(value.ToString());
                }
            }
            NSObject found;
            return values.TryGetValue(key.ToString(), out found) ? found : null;
        }

        // a key's NSObject value as the .NET type of the property behind it
        private static object FromObject(NSObject value, Type type)
        {
            var number = value as NSNumber;
            if (type == typeof(string))
            {
                return value?.ToString();
            }
            if (number != null && type == typeof(bool))
            {
                return number.BoolValue;
            }
            if (number != null && type == typeof(int))
            {
                return number.Int32Value;
            }
            if (number != null && type == typeof(nint))
            {
                return number.NIntValue;
            }
            if (number != null && type == typeof(double))
            {
                return number.DoubleValue;
            }
            return value;
        }

        public virtual void WillChangeValue(string forKey)
        {
        }

        public virtual void DidChangeValue(string forKey)
        {
            foreach (var observer in observers.ToArray())
            {
                if (observer.Item2 == forKey)
                {
                    var change = new NSMutableDictionary();
                    change[ChangeNewKey] = ValueForKey(new NSString(forKey));
                    observer.Item1.ObserveValue(new NSString(forKey), this, change, IntPtr.Zero);
                }
            }
        }

        public void AddObserver(NSObject observer, NSString keyPath, NSKeyValueObservingOptions options, IntPtr context)
        {
            // Options and context are ignored: unlike KVO, Initial sends no immediate
            // notification, Old and Prior add nothing, and ObserveValue always receives
            // IntPtr.Zero as context.
            observers.Add(Tuple.Create(observer, keyPath.ToString()));
        }

        public void RemoveObserver(NSObject observer, NSString keyPath)
        {
            observers.RemoveAll(o => o.Item1 == observer && o.Item2 == keyPath.ToString());
        }

        public virtual void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
        }

        public override string ToString()
        {
            return Description;
        }

        private PropertyInfo FindProperty(string key)
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                var export = property.GetCustomAttribute<ExportAttribute>();
                if ((export != null && export.Selector == key) || property.Name == key)
                {
                    return property;
                }
            }
            return null;
        }
    }

    public enum NSKeyValueObservingOptions : ulong
    {
        New = 1,
        Old = 2,
        Initial = 4,
        Prior = 8,
    }
}
