// Plain stand-in for macOS nib loading (macOS only): a controller created with a nib name gets the objects of
// <name>.xib beside the program (their classes, outlets and actions); what a nib does not name is made from the
// declared type of the owner's outlet. Each object is made through its initWithCoder: constructor and then
// receives AwakeFromNib, as from a nib.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public static class NibLoader
    {
        private static Dictionary<string, Type> registered;

        // the class registered under an Objective-C name ([Register("Name")]) or of that .NET name
        public static Type FindType(string name)
        {
            if (registered == null)
            {
                registered = new Dictionary<string, Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var type in types.Where(t => typeof(NSObject).IsAssignableFrom(t) && !t.IsAbstract))
                    {
                        var register = type.GetCustomAttribute<RegisterAttribute>(false);
                        registered[register?.Name ?? type.Name] = type;
                    }
                }
            }
            Type found;
            return registered.TryGetValue(name, out found) ? found : null;
        }

        public static NSObject Create(Type type)
        {
            var coderCtor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(NSCoder) }, null);
            if (coderCtor != null)
            {
                return (NSObject)coderCtor.Invoke(new object[] { new NSCoder() });
            }
            var handleCtor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr) }, null);
            if (handleCtor != null)
            {
                return (NSObject)handleCtor.Invoke(new object[] { IntPtr.Zero });
            }
            return (NSObject)Activator.CreateInstance(type, true);
        }

        public static NSView LoadView(string nibName, NSObject owner)
        {
            var created = new List<NSObject>();
            var root = NibFile.Load(nibName, owner, created) as NSView;
            if (root == null)
            {
                var type = FindType(nibName);
                root = (NSView)Create(type != null && typeof(NSView).IsAssignableFrom(type) ? type : typeof(NSView));
                root.Frame = new CGRect(0, 0, 480, 360);
                created.Add(root);
            }
            FillOutlets(owner, root, created);
            FillOutlets(root, root, created);
            Awake(created, owner);
            return root;
        }

        public static NSWindow LoadWindow(string nibName, NSObject owner)
        {
            var created = new List<NSObject>();
            var window = NibFile.Load(nibName, owner, created) as NSWindow;
            if (window == null)
            {
                var type = FindType(nibName);
                window = (NSWindow)Create(type != null && typeof(NSWindow).IsAssignableFrom(type) ? type : typeof(NSWindow));
            }
            FillOutlets(owner, window.ContentView, created);
            FillOutlets(window, window.ContentView, created);
            foreach (var o in created)
            {
                o.AwakeFromNib();
            }
            return window;
        }

        private static void Awake(List<NSObject> created, NSObject owner)
        {
            foreach (var o in created)
            {
                o.AwakeFromNib();
            }
            owner.AwakeFromNib();
        }

        public static IEnumerable<PropertyInfo> Outlets(Type type)
        {
            var seen = new HashSet<string>();
            for (var t = type; t != null && t != typeof(NSObject); t = t.BaseType)
            {
                foreach (var p in t.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (p.GetCustomAttribute<OutletAttribute>() != null && p.CanWrite && seen.Add(p.Name))
                    {
                        yield return p;
                    }
                }
            }
        }

        // every outlet the nib left empty gets an object of its declared type, placed in the root view
        private static void FillOutlets(NSObject owner, NSView root, List<NSObject> created)
        {
            foreach (var outlet in Outlets(owner.GetType()))
            {
                if (outlet.GetValue(owner) != null || outlet.PropertyType.IsAbstract || outlet.PropertyType.IsInterface || !typeof(NSObject).IsAssignableFrom(outlet.PropertyType))
                {
                    continue;
                }
                var value = Create(outlet.PropertyType);
                var view = value as NSView;
                if (view != null && view != root)
                {
                    view.Identifier = view.Identifier ?? outlet.Name;
                    if (view.Frame.IsEmpty)
                    {
                        view.Frame = new CGRect(0, 0, 100, 22);
                    }
                    root.AddSubview(view);
                }
                outlet.SetValue(owner, value);
                created.Add(value);
            }
        }
    }

    // the .xib reading (filled in with the host's start); no file, no objects
    internal static class NibFile
    {
        public static NSObject Load(string nibName, NSObject owner, List<NSObject> created)
        {
            return null;
        }
    }
}
