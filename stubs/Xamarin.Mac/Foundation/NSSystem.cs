// Plain stand-in for Xamarin.Mac's Foundation system classes (macOS only): bundle, process, defaults,
// notifications, timers, tasks and keyed archives, answered from the running .NET process.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Foundation
{
    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();

        /// <summary>
        /// Built from the entry assembly's name, whereas Foundation reads CFBundleIdentifier from
        /// the bundle's Info.plist.
        /// </summary>
        public string BundleIdentifier => "jp.renvelor." + (Assembly.GetEntryAssembly()?.GetName().Name ?? "app");

        public string BundlePath => AppContext.BaseDirectory;

        public string ResourcePath => AppContext.BaseDirectory;

        /// <summary>
        /// Holds only these four keys, computed on each read from the entry assembly, unlike
        /// Foundation, which returns the whole Info.plist.
        /// </summary>
        public NSDictionary InfoDictionary
        {
            get
            {
                var name = Assembly.GetEntryAssembly()?.GetName();
                var info = new NSMutableDictionary();
                var version = name?.Version ?? new Version(1, 0, 0);
                info["CFBundleShortVersionString"] = new NSString(version.ToString(3));
                info["CFBundleVersion"] = new NSString(version.ToString());
                info["CFBundleName"] = new NSString(name?.Name ?? string.Empty);
                info["CFBundleIdentifier"] = new NSString(BundleIdentifier);
                return info;
            }
        }

        public string PathForResource(string name, string ofType)
        {
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, string.IsNullOrEmpty(ofType) ? name : name + "." + ofType);
            return System.IO.File.Exists(path) ? path : null;
        }
    }

    public class NSCoder : NSObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Encode(int val, string key)
        {
            values[key] = val;
        }

        public void Encode(NSObject val, string key)
        {
            values[key] = val;
        }

        public int DecodeInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? (int)value : 0;
        }

        public NSObject DecodeObject(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? value as NSObject : null;
        }
    }

    public interface INSCoding
    {
        void EncodeTo(NSCoder encoder);
    }

    // the archive keeps the class and what its EncodeTo wrote; unarchiving calls its initWithCoder: constructor
    internal sealed class NSKeyedArchive : NSData
    {
        public NSKeyedArchive(Type type, NSCoder coder) : base(System.Text.Encoding.UTF8.GetBytes(type.FullName))
        {
            Type = type;
            Coder = coder;
        }

        public Type Type { get; }

        public NSCoder Coder { get; }
    }

    public class NSKeyedArchiver : NSCoder
    {
        public static NSData ArchivedDataWithRootObject(NSObject root)
        {
            var coder = new NSCoder();
            (root as INSCoding)?.EncodeTo(coder);
            return new NSKeyedArchive(root.GetType(), coder);
        }
    }

    public class NSKeyedUnarchiver : NSCoder
    {
        public static NSObject UnarchiveObject(NSData data)
        {
            var archive = data as NSKeyedArchive;
            // Only archives made by ArchivedDataWithRootObject in this process unarchive, and any
            // other NSData gives null, unlike Foundation, which decodes keyed-archive bytes from
            // any source.
            return archive == null ? null : (NSObject)Activator.CreateInstance(archive.Type, archive.Coder);
        }
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        public string OperatingSystemName => Environment.OSVersion.Platform.ToString();

        public string OperatingSystemVersionString => RuntimeInformation.OSDescription;

        public NSOperatingSystemVersion OperatingSystemVersion => new NSOperatingSystemVersion(Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, Environment.OSVersion.Version.Build);

        public int ProcessIdentifier => Environment.ProcessId;

        public string[] Arguments => Environment.GetCommandLineArgs();

        public bool IsOperatingSystemAtLeastVersion(NSOperatingSystemVersion version)
        {
            var current = OperatingSystemVersion;
            // Compares major and minor only, whereas Foundation also compares the patch version
            // when major and minor are equal.
            return current.Major != version.Major ? current.Major > version.Major : current.Minor >= version.Minor;
        }
    }

    /// <summary>
    /// Values live only in this process's memory, unlike Foundation's defaults, which persist
    /// between launches.
    /// </summary>
    public class NSUserDefaults : NSObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults();

        public void SetBool(bool value, string defaultName)
        {
            values[defaultName] = value;
        }

        public void SetInt(nint value, string defaultName)
        {
            values[defaultName] = value;
        }

        public void SetString(string value, string defaultName)
        {
            values[defaultName] = value;
        }

        public bool BoolForKey(string defaultName)
        {
            object value;
            return values.TryGetValue(defaultName, out value) && value is bool b && b;
        }

        public string StringForKey(string defaultName)
        {
            object value;
            return values.TryGetValue(defaultName, out value) ? value as string : null;
        }

        /// <summary>
        /// Writes nothing and reports success.
        /// </summary>
        public bool Synchronize()
        {
            return true;
        }
    }

    public class NSNotification : NSObject
    {
        public NSNotification(string name, NSObject obj)
        {
            Name = name;
            Object = obj;
        }

        public string Name { get; }

        public NSObject Object { get; }

        public NSDictionary UserInfo { get; set; }
    }

    public class NSNotificationCenter : NSObject
    {
        private sealed class Observer : NSObject
        {
            public string Name;
            public Action<NSNotification> Handler;
            public NSObject FromObject;
        }

        private readonly List<Observer> observers = new List<Observer>();

        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject)
        {
            var observer = new Observer { Name = aName?.ToString(), Handler = notify, FromObject = fromObject };
            lock (observers)
            {
                observers.Add(observer);
            }
            return observer;
        }

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify)
        {
            return AddObserver(aName, notify, null);
        }

        public void RemoveObserver(NSObject observer)
        {
            lock (observers)
            {
                observers.Remove(observer as Observer);
            }
        }

        public void RemoveObservers(IEnumerable<NSObject> keys)
        {
            foreach (var key in keys)
            {
                RemoveObserver(key);
            }
        }

        public void PostNotificationName(string aName, NSObject anObject)
        {
            PostNotification(new NSNotification(aName, anObject));
        }

        public void PostNotification(NSNotification notification)
        {
            Observer[] current;
            lock (observers)
            {
                current = observers.Where(o => (o.Name == null || o.Name == notification.Name) && (o.FromObject == null || o.FromObject == notification.Object)).ToArray();
            }
            foreach (var observer in current)
            {
                observer.Handler(notification);
            }
        }
    }

    // fires on the main thread's queue (the host's loop), once or repeating, until invalidated
    public class NSTimer : NSObject
    {
        private System.Threading.Timer timer;

        public bool IsValid => timer != null;

        public static NSTimer CreateScheduledTimer(double seconds, Action<NSTimer> block)
        {
            return CreateScheduledTimer(seconds, false, block);
        }

        public static NSTimer CreateScheduledTimer(double seconds, bool repeats, Action<NSTimer> block)
        {
            var nsTimer = new NSTimer();
            var period = TimeSpan.FromSeconds(seconds);
            nsTimer.timer = new System.Threading.Timer(_ => MainThread.BeginInvoke(() =>
            {
                if (nsTimer.timer == null)
                {
                    return;
                }
                if (!repeats)
                {
                    nsTimer.Invalidate();
                }
                block(nsTimer);
            }), null, period, repeats ? period : System.Threading.Timeout.InfiniteTimeSpan);
            return nsTimer;
        }

        public void Invalidate()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public class NSTask : NSObject
    {
        private Process process;

        public string LaunchPath { get; set; }

        public string[] Arguments { get; set; }

        public void Launch()
        {
            var info = new ProcessStartInfo(LaunchPath) { UseShellExecute = false };
            foreach (var argument in Arguments ?? new string[0])
            {
                info.ArgumentList.Add(argument);
            }
            process = Process.Start(info);
        }

        public void WaitUntilExit()
        {
            process?.WaitForExit();
        }
    }
}
