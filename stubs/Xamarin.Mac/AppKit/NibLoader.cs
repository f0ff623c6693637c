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
                // the program's own classes go last: a name it registers too (its "AppDelegate") is its own
                var entry = Assembly.GetEntryAssembly();
                foreach (var reference in entry?.GetReferencedAssemblies() ?? new AssemblyName[0])
                {
                    Assembly.Load(reference);
                }
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry))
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
            // When no nib file is found, this stub makes a bare 480 by 360 view of the named type
            // or of NSView; AppKit raises an exception when a view controller's nib cannot be
            // loaded.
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
            // A missing nib still gives a window in this stub; AppKit leaves the window
            // controller's window null.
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
            // AppKit leaves null any outlet that no connection names; only this stub creates
            // objects for such outlets.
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

    // reads <name>.xib beside the program: the objects (element name or customClass), their frames, titles, subviews,
    // menus and table prototypes, then the outlet and action connections; File's Owner (id -2) is the owner
    internal static class NibFile
    {
        private static readonly Dictionary<string, Type> elementTypes = new Dictionary<string, Type>
        {
            { "customObject", typeof(NSObject) }, { "customView", typeof(NSView) }, { "view", typeof(NSView) }, { "window", typeof(NSWindow) },
            { "panel", typeof(NSPanel) }, { "button", typeof(NSButton) }, { "textField", typeof(NSTextField) }, { "secureTextField", typeof(NSSecureTextField) },
            { "searchField", typeof(NSSearchField) }, { "popUpButton", typeof(NSPopUpButton) }, { "imageView", typeof(NSImageView) },
            { "scrollView", typeof(NSScrollView) }, { "clipView", typeof(NSClipView) }, { "tableView", typeof(NSTableView) },
            { "outlineView", typeof(NSOutlineView) }, { "collectionView", typeof(NSCollectionView) }, { "textView", typeof(NSTextView) },
            { "wkWebView", typeof(WebKit.WKWebView) }, { "splitView", typeof(NSSplitView) }, { "stackView", typeof(NSStackView) },
            { "tabView", typeof(NSTabView) }, { "box", typeof(NSBox) }, { "slider", typeof(NSSlider) }, { "progressIndicator", typeof(NSProgressIndicator) },
            { "menu", typeof(NSMenu) }, { "menuItem", typeof(NSMenuItem) }, { "tableCellView", typeof(NSTableCellView) }, { "tableRowView", typeof(NSTableRowView) },
            { "viewController", typeof(NSViewController) }, { "collectionViewItem", typeof(NSCollectionViewItem) }, { "arrayController", typeof(NSArrayController) },
            { "popover", typeof(NSPopover) }, { "colorWell", typeof(NSColorWell) },
        };

        public static NSObject Load(string nibName, NSObject owner, List<NSObject> created)
        {
            // This stub reads the .xib source beside the program; AppKit loads the compiled nib
            // from the bundle's resources.
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, nibName + ".xib");
            if (!System.IO.File.Exists(path))
            {
                return null;
            }
            var document = System.Xml.Linq.XDocument.Load(path);
            var objects = new Dictionary<string, NSObject> { { "-2", owner }, { "-3", NSApplication.SharedApplication } };
            var roots = new List<NSObject>();
            foreach (var element in document.Root.Element("objects")?.Elements() ?? Enumerable.Empty<System.Xml.Linq.XElement>())
            {
                var id = (string)element.Attribute("id");
                if (id == "-1" || id == "-2" || id == "-3")
                {
                    continue;
                }
                var made = Make(element, objects, created);
                if (made != null)
                {
                    roots.Add(made);
                }
            }
            foreach (var element in document.Descendants("connections"))
            {
                var source = Source(element.Parent, objects);
                foreach (var connection in element.Elements())
                {
                    Connect(source, connection, objects);
                }
            }
            return roots.FirstOrDefault(r => !(r is NSApplicationDelegate) && r.GetType() != typeof(NSObject)) ?? roots.FirstOrDefault();
        }

        private static NSObject Source(System.Xml.Linq.XElement element, Dictionary<string, NSObject> objects)
        {
            NSObject source;
            return objects.TryGetValue((string)element.Attribute("id") ?? string.Empty, out source) ? source : null;
        }

        private static NSObject Make(System.Xml.Linq.XElement element, Dictionary<string, NSObject> objects, List<NSObject> created)
        {
            Type type;
            var customClass = (string)element.Attribute("customClass");
            if (customClass != null)
            {
                // An unknown custom class throws here; AppKit logs it and makes an object of the
                // element's own class instead.
                type = NibLoader.FindType(customClass) ?? throw new InvalidOperationException("Unknown class in nib: " + customClass);
            }
            else if (!elementTypes.TryGetValue(element.Name.LocalName, out type))
            {
                // Elements that are not in the table above give null and their whole subtree is
                // skipped, unlike AppKit, which unarchives every object in the nib.
                return null;
            }
            var made = NibLoader.Create(type);
            var id = (string)element.Attribute("id");
            if (id != null)
            {
                objects[id] = made;
            }
            created.Add(made);
            Configure(made, element, objects, created);
            return made;
        }

        // a new view of a table's cell or row prototype: its objects, their connections among themselves and to File's Owner
        private static NSView Prototype(System.Xml.Linq.XElement element, NSObject owner)
        {
            var objects = new Dictionary<string, NSObject> { { "-2", owner }, { "-3", NSApplication.SharedApplication } };
            var created = new List<NSObject>();
            var view = (NSView)Make(element, objects, created);
            foreach (var connections in element.Descendants("connections"))
            {
                var source = Source(connections.Parent, objects);
                foreach (var connection in connections.Elements())
                {
                    Connect(source, connection, objects);
                }
            }
            foreach (var o in created)
            {
                o.AwakeFromNib();
            }
            return view;
        }

        private static CGRect Rect(System.Xml.Linq.XElement element, string key)
        {
            var rect = element.Elements("rect").FirstOrDefault(r => (string)r.Attribute("key") == key);
            if (rect == null)
            {
                return CGRect.Empty;
            }
            Func<string, double> value = name => double.Parse((string)rect.Attribute(name) ?? "0", System.Globalization.CultureInfo.InvariantCulture);
            return new CGRect(value("x"), value("y"), value("width"), value("height"));
        }

        private static void Configure(NSObject made, System.Xml.Linq.XElement element, Dictionary<string, NSObject> objects, List<NSObject> created)
        {
            var title = (string)element.Attribute("title");
            var identifier = (string)element.Attribute("identifier");
            var hidden = (string)element.Attribute("hidden") == "YES";
            var enabled = (string)element.Attribute("enabled") != "NO";
            switch (made)
            {
                case NSWindow window:
                    window.Title = title ?? string.Empty;
                    window.Identifier = identifier;
                    var contentRect = Rect(element, "contentRect");
                    if (!contentRect.IsEmpty)
                    {
                        window.SetFrame(contentRect, false);
                    }
                    var content = element.Elements("view").FirstOrDefault(v => (string)v.Attribute("key") == "contentView") ?? element.Elements().FirstOrDefault(e => elementTypes.ContainsKey(e.Name.LocalName) || e.Attribute("customClass") != null);
                    if (content != null)
                    {
                        var contentView = Make(content, objects, created) as NSView;
                        if (contentView != null)
                        {
                            window.ContentView = contentView;
                        }
                    }
                    return;
                case NSMenu menu:
                    menu.Title = title ?? string.Empty;
                    foreach (var item in element.Element("items")?.Elements() ?? Enumerable.Empty<System.Xml.Linq.XElement>())
                    {
                        var menuItem = Make(item, objects, created) as NSMenuItem;
                        if (menuItem != null)
                        {
                            menu.AddItem(menuItem);
                        }
                    }
                    break;
                case NSMenuItem menuItem:
                    menuItem.Title = title ?? string.Empty;
                    menuItem.KeyEquivalent = (string)element.Attribute("keyEquivalent") ?? string.Empty;
                    menuItem.Tag = int.Parse((string)element.Attribute("tag") ?? "0", System.Globalization.CultureInfo.InvariantCulture);
                    menuItem.Enabled = enabled;
                    menuItem.Hidden = hidden;
                    var submenu = element.Elements("menu").FirstOrDefault();
                    if (submenu != null)
                    {
                        menuItem.Submenu = Make(submenu, objects, created) as NSMenu;
                    }
                    break;
                case NSView view:
                    var frame = Rect(element, "frame");
                    view.Frame = frame.IsEmpty ? new CGRect(0, 0, 100, 22) : frame;
                    view.Identifier = identifier;
                    view.Hidden = hidden;
                    view.ToolTip = (string)element.Attribute("toolTip");
                    if (view is NSControl control)
                    {
                        control.Enabled = enabled;
                    }
                    if (view is NSButton button)
                    {
                        button.Title = title ?? string.Empty;
                        var buttonType = (string)element.Attribute("buttonType");
                        // Any buttonType other than check, radio or toggle becomes a momentary
                        // push-in button in this stub; AppKit keeps the type the nib stores.
                        button.SetButtonType(buttonType == "check" ? NSButtonType.Switch : buttonType == "radio" ? NSButtonType.Radio : buttonType == "toggle" ? NSButtonType.PushOnPushOff : NSButtonType.MomentaryPushIn);
                        button.State = (string)element.Attribute("state") == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
                        button.KeyEquivalent = (string)element.Attribute("keyEquivalent") ?? string.Empty;
                    }
                    if (view is NSTextField field)
                    {
                        field.StringValue = (string)element.Attribute("stringValue") ?? title ?? string.Empty;
                        field.Editable = (string)element.Attribute("editable") != "NO";
                        field.PlaceholderString = (string)element.Attribute("placeholderString");
                    }
                    if (view is NSPopUpButton popup)
                    {
                        foreach (var itemTitle in element.Elements("item").Select(i => (string)i.Attribute("title")))
                        {
                            popup.AddItem(itemTitle);
                        }
                    }
                    if (view is NSTableView table)
                    {
                        foreach (var cell in element.Descendants("tableCellView").Concat(element.Descendants("tableRowView")))
                        {
                            var owner = objects["-2"];
                            table.RegisterPrototype((string)cell.Attribute("identifier") ?? string.Empty, () => Prototype(cell, owner));
                        }
                    }
                    foreach (var sub in element.Element("subviews")?.Elements() ?? Enumerable.Empty<System.Xml.Linq.XElement>())
                    {
                        var subview = Make(sub, objects, created);
                        if (subview is NSView child)
                        {
                            if (view is NSScrollView scroll && !(child is NSClipView))
                            {
                                scroll.DocumentView = child;
                            }
                            else if (view is NSScrollView scrollView && child is NSClipView clip)
                            {
                                scrollView.ContentView = clip;
                            }
                            else
                            {
                                view.AddSubview(child);
                            }
                        }
                    }
                    break;
            }
            foreach (var attribute in element.Element("userDefinedRuntimeAttributes")?.Elements() ?? Enumerable.Empty<System.Xml.Linq.XElement>())
            {
                // The keyPath is matched only against a .NET property of exactly that name, and an
                // unmatched one is skipped. AppKit sets it through key-value coding, follows
                // dotted key paths and raises an exception for an unknown key.
                var property = made.GetType().GetProperty((string)attribute.Attribute("keyPath"));
                property?.SetValue(made, Convert.ChangeType((string)attribute.Attribute("value"), property.PropertyType, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        private static void Connect(NSObject source, System.Xml.Linq.XElement connection, Dictionary<string, NSObject> objects)
        {
            if (source == null)
            {
                return;
            }
            if (connection.Name.LocalName == "outlet")
            {
                NSObject destination;
                if (!objects.TryGetValue((string)connection.Attribute("destination") ?? string.Empty, out destination))
                {
                    return;
                }
                var name = (string)connection.Attribute("property");
                var outlet = NibLoader.Outlets(source.GetType()).FirstOrDefault(p => p.Name == name || p.GetCustomAttribute<OutletAttribute>()?.Selector == name);
                if (outlet != null)
                {
                    outlet.SetValue(source, destination);
                    // AppKit does not set an identifier from an outlet's name; this stub names an
                    // unnamed view after its outlet.
                    if (destination is NSView named && named.Identifier == null)
                    {
                        named.Identifier = name;
                    }
                    return;
                }
                switch (name)
                {
                    case "view":
                        (source as NSViewController).View = (NSView)destination;
                        break;
                    case "window":
                        (source as NSWindowController).Window = (NSWindow)destination;
                        break;
                    case "delegate":
                        if (source is NSApplication app)
                        {
                            app.Delegate = (INSApplicationDelegate)destination;
                        }
                        else
                        {
                            source.GetType().GetProperty("Delegate")?.SetValue(source, destination);
                        }
                        break;
                    default:
                        // A property that is not found is skipped silently in this stub. AppKit
                        // sets the outlet by key-value coding and raises an exception for a key
                        // the source does not have.
                        source.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.IgnoreCase)?.SetValue(source, destination);
                        break;
                }
            }
            else if (connection.Name.LocalName == "binding")
            {
                NSObject destination;
                if (objects.TryGetValue((string)connection.Attribute("destination") ?? string.Empty, out destination))
                {
                    var transformer = connection.Descendants("string").FirstOrDefault(o => (string)o.Attribute("key") == "NSValueTransformerName")?.Value;
                    NibBinding.Bind(source, (string)connection.Attribute("name"), destination, (string)connection.Attribute("keyPath"), transformer);
                }
            }
            else if (connection.Name.LocalName == "action")
            {
                NSObject target;
                objects.TryGetValue((string)connection.Attribute("target") ?? string.Empty, out target);
                var selector = new ObjCRuntime.Selector((string)connection.Attribute("selector"));
                if (source is NSControl control)
                {
                    control.Target = target;
                    control.Action = selector;
                    if (control.Identifier == null)
                    {
                        // AppKit gives a control no identifier from its action; this stub names an
                        // unnamed control after its selector, with trailing colons removed.
                        control.Identifier = selector.Name.TrimEnd(':');
                    }
                }
                else if (source is NSMenuItem item)
                {
                    item.Target = target;
                    item.Action = selector;
                }
            }
        }
    }

    // a Cocoa binding of a view's value, selected index, enabled, hidden, title, tool tip, image or text colour to a key of an object,
    // through the value transformer the nib names (NSNegateBoolean, NSIsNil, NSIsNotNil): the key's changes (KVO) show in
    // the view; the user's changes to the view's value go back to the key. A table's or outline's content bound to an array
    // controller's arrangedObjects shows its objects as rows (a pick sets the controller's selection); an array controller's
    // contentArray follows the key's array
    internal sealed class NibBinding : NSObject
    {
        private readonly NSObject view;
        private readonly string binding;
        private readonly NSObject model;
        private readonly string key;
        private readonly string transformer;

        private NibBinding(NSObject view, string binding, NSObject model, string key, string transformer)
        {
            this.view = view;
            this.binding = binding;
            this.model = model;
            this.key = key;
            this.transformer = transformer;
        }

        public static void Bind(NSObject view, string binding, NSObject model, string key, string transformer = null)
        {
            var b = new NibBinding(view, binding, model, key, transformer);
            // Only the bindings and transformers handled in Bind and Update take effect in this
            // stub. Cocoa bindings support more of both; any other binding here is observed but
            // never changes the view.
            model.AddObserver(b, new NSString(key), NSKeyValueObservingOptions.New, IntPtr.Zero);
            if (view is NSWindow window && binding == "title")
            {
                window.WillClose += (s, e) => model.RemoveObserver(b, new NSString(key));
            }
            switch (view)
            {
                case NSPopUpButton popup when binding == "selectedIndex":
                    popup.Activated += (s, e) => model.SetValueForKey(new NSNumber(popup.IndexOfSelectedItem), new NSString(key));
                    break;
                case NSColorWell well when binding == "value":
                    well.Activated += (s, e) => model.SetValueForKey(well.Color, new NSString(key));
                    break;
                case NSButton button when binding == "value":
                    button.Activated += (s, e) => model.SetValueForKey(b.Transform(new NSNumber(button.State == NSCellStateValue.On)), new NSString(key));
                    break;
                case NSTextField field when binding == "value":
                    field.Changed += (s, e) => model.SetValueForKey(new NSString(field.StringValue), new NSString(key));
                    break;
                case NSOutlineView outline when binding == "content":
                    outline.DataSource = new ArrangedItems(b);
                    outline.Activated += (s, e) => (model as NSArrayController).SelectionIndex = (nuint)outline.SelectedRow;
                    break;
                case NSTableView table when binding == "content":
                    table.DataSource = new ArrangedRows(b);
                    table.Activated += (s, e) => (model as NSArrayController).SelectionIndex = (nuint)table.SelectedRow;
                    break;
            }
            b.Update();
        }

        public override void ObserveValue(NSString keyPath, NSObject ofObject, NSDictionary change, IntPtr context)
        {
            Update();
        }

        private NSArray Rows => model.ValueForKey(new NSString(key)) as NSArray ?? new NSArray();

        // the value through the nib's transformer (NSNegateBoolean is its own reverse, for the values that go back)
        private NSObject Transform(NSObject value)
        {
            var flag = value is NSNumber number ? number.BoolValue : value?.ToString() == "True";
            switch (transformer)
            {
                case "NSNegateBoolean":
                    return new NSNumber(!flag);
                case "NSIsNil":
                    return new NSNumber(value == null);
                case "NSIsNotNil":
                    return new NSNumber(value != null);
                default:
                    return value;
            }
        }

        private void Update()
        {
            var value = Transform(model.ValueForKey(new NSString(key)));
            var text = value?.ToString() ?? string.Empty;
            var flag = value is NSNumber number ? number.BoolValue : text == "True";
            switch (binding)
            {
                case "value" when view is NSButton button:
                    button.State = flag ? NSCellStateValue.On : NSCellStateValue.Off;
                    break;
                case "value" when view is NSColorWell well:
                    well.Color = value as NSColor;
                    break;
                case "value" when view is NSImageView:
                case "image" when view is NSImageView:
                    ((NSImageView)view).Image = value as NSImage;
                    break;
                case "value" when view is NSControl control:
                    control.StringValue = text;
                    break;
                case "image" when view is NSButton button:
                    button.Image = value as NSImage;
                    break;
                case "selectedIndex" when view is NSPopUpButton popup:
                    popup.SelectItem(value is NSNumber index ? index.NIntValue : -1);
                    break;
                case "enabled" when view is NSControl control:
                    control.Enabled = flag;
                    break;
                case "hidden" when view is NSView hidden:
                    hidden.Hidden = flag;
                    break;
                case "title" when view is NSButton button:
                    button.Title = text;
                    break;
                case "title" when view is NSWindow window:
                    window.Title = text;
                    break;
                case "textColor" when view is NSTextField colored:
                    colored.TextColor = value as NSColor;
                    break;
                case "toolTip" when view is NSView tipped:
                    tipped.ToolTip = text;
                    break;
                case "contentArray" when view is NSArrayController arrayController:
                    arrayController.Content = value;
                    break;
                case "content" when view is NSTableView table:
                    table.ReloadData();
                    break;
            }
        }

        private sealed class ArrangedRows : NSTableViewDataSource
        {
            private readonly NibBinding binding;

            public ArrangedRows(NibBinding binding)
            {
                this.binding = binding;
            }

            public override nint GetRowCount(NSTableView tableView) => (nint)binding.Rows.Count;

            public override NSObject GetObjectValue(NSTableView tableView, NSTableColumn tableColumn, nint row) => binding.Rows.ValueAt((nuint)row);
        }

        private sealed class ArrangedItems : NSOutlineViewDataSource
        {
            private readonly NibBinding binding;

            public ArrangedItems(NibBinding binding)
            {
                this.binding = binding;
            }

            public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => item == null ? (nint)binding.Rows.Count : 0;

            public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => binding.Rows.ValueAt((nuint)childIndex);

            public override NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => item;
        }
    }
}
