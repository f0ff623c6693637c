// Plain stand-in for Xamarin.Mac's AppKit.NSApplication and its delegate (macOS only): the application's windows,
// main and key window, modal sessions, actions sent along the responder chain, termination. What macOS itself
// does at start and while it runs (loading MainMenu, the user's input) is the host's part (NSApplicationHost).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public enum NSApplicationTerminateReply : ulong
    {
        Cancel = 0,
        Now = 1,
        Later = 2,
    }

    public enum NSModalResponse : long
    {
        OK = 1,
        Cancel = 0,
        Stop = -1000,
        Abort = -1001,
        Continue = -1002,
    }

    public enum NSApplicationActivationPolicy : long
    {
        Regular = 0,
        Accessory = 1,
        Prohibited = 2,
    }

    public interface INSApplicationDelegate
    {
    }

    public class NSApplicationDelegate : NSObject, INSApplicationDelegate
    {
        public NSApplicationDelegate()
        {
        }

        public NSApplicationDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual void WillFinishLaunching(NSNotification notification)
        {
        }

        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }

        public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;

        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;

        public virtual bool ApplicationShouldOpenUntitledFile(NSApplication sender) => true;

        public virtual bool ApplicationOpenUntitledFile(NSApplication sender) => false;

        public virtual bool OpenFile(NSApplication sender, string filename) => false;

        public virtual void OpenFiles(NSApplication sender, string[] filenames)
        {
            foreach (var filename in filenames)
            {
                OpenFile(sender, filename);
            }
        }
    }

    public class NSApplication : NSResponder
    {
        public static readonly nint NSModalResponseOK = 1;
        public static readonly nint NSModalResponseCancel = 0;

        public static bool CheckForIllegalCrossThreadCalls { get; set; }

        public static NSApplication SharedApplication { get; } = new NSApplication();

        private readonly List<NSWindow> windows = new List<NSWindow>();
        private readonly Stack<ModalSession> modalSessions = new Stack<ModalSession>();

        /// <summary>
        /// Does nothing here, whereas Xamarin.Mac's Init sets up its runtime and must run before
        /// other AppKit calls.
        /// </summary>
        public static void Init()
        {
        }

        public static void Main(string[] args)
        {
            NSApplicationHost.Run(args);
        }

        public INSApplicationDelegate Delegate { get; set; }

        public NSMenu MainMenu { get; set; }

        public NSMenu WindowsMenu { get; set; }

        public NSWindow MainWindow { get; private set; }

        public NSWindow KeyWindow { get; private set; }

        public NSWindow ModalWindow => modalSessions.Count > 0 ? modalSessions.Peek().Window : null;

        public NSWindow[] Windows => windows.ToArray();

        public NSEvent CurrentEvent { get; internal set; }

        public bool Active { get; private set; } = true;

        public bool Running { get; internal set; }

        public NSApplicationActivationPolicy ActivationPolicy { get; set; }

        public void ActivateIgnoringOtherApps(bool flag)
        {
            Active = true;
        }

        public bool SetActivationPolicy(NSApplicationActivationPolicy activationPolicy)
        {
            ActivationPolicy = activationPolicy;
            return true;
        }

        /// <summary>
        /// Hides no window, whereas in AppKit this hides every window of the application and
        /// deactivates it.
        /// </summary>
        public void Hide(NSObject sender)
        {
        }

        internal bool SetMainWindow(NSWindow window)
        {
            if (MainWindow == window)
            {
                return false;
            }
            MainWindow = window;
            return true;
        }

        internal void SetKeyWindow(NSWindow window)
        {
            KeyWindow = window;
        }

        internal void WindowShown(NSWindow window)
        {
            if (!windows.Contains(window))
            {
                windows.Add(window);
            }
            NSApplicationHost.Report.WindowOpened(window);
        }

        internal void WindowHidden(NSWindow window)
        {
            Forget(window);
            NSApplicationHost.Report.WindowClosed(window, false);
        }

        internal void WindowClosed(NSWindow window)
        {
            windows.Remove(window);
            Forget(window);
            if (modalSessions.Count > 0 && modalSessions.Peek().Window == window && modalSessions.Peek().Result == null)
            {
                // Closing the window of the innermost modal session ends that session with Abort
                // unless it already has a result; in AppKit a modal session goes on after its
                // window closes until stopModal or abortModal is called.
                modalSessions.Peek().Result = (nint)(long)NSModalResponse.Abort;
            }
            NSApplicationHost.Report.WindowClosed(window, true);
        }

        // the user closed a window: when it was the last one, the delegate may end the program
        internal void UserClosedWindow()
        {
            if (!windows.Any(w => w.IsVisible) && (Delegate as NSApplicationDelegate)?.ApplicationShouldTerminateAfterLastWindowClosed(this) == true)
            {
                Terminate(this);
            }
        }

        internal void MenuShown(NSMenu menu)
        {
            NSApplicationHost.Report.MenuOpened(menu);
        }

        private void Forget(NSWindow window)
        {
            var visible = windows.Where(w => w.IsVisible && w != window).ToList();
            if (MainWindow == window)
            {
                MainWindow = visible.LastOrDefault(w => w.CanBecomeMainWindow && !(w is NSPanel));
            }
            if (KeyWindow == window)
            {
                KeyWindow = ModalWindow != null && ModalWindow != window ? ModalWindow : visible.LastOrDefault();
            }
        }

        // runs the host's loop until StopModal/StopModalWithCode or the window closes
        public nint RunModalForWindow(NSWindow theWindow)
        {
            var session = new ModalSession { Window = theWindow };
            modalSessions.Push(session);
            try
            {
                theWindow.MakeKeyAndOrderFront(this);
                NSApplicationHost.RunModal(() => session.Result != null, theWindow);
                // When the host is not running, RunModal returns at once, so this answers Abort
                // without running any loop, whereas AppKit always runs the modal loop.
                return session.Result ?? (nint)(long)NSModalResponse.Abort;
            }
            finally
            {
                modalSessions.Pop();
                if (KeyWindow == theWindow || KeyWindow == null)
                {
                    KeyWindow = windows.LastOrDefault(w => w.IsVisible);
                }
            }
        }

        public void StopModal()
        {
            StopModalWithCode((nint)(long)NSModalResponse.Stop);
        }

        public void StopModalWithCode(nint returnCode)
        {
            if (modalSessions.Count > 0 && modalSessions.Peek().Result == null)
            {
                modalSessions.Peek().Result = returnCode;
            }
        }

        public void AbortModal()
        {
            StopModalWithCode((nint)(long)NSModalResponse.Abort);
        }

        // asks the delegate, then ends the program as macOS does
        public void Terminate(NSObject sender)
        {
            var appDelegate = Delegate as NSApplicationDelegate;
            // Only Cancel stops termination and Later goes on like Now, whereas AppKit waits for
            // replyToApplicationShouldTerminate: before ending.
            if (appDelegate != null && appDelegate.ApplicationShouldTerminate(this) == NSApplicationTerminateReply.Cancel)
            {
                return;
            }
            appDelegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification", this));
            NSApplicationHost.Terminate();
        }

        // the action goes to the target, else along the responder chain from the sender or the key window's first responder
        public bool SendAction(Selector theAction, NSObject theTarget, NSObject sender)
        {
            foreach (var candidate in Candidates(theTarget, sender))
            {
                var method = FindAction(candidate.GetType(), theAction.Name);
                if (method != null)
                {
                    method.Invoke(candidate, method.GetParameters().Length == 0 ? new object[0] : new object[] { sender });
                    return true;
                }
            }
            return false;
        }

        private IEnumerable<NSObject> Candidates(NSObject target, NSObject sender)
        {
            if (target != null)
            {
                yield return target;
                yield break;
            }
            // A search with no target starts at the sender when the sender is a responder, else at
            // the key window's first responder. AppKit always starts at the key window's first
            // responder and then also tries the main window's chain, which is not tried here.
            for (NSResponder r = sender as NSResponder ?? KeyWindow?.FirstResponder; r != null; r = r.NextResponder)
            {
                yield return r;
                var window = r as NSWindow;
                if (window?.WindowController != null)
                {
                    yield return window.WindowController;
                }
                if (window != null && window.Delegate is NSObject windowDelegate)
                {
                    yield return windowDelegate;
                }
            }
            yield return this;
            if (Delegate is NSObject appDelegate)
            {
                yield return appDelegate;
            }
        }

        // the class's own methods first, then its base classes' (their private actions too)
        internal static MethodInfo FindAction(Type type, string selector)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    var export = method.GetCustomAttribute<ExportAttribute>();
                    // An exported name matches with or without its trailing colon, so "save" and
                    // "save:" find the same method, whereas Objective-C treats these as distinct
                    // selectors.
                    if (export != null && (export.Selector == selector || export.Selector + ":" == selector || export.Selector == selector + ":"))
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        private sealed class ModalSession
        {
            public NSWindow Window;
            public nint? Result;
        }
    }

    public class NSRunningApplication : NSObject
    {
        public static NSRunningApplication CurrentApplication { get; } = new NSRunningApplication();

        public string BundleIdentifier => NSBundle.MainBundle.BundleIdentifier;

        public int ProcessIdentifier => Environment.ProcessId;

        // the other running processes of the same program count too
        public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
        {
            if (bundleIdentifier != NSBundle.MainBundle.BundleIdentifier)
            {
                return new NSRunningApplication[0];
            }
            // a .NET program's processes all run "dotnet": the program is the one whose command line names this assembly
            var program = Assembly.GetEntryAssembly()?.Location ?? string.Empty;
            // Each match yields a new object whose ProcessIdentifier is this process's own id. The
            // search reads Linux's /proc, which macOS does not have.
            return System.Diagnostics.Process.GetProcesses().Where(p => Executable(p.Id) == Environment.ProcessPath && CommandLine(p.Id).Contains(program)).Select(p => new NSRunningApplication()).ToArray();
        }

        private static string Executable(int pid)
        {
            try
            {
                return System.IO.File.ResolveLinkTarget("/proc/" + pid + "/exe", true)?.FullName;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string CommandLine(int pid)
        {
            try
            {
                return System.IO.File.ReadAllText("/proc/" + pid + "/cmdline").Replace('\0', ' ');
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public bool Activate(NSApplicationActivationOptions options) => true;
    }

    [Flags]
    public enum NSApplicationActivationOptions : ulong
    {
        ActivateAllWindows = 1,
        ActivateIgnoringOtherWindows = 2,
    }

    // opening URLs and files hands them to the system; the host prints them
    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        public bool OpenUrl(NSUrl url)
        {
            NSApplicationHost.Report.Opened("url", url?.AbsoluteString);
            // Answers true for any non-null URL, since nothing is opened, whereas NSWorkspace
            // answers whether opening succeeded.
            return url != null;
        }

        public bool OpenFile(string fullPath)
        {
            NSApplicationHost.Report.Opened("file", fullPath);
            return System.IO.File.Exists(fullPath) || System.IO.Directory.Exists(fullPath);
        }

        public bool OpenFile(string fullPath, string appName)
        {
            return OpenFile(fullPath);
        }

        /// <summary>
        /// Same as OpenFile here, whereas NSWorkspace's selectFile reveals the file in Finder
        /// instead of opening it.
        /// </summary>
        public bool SelectFile(string fullPath, string rootFullPath)
        {
            return OpenFile(fullPath);
        }
    }

    // open and save panels: the host answers them (a path, or cancel)
    public class NSSavePanel : NSPanel
    {
        public static NSSavePanel SavePanel => new NSSavePanel();

        public string[] AllowedFileTypes { get; set; }

        public string NameFieldStringValue { get; set; } = string.Empty;

        public string Prompt { get; set; }

        public string Message { get; set; }

        public NSUrl DirectoryUrl { get; set; }

        public bool CanCreateDirectories { get; set; } = true;

        public NSUrl Url { get; protected set; }

        public virtual nint RunModal()
        {
            var path = NSApplicationHost.AnswerPanel(this);
            if (path == null)
            {
                return (nint)(long)NSModalResponse.Cancel;
            }
            if (AllowedFileTypes != null && AllowedFileTypes.Length > 0 && !AllowedFileTypes.Any(t => path.EndsWith("." + t.TrimStart('.'), StringComparison.OrdinalIgnoreCase)))
            {
                path = path + "." + AllowedFileTypes[0].TrimStart('.');
            }
            Url = NSUrl.FromFilename(path);
            return (nint)(long)NSModalResponse.OK;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        public bool CanChooseFiles { get; set; } = true;

        public bool CanChooseDirectories { get; set; }

        public bool AllowsMultipleSelection { get; set; }

        public NSUrl[] Urls => Url == null ? new NSUrl[0] : new[] { Url };

        public override nint RunModal()
        {
            // Unlike the save panel above, this ignores AllowedFileTypes, CanChooseFiles and
            // CanChooseDirectories, and takes any answer as given.
            var path = NSApplicationHost.AnswerPanel(this);
            if (path == null)
            {
                return (nint)(long)NSModalResponse.Cancel;
            }
            Url = NSUrl.FromFilename(path);
            return (nint)(long)NSModalResponse.OK;
        }
    }

    public class NSColorPanel : NSPanel
    {
        private static NSColorPanel shared;

        public static NSColorPanel SharedColorPanel => shared ?? (shared = new NSColorPanel());

        public static bool SharedColorPanelExists => shared != null;

        public bool Continuous { get; set; }

        public bool ShowsAlpha { get; set; }

        public NSColor Color { get; set; }
    }
}
