// Plain stand-in for what macOS does around a Xamarin.Mac program (macOS only): NSApplication.Main loads MainMenu
// from the program's MainMenu.xib, creates the object registered "AppDelegate", sends AwakeFromNib and
// DidFinishLaunching, then takes one user action a line from standard input and prints what the user would see:
// each window, panel and menu as it opens or closes, with the texts and states of its named views, each page a
// web view loads and each URL or file handed to the workspace. It ends at the end of input or on Terminate.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using CoreGraphics;
using Foundation;
using WebKit;

namespace AppKit
{
    public static class NSApplicationHost
    {
        // how long the main thread must stay idle before the next action is taken (the engine's message pump runs every 100 ms)
        private const int QuietMilliseconds = 60;
        // how long an action waits for the window or view it names to appear
        private const int FindMilliseconds = 5000;
        // how long an action waits for what the one before started
        private const int BusyMilliseconds = 30000;

        // the user's lines not taken yet; a line waits at the head until what it names is on screen
        private static readonly LinkedList<string> input = new LinkedList<string>();
        private static bool inputEnded;
        private static readonly Queue<string> panelAnswers = new Queue<string>();

        public static bool IsRunning { get; private set; }

        public static bool Terminated { get; private set; }

        // the program's async void methods (event handlers) still running
        private static int running;

        private sealed class MainLoopContext : SynchronizationContext
        {
            /// <summary>
            /// Async void methods started under this context call these two methods, so running
            /// counts the handlers not yet finished. NextLine holds back the next action while that
            /// count is above its baseline, a wait that macOS's event loop never makes.
            /// </summary>
            public override void OperationStarted() => Interlocked.Increment(ref running);

            public override void OperationCompleted() => Interlocked.Decrement(ref running);

            public override void Post(SendOrPostCallback d, object state) => MainThread.BeginInvoke(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => MainThread.Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }

        [System.Runtime.InteropServices.DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        internal static void Run(string[] args)
        {
            // the fonts the program carries in its Fonts folder (the bundle's ATSApplicationFontsPath) join the machine's
            var fonts = System.IO.Path.Combine(AppContext.BaseDirectory, "Fonts", "fonts.conf");
            if (System.IO.File.Exists(fonts))
            {
                setenv("FONTCONFIG_FILE", fonts, 1);
            }
            IsRunning = true;
            MainThread.Attach();
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                    {
                        lock (input)
                        {
                            input.AddLast(line.Trim());
                        }
                    }
                }
                inputEnded = true;
            }) { IsBackground = true };
            reader.Start();

            var app = NSApplication.SharedApplication;
            var objects = new List<NSObject>();
            var menu = NibFile.Load("MainMenu", app, objects) as NSMenu ?? objects.OfType<NSMenu>().FirstOrDefault();
            app.MainMenu = menu;
            var appDelegate = objects.OfType<NSApplicationDelegate>().FirstOrDefault();
            if (appDelegate == null)
            {
                // Used only when MainMenu holds no application delegate; macOS creates no delegate
                // that the nib lacks.
                var type = NibLoader.FindType("AppDelegate");
                appDelegate = (NSApplicationDelegate)Activator.CreateInstance(type);
                objects.Add(appDelegate);
            }
            app.Delegate = appDelegate;
            foreach (var o in objects)
            {
                // Every object gets AwakeFromNib here, the created delegate too, whereas on macOS
                // only objects loaded from a nib receive it.
                o.AwakeFromNib();
            }
            app.Running = true;
            appDelegate.WillFinishLaunching(new NSNotification("NSApplicationWillFinishLaunchingNotification", app));
            appDelegate.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", app));
            Loop(() => false, 0);
        }

        internal static void RunModal(Func<bool> done, NSWindow window)
        {
            if (!IsRunning)
            {
                return;
            }
            // a window with nothing to act on (a progress window) takes no input: it goes when its work is done
            if (!AllViews(window.ContentView).OfType<NSControl>().Any(c => c.Enabled && (c is NSButton || (c is NSTextField f && f.Editable))))
            {
                // Such a window takes no input. The loop runs until the session is stopped or 30
                // seconds pass, after which RunModalForWindow answers Abort if nothing stopped it,
                // whereas macOS would keep waiting.
                var until = DateTime.UtcNow.AddMilliseconds(BusyMilliseconds);
                while (!done() && DateTime.UtcNow < until)
                {
                    MainThread.RunOne(20);
                }
                return;
            }
            // the handlers running when the window came are not waited for inside it
            Loop(done, running);
        }

        // runs the main thread's work; when it has been idle a while, the next action
        private static void Loop(Func<bool> done, int handlersBefore)
        {
            while (!done())
            {
                var line = NextLine(done, handlersBefore);
                if (line == null)
                {
                    if (done())
                    {
                        return;
                    }
                    Console.Out.WriteLine("[end of input]");
                    // The end of input ends the process at once, without calling
                    // ApplicationShouldTerminate or WillTerminate.
                    Exit(0);
                }
                Console.Out.WriteLine("> " + line);
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("[error] " + (e.InnerException ?? e).Message);
                }
            }
        }

        private static string NextLine(Func<bool> done, int handlersBefore)
        {
            var idleSince = DateTime.UtcNow;
            var since = DateTime.UtcNow;
            DateTime? waitingSince = null;
            while (true)
            {
                if (done())
                {
                    return null;
                }
                if (MainThread.RunOne(20))
                {
                    idleSince = DateTime.UtcNow;
                    continue;
                }
                if ((DateTime.UtcNow - idleSince).TotalMilliseconds < QuietMilliseconds)
                {
                    continue;
                }
                // the user acts when what the last action started has finished (a sign-in, a file loading...)
                if (running > handlersBefore && (DateTime.UtcNow - since).TotalMilliseconds < BusyMilliseconds)
                {
                    // For example, with a baseline of 0 and one handler still awaiting a download,
                    // the next line waits up to 30 seconds from the start of this call, then runs
                    // regardless.
                    continue;
                }
                string line;
                lock (input)
                {
                    line = input.First?.Value;
                }
                if (line == null)
                {
                    if (inputEnded)
                    {
                        lock (input)
                        {
                            if (input.Count == 0)
                            {
                                return null;
                            }
                        }
                    }
                    continue;
                }
                // what the line names may still be coming (a window opening): the main thread goes on meanwhile
                waitingSince = waitingSince ?? DateTime.UtcNow;
                // After 5 seconds the line runs anyway, and the action then prints what it could
                // not find.
                if (!Ready(line) && (DateTime.UtcNow - waitingSince.Value).TotalMilliseconds < FindMilliseconds)
                {
                    continue;
                }
                lock (input)
                {
                    input.RemoveFirst();
                }
                return line;
            }
        }

        private static bool Ready(string line)
        {
            var words = line.Split(' ');
            var name = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "menu":
                    return FindMenuItem(name) != null;
                case "click":
                case "set":
                case "pick":
                    return FindView(name) != null;
                case "mouse":
                    return Canvas() != null;
                case "link":
                    return WebView() != null;
                case "close":
                case "show":
                    return FrontWindow != null || words[0] == "show";
                default:
                    return true;
            }
        }

        internal static void Terminate()
        {
            Terminated = true;
            if (IsRunning)
            {
                Console.Out.WriteLine("[terminate]");
                Exit(0);
            }
        }

        private static void Exit(int code)
        {
            Console.Out.Flush();
            Environment.Exit(code);
        }

        // an open or save panel takes the next "file" answer; none: cancelled
        internal static string AnswerPanel(NSSavePanel panel)
        {
            // Panels take no input of their own. Each one consumes an earlier "file" line, and
            // with none queued it is cancelled at once.
            var answer = panelAnswers.Count > 0 ? panelAnswers.Dequeue() : null;
            Console.Out.WriteLine("[" + (panel is NSOpenPanel ? "open" : "save") + " panel] " + (answer ?? "cancelled"));
            return answer;
        }

        private static NSWindow FrontWindow
        {
            get
            {
                var app = NSApplication.SharedApplication;
                return new[] { app.ModalWindow, app.KeyWindow, app.MainWindow }.FirstOrDefault(w => w != null && w.IsVisible) ?? app.Windows.LastOrDefault(w => w.IsVisible);
            }
        }

        private static void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            switch (words[0])
            {
                case "menu":
                    ChooseMenu(rest);
                    break;
                case "click":
                    Click(rest);
                    break;
                case "set":
                    {
                        var parts = rest.Split(new[] { ' ' }, 2);
                        SetText(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                    }
                    break;
                case "pick":
                    {
                        var parts = rest.Split(new[] { ' ' }, 2);
                        Pick(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                    }
                    break;
                case "mouse":
                    Mouse(rest);
                    break;
                case "type":
                    {
                        // into the field that has the focus (one the program made, with no name), then ends its editing
                        var field = FrontWindow?.FirstResponder as NSTextField;
                        if (field == null)
                        {
                            Console.Out.WriteLine("[no field] " + line);
                            break;
                        }
                        field.Type(rest);
                        // Making the window first responder takes the focus from the field after
                        // each line, whereas on macOS the field would keep it.
                        field.Window?.MakeFirstResponder(field.Window);
                    }
                    break;
                case "key":
                    Key(rest);
                    break;
                case "link":
                    if (WebView() == null)
                    {
                        Console.Out.WriteLine("[no web view] " + rest);
                        break;
                    }
                    WebView().FollowLink(rest);
                    break;
                case "file":
                    // A relative path is resolved against the host's working directory, and "-"
                    // queues a cancel.
                    panelAnswers.Enqueue(rest == "-" ? null : System.IO.Path.GetFullPath(rest));
                    break;
                case "close":
                    FrontWindow?.PerformClose(null);
                    break;
                case "show":
                    if (FrontWindow != null)
                    {
                        Report.Print("window", FrontWindow);
                    }
                    if (rest == "menu" || FrontWindow == null)
                    {
                        Report.PrintMenu(NSApplication.SharedApplication.MainMenu, string.Empty);
                    }
                    break;
                default:
                    Console.Out.WriteLine("[unknown action] " + words[0]);
                    break;
            }
        }

        private static IEnumerable<NSMenuItem> AllItems(NSMenu menu)
        {
            foreach (var item in menu?.Items ?? new NSMenuItem[0])
            {
                yield return item;
                foreach (var sub in AllItems(item.Submenu))
                {
                    yield return sub;
                }
            }
        }

        internal static string NameOf(NSObject o)
        {
            var property = o.GetType().GetProperty("EnumString");
            return property?.GetValue(o) as string;
        }

        // a menu item is enabled when it and its menus are, and its target's validateMenuItem: agrees
        internal static bool IsEnabled(NSMenuItem item)
        {
            for (var i = item; i != null; i = i.ParentItem)
            {
                if (!i.Enabled || i.Hidden)
                {
                    return false;
                }
            }
            var menu = item.Menu;
            if (menu != null && !menu.AutoEnablesItems || item.Action == null)
            {
                return true;
            }
            // Only the item's target or the key window's first responder is asked, so an item
            // whose action nobody handles stays enabled, whereas AppKit's auto-enabling walks the
            // responder chain and disables an item that no responder can perform.
            var target = item.Target ?? (NSObject)NSApplication.SharedApplication.KeyWindow?.FirstResponder;
            var validate = target == null ? null : NSApplication.FindAction(target.GetType(), "validateMenuItem:");
            return validate == null || (bool)validate.Invoke(target, new object[] { item });
        }

        private static NSMenuItem FindMenuItem(string name) => AllItems(NSApplication.SharedApplication.MainMenu).FirstOrDefault(i => NameOf(i) == name || i.Title == name);

        private static void ChooseMenu(string name)
        {
            var item = FindMenuItem(name);
            if (item == null)
            {
                Console.Out.WriteLine("[no menu item] " + name);
                return;
            }
            // Only the delegates of the submenus holding the item hear MenuWillOpen; none of them
            // ever hears MenuDidClose.
            for (var parent = item.ParentItem; parent != null; parent = parent.ParentItem)
            {
                (parent.Submenu?.Delegate as NSMenuDelegate)?.MenuWillOpen(parent.Submenu);
            }
            if (!IsEnabled(item))
            {
                Console.Out.WriteLine("[menu item disabled] " + name);
                return;
            }
            item.Menu?.Choose(item);
        }

        // the named views of a window (nib outlets), deepest windows first; of views that share a name, the nth as "show" lists them
        private static NSView FindView(string name, int nth = 1)
        {
            var window = FrontWindow;
            var views = window == null ? new NSView[0] : AllViews(window.ContentView).ToArray();
            // a button the code made, without a name of its own: by its title
            return views.Where(v => v.Identifier == name).ElementAtOrDefault(nth - 1) ?? views.OfType<NSButton>().Where(b => b.Identifier == null && b.Title == name).ElementAtOrDefault(nth - 1);
        }

        internal static IEnumerable<NSView> AllViews(NSView root)
        {
            if (root == null)
            {
                yield break;
            }
            yield return root;
            foreach (var sub in root.Subviews)
            {
                foreach (var v in AllViews(sub))
                {
                    yield return v;
                }
            }
        }

        private static void Click(string name)
        {
            // "NAME N": the N-th view of that name
            var space = name.LastIndexOf(' ');
            int nth;
            var view = FindView(name);
            if (view == null && space > 0 && int.TryParse(name.Substring(space + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out nth))
            {
                view = FindView(name.Substring(0, space), nth);
            }
            if (view == null)
            {
                Console.Out.WriteLine("[no view] " + name);
                return;
            }
            if (view.IsHiddenOrHasHiddenAncestor)
            {
                Console.Out.WriteLine("[hidden] " + name);
                return;
            }
            // The click goes straight to the named view without hit testing, so a view covered by
            // another view still receives it.
            var center = new CGPoint(view.Bounds.GetMidX(), view.Bounds.GetMidY());
            var location = view.ConvertPointToView(center, null);
            var control = view as NSControl;
            if (control != null)
            {
                if (!control.Enabled)
                {
                    Console.Out.WriteLine("[disabled] " + name);
                    return;
                }
                view.Window?.MakeFirstResponder(control);
                // a control acts on the mouse up of the click, the application's current event
                NSApplication.SharedApplication.CurrentEvent = new NSEvent { Type = NSEventType.LeftMouseUp, LocationInWindow = location, Window = view.Window };
                // The control is sent no MouseDown or MouseUp; PerformClick stands for the whole
                // click.
                control.PerformClick(null);
                return;
            }
            // a custom view: what a mouse click on it does
            view.MouseDown(NSApplication.SharedApplication.CurrentEvent = new NSEvent { Type = NSEventType.LeftMouseDown, LocationInWindow = location, Window = view.Window });
            view.MouseUp(NSApplication.SharedApplication.CurrentEvent = new NSEvent { Type = NSEventType.LeftMouseUp, LocationInWindow = location, Window = view.Window });
        }

        private static void SetText(string name, string text)
        {
            var view = FindView(name);
            if (view is NSColorWell well)
            {
                // a colour well takes #RRGGBB or #RRGGBBAA, as picked in the colour panel
                var hex = text.TrimStart('#');
                var rgba = uint.Parse(hex.Length == 6 ? hex + "FF" : hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                well.Color = NSColor.FromRgba((int)(rgba >> 24), (int)(rgba >> 16 & 255), (int)(rgba >> 8 & 255), (int)(rgba & 255));
                well.PerformClick(null);
                return;
            }
            var field = view as NSTextField ?? AllViews(view).OfType<NSTextField>().FirstOrDefault(f => f.Editable);
            if (field == null)
            {
                var textView = view as NSText;
                if (textView != null)
                {
                    textView.Value = text;
                    return;
                }
                Console.Out.WriteLine("[no field] " + name);
                return;
            }
            field.Window?.MakeFirstResponder(field);
            field.Type(text);
            field.Window?.MakeFirstResponder(field.Window);
        }

        private static nint IndexIn(string item, IList<string> titles)
        {
            int index;
            if (int.TryParse(item, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
            {
                return index;
            }
            return titles.IndexOf(item);
        }

        private static void Pick(string name, string item)
        {
            var view = FindView(name);
            switch (view)
            {
                case NSPopUpButton popup:
                    popup.Pick(IndexIn(item, popup.ItemTitles));
                    break;
                case NSOutlineView outline:
                    outline.Pick(IndexIn(item, Enumerable.Range(0, (int)outline.RowCount).Select(r => Report.RowText(outline, r)).ToList()));
                    break;
                case NSTableView table:
                    table.Pick(IndexIn(item, Enumerable.Range(0, (int)table.RowCount).Select(r => Report.RowText(table, r)).ToList()));
                    break;
                case NSCollectionView collection:
                    var index = IndexIn(item, Enumerable.Range(0, collection.ItemCount).Select(i => Report.ItemText(collection.ItemAtIndex(i))).ToList());
                    if (index >= 0 && index < collection.ItemCount && (collection.ItemAtIndex(index)?.View.Hidden ?? true))
                    {
                        Console.Out.WriteLine("[hidden] " + name + " " + item);
                        break;
                    }
                    collection.Pick(index);
                    break;
                default:
                    var menuItem = AllItems(view?.Menu).FirstOrDefault(i => i.Title == item);
                    if (menuItem != null)
                    {
                        view.Menu.Choose(menuItem);
                    }
                    else
                    {
                        Console.Out.WriteLine("[cannot pick] " + name);
                    }
                    break;
            }
        }

        // the canvas of the front window: its flipped drawing view
        // the canvas: the engine's view that a scroll view shows (else its outermost view) in the front window
        private static NSView Canvas()
        {
            var canvases = AllViews(FrontWindow?.ContentView).Where(v => IsCanvas(v.GetType()) && !v.IsHiddenOrHasHiddenAncestor).ToList();
            return canvases.FirstOrDefault(v => v.Superview is NSClipView) ?? canvases.FirstOrDefault();
        }

        // the web view of the front window, or of a window it holds above itself (a float dialog), the topmost first
        private static WKWebView WebView() => (FrontWindow?.ChildWindows.Where(w => w.IsVisible).Reverse().Append(FrontWindow) ?? new NSWindow[0])
            .SelectMany(w => AllViews(w.ContentView)).OfType<WKWebView>().FirstOrDefault(v => !v.IsHiddenOrHasHiddenAncestor);

        // the view a mouse down went to: its drags and its up go there too, as in AppKit
        private static NSView mouseTarget;

        private static bool IsCanvas(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (type.Name == "SCLFlippedView")
                {
                    return true;
                }
            }
            return false;
        }

        private static readonly Dictionary<string, NSEventType> mouseTypes = new Dictionary<string, NSEventType>
        {
            { "down", NSEventType.LeftMouseDown }, { "drag", NSEventType.LeftMouseDragged }, { "up", NSEventType.LeftMouseUp }, { "move", NSEventType.MouseMoved },
            { "rdown", NSEventType.RightMouseDown }, { "rup", NSEventType.RightMouseUp },
        };

        private static void Mouse(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var canvas = Canvas();
            if (canvas == null || parts.Length < 3 || !mouseTypes.ContainsKey(parts[0]))
            {
                Console.Out.WriteLine("[no canvas] " + rest);
                return;
            }
            var point = new CGPoint(double.Parse(parts[1], CultureInfo.InvariantCulture), double.Parse(parts[2], CultureInfo.InvariantCulture));
            var theEvent = new NSEvent { Type = mouseTypes[parts[0]], LocationInWindow = canvas.ConvertPointToView(point, null), Window = canvas.Window, ModifierFlags = NSEvent.CurrentModifierFlags };
            NSApplication.SharedApplication.CurrentEvent = theEvent;
            NSEvent.CurrentMouseLocation = theEvent.LocationInWindow;
            var hit = canvas.HitTest(canvas.ConvertPointToView(point, canvas.Superview)) ?? canvas;
            switch (theEvent.Type)
            {
                case NSEventType.LeftMouseDown:
                    NSEvent.CurrentPressedMouseButtons = 1;
                    mouseTarget = hit;
                    canvas.Window?.MakeFirstResponder(hit);
                    hit.MouseDown(theEvent);
                    break;
                case NSEventType.LeftMouseDragged:
                    (mouseTarget ?? hit).MouseDragged(theEvent);
                    break;
                case NSEventType.LeftMouseUp:
                    NSEvent.CurrentPressedMouseButtons = 0;
                    (mouseTarget ?? hit).MouseUp(theEvent);
                    mouseTarget = null;
                    break;
                case NSEventType.MouseMoved:
                    hit.MouseMoved(theEvent);
                    break;
                case NSEventType.RightMouseDown:
                    NSEvent.CurrentPressedMouseButtons = 2;
                    mouseTarget = hit;
                    hit.RightMouseDown(theEvent);
                    break;
                case NSEventType.RightMouseUp:
                    NSEvent.CurrentPressedMouseButtons = 0;
                    (mouseTarget ?? hit).RightMouseUp(theEvent);
                    mouseTarget = null;
                    break;
            }
        }

        // macOS virtual key codes of the keys a user types here
        private static readonly Dictionary<string, ushort> keyCodes = new Dictionary<string, ushort>(StringComparer.OrdinalIgnoreCase)
        {
            { "Return", 36 }, { "Tab", 48 }, { "Space", 49 }, { "Delete", 51 }, { "Escape", 53 }, { "ForwardDelete", 117 },
            { "Left", 123 }, { "Right", 124 }, { "Down", 125 }, { "Up", 126 },
            { "A", 0 }, { "S", 1 }, { "D", 2 }, { "F", 3 }, { "H", 4 }, { "G", 5 }, { "Z", 6 }, { "X", 7 }, { "C", 8 }, { "V", 9 },
            { "B", 11 }, { "Q", 12 }, { "W", 13 }, { "E", 14 }, { "R", 15 }, { "Y", 16 }, { "T", 17 }, { "O", 31 }, { "U", 32 },
            { "I", 34 }, { "P", 35 }, { "L", 37 }, { "J", 38 }, { "K", 40 }, { "N", 45 }, { "M", 46 },
        };

        private static void Key(string rest)
        {
            var modifiers = (NSEventModifierMask)0;
            var name = rest;
            while (name.Contains("-"))
            {
                var prefix = name.Substring(0, name.IndexOf('-')).ToLowerInvariant();
                name = name.Substring(name.IndexOf('-') + 1);
                modifiers |= prefix == "cmd" ? NSEventModifierMask.CommandKeyMask : prefix == "shift" ? NSEventModifierMask.ShiftKeyMask : prefix == "alt" ? NSEventModifierMask.AlternateKeyMask : prefix == "ctrl" ? NSEventModifierMask.ControlKeyMask : 0;
            }
            ushort code;
            if (!keyCodes.TryGetValue(name, out code))
            {
                Console.Out.WriteLine("[unknown key] " + rest);
                return;
            }
            var characters = name.Length == 1 ? ((modifiers & NSEventModifierMask.ShiftKeyMask) != 0 ? name.ToUpperInvariant() : name.ToLowerInvariant()) : name == "Return" ? "\r" : name == "Escape" ? "\u001b" : name == "Delete" ? "\u007f" : name == "Tab" ? "\t" : name == "Space" ? " " : string.Empty;
            var window = FrontWindow;
            foreach (var type in new[] { NSEventType.KeyDown, NSEventType.KeyUp })
            {
                var theEvent = new NSEvent { Type = type, KeyCode = code, ModifierFlags = modifiers, Characters = characters, CharactersIgnoringModifiers = characters, Window = window };
                NSApplication.SharedApplication.CurrentEvent = theEvent;
                NSEvent.CurrentModifierFlags = modifiers;
                theEvent = NSEvent.RunLocalMonitors(theEvent);
                if (theEvent == null)
                {
                    continue;
                }
                // Command keys are matched against the main menu before anything else. AppKit
                // first offers performKeyEquivalent: to the key window's views and also compares
                // each item's modifier mask, which is not checked here.
                if (type == NSEventType.KeyDown && (modifiers & NSEventModifierMask.CommandKeyMask) != 0)
                {
                    var item = AllItems(NSApplication.SharedApplication.MainMenu).FirstOrDefault(i => i.KeyEquivalent == characters && i.KeyEquivalent.Length > 0);
                    if (item != null)
                    {
                        if (IsEnabled(item))
                        {
                            item.PerformActivated();
                        }
                        // A matching but disabled item still takes the key, so it never reaches
                        // the first responder.
                        continue;
                    }
                }
                var responder = window?.FirstResponder ?? (NSResponder)window;
                if (type == NSEventType.KeyDown)
                {
                    responder?.KeyDown(theEvent);
                }
                else
                {
                    responder?.KeyUp(theEvent);
                }
            }
            NSEvent.CurrentModifierFlags = 0;
        }

        // what the user sees, printed
        internal static class Report
        {
            public static void WindowOpened(NSWindow window)
            {
                if (IsRunning)
                {
                    Print("window open", window);
                }
            }

            public static void WindowClosed(NSWindow window, bool closed)
            {
                if (IsRunning && window.IsVisible)
                {
                    Console.Out.WriteLine("[window " + (closed ? "close" : "hide") + "] " + Title(window));
                }
            }

            public static void MenuOpened(NSMenu menu)
            {
                if (IsRunning)
                {
                    Console.Out.WriteLine("[menu open] " + menu.Title);
                    PrintMenu(menu, "  ");
                }
            }

            public static void Opened(string kind, string what)
            {
                if (IsRunning)
                {
                    Console.Out.WriteLine("[" + kind + "] " + what);
                }
            }

            private static string Title(NSWindow window) => "\"" + window.Title + "\" " + window.GetType().Name;

            public static void PrintMenu(NSMenu menu, string indent)
            {
                foreach (var item in menu?.Items ?? new NSMenuItem[0])
                {
                    if (item.IsSeparatorItem || item.Hidden)
                    {
                        continue;
                    }
                    var name = NameOf(item);
                    // validated before it is shown, as AppKit does: validateMenuItem: may set its title
                    var enabled = IsEnabled(item);
                    Console.Out.WriteLine(indent + (name != null ? name + " " : string.Empty) + "\"" + item.Title + "\"" + (enabled ? string.Empty : " (disabled)") + (item.State == NSCellStateValue.On ? " (checked)" : string.Empty));
                    if (item.Submenu != null && indent.Length < 2)
                    {
                        PrintMenu(item.Submenu, indent + "  ");
                    }
                }
            }

            public static void Print(string what, NSWindow window)
            {
                Console.Out.WriteLine("[" + what + "] " + Title(window));
                foreach (var view in AllViews(window.ContentView).Where(v => !string.IsNullOrEmpty(v.Identifier) || (v is NSButton b && b.Title.Length > 0)))
                {
                    var text = Describe(view);
                    Console.Out.WriteLine("  " + (view.Identifier ?? "(button)") + ": " + view.GetType().Name + (text.Length > 0 ? " " + text : string.Empty)
                        + (view is NSControl c && !c.Enabled ? " (disabled)" : string.Empty) + (view.IsHiddenOrHasHiddenAncestor ? " (hidden)" : string.Empty)
                        + (string.IsNullOrEmpty(view.ToolTip) ? string.Empty : " (tooltip \"" + view.ToolTip + "\")"));
                }
            }

            internal static string RowText(NSTableView table, nint row)
            {
                var rowView = table.GetRowView(row, false);
                var texts = AllViews(rowView).OfType<NSTextField>().Select(f => f.StringValue).Where(s => s.Length > 0);
                return string.Join(" | ", texts);
            }

            internal static string ItemText(NSCollectionViewItem item)
            {
                if (item == null || item.View.Hidden)
                {
                    return "(hidden)";
                }
                var texts = AllViews(item.View).Select(v => v is NSTextField f ? f.StringValue : v is NSButton b ? b.Title : null).Where(s => !string.IsNullOrEmpty(s));
                return string.Join(" | ", texts);
            }

            private static string Describe(NSView view)
            {
                switch (view)
                {
                    case NSPopUpButton popup:
                        return "[" + string.Join(", ", popup.ItemTitles.Select((t, i) => i == popup.IndexOfSelectedItem ? "*" + t : t)) + "]";
                    case NSButton button:
                        return "\"" + button.Title + "\"" + (button.ButtonType == NSButtonType.Switch || button.ButtonType == NSButtonType.Radio ? (button.State == NSCellStateValue.On ? " (on)" : " (off)") : string.Empty);
                    case NSTextField field:
                        return "\"" + field.StringValue + "\"";
                    case NSColorWell well:
                        var c = well.Color?.ToSKColor();
                        return c == null ? string.Empty : "#" + c.Value.Red.ToString("X2") + c.Value.Green.ToString("X2") + c.Value.Blue.ToString("X2") + (c.Value.Alpha < 255 ? c.Value.Alpha.ToString("X2") : string.Empty);
                    case NSOutlineView outline:
                    case NSTableView _:
                        var table = (NSTableView)view;
                        return "rows: " + string.Join("; ", Enumerable.Range(0, (int)table.RowCount).Select(r => (table.IsRowSelected(r) ? "*" : string.Empty) + RowText(table, r)));
                    case NSCollectionView collection:
                        return "items: " + string.Join("; ", Enumerable.Range(0, collection.ItemCount).Select(n => (collection.SelectionIndexes.Contains(n) ? "*" : string.Empty) + ItemText(collection.ItemAtIndex(n))));
                    case NSText text:
                        return "\"" + (text.Value.Length > 60 ? text.Value.Substring(0, 60) + "..." : text.Value).Replace("\n", " ") + "\"";
                    case WKWebView web:
                        return (web.Url?.AbsoluteString ?? string.Empty) + (string.IsNullOrEmpty(web.Text) ? string.Empty : " \"" + web.Text + "\"");
                    case NSImageView image:
                        return image.Image == null ? "(no image)" : "(image " + (int)image.Image.Size.Width + "x" + (int)image.Image.Size.Height + ")";
                    default:
                        // a custom view (a numeric field): the texts of its own unnamed text fields, its value and unit
                        var fields = view.Subviews.OfType<NSTextField>().Where(f => string.IsNullOrEmpty(f.Identifier)).ToList();
                        return fields.Count == 0 ? string.Empty : "\"" + string.Join(" ", fields.Select(f => f.StringValue).Where(s => s.Length > 0)) + "\"";
                }
            }
        }
    }
}
