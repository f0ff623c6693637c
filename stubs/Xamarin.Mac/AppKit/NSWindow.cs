// Plain stand-in for Xamarin.Mac's AppKit windows (macOS only): windows and their controllers keep their views
// and frames, fire their events and delegate calls when they show, move, become main and close, and tell the
// application (the host's loop prints them).
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public delegate bool NSObjectPredicate(NSObject sender);

    public enum NSWindowLevel : long
    {
        Normal = 0,
        Floating = 3,
        Submenu = 3,
        TornOffMenu = 3,
        ModalPanel = 8,
        MainMenu = 24,
        Status = 25,
        PopUpMenu = 101,
        ScreenSaver = 1000,
    }

    public enum NSWindowOrderingMode : long
    {
        Below = -1,
        Out = 0,
        Above = 1,
    }

    [Flags]
    public enum NSWindowStyle : ulong
    {
        Borderless = 0,
        Titled = 1,
        Closable = 2,
        Miniaturizable = 4,
        Resizable = 8,
        FullSizeContentView = 1 << 15,
    }

    public enum NSBackingStore : ulong
    {
        Buffered = 2,
    }

    public class NSScreen : NSObject
    {
        /// <summary>
        /// This stub has one fixed main screen of 1920 by 1080 points at scale 1, unlike AppKit,
        /// which reports the real displays.
        /// </summary>
        public static NSScreen MainScreen { get; } = new NSScreen();

        public static NSScreen[] Screens => new[] { MainScreen };

        public CGRect Frame => new CGRect(0, 0, 1920, 1080);

        public CGRect VisibleFrame => new CGRect(0, 0, 1920, 1055);

        public nfloat BackingScaleFactor => 1;
    }

    public interface INSWindowDelegate
    {
    }

    public class NSWindowDelegate : NSObject, INSWindowDelegate
    {
        public NSWindowDelegate()
        {
        }

        public NSWindowDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual bool WindowShouldClose(NSObject sender) => true;

        public virtual void WillClose(NSNotification notification)
        {
        }

        public virtual void DidBecomeMain(NSNotification notification)
        {
        }

        public virtual void DidBecomeKey(NSNotification notification)
        {
        }

        public virtual void DidResize(NSNotification notification)
        {
        }

        public virtual void DidMove(NSNotification notification)
        {
        }

        public virtual void DidChangeScreen(NSNotification notification)
        {
        }

        public virtual void WillMiniaturize(NSNotification notification)
        {
        }
    }

    public class NSWindow : NSResponder
    {
        private NSView contentView;
        private NSViewController contentViewController;
        private readonly List<NSWindow> childWindows = new List<NSWindow>();
        private CGRect frame = new CGRect(0, 0, 480, 360);

        public NSWindow()
        {
            ContentView = new NSView(new CGRect(CGPoint.Empty, frame.Size));
        }

        public NSWindow(CGRect contentRect, NSWindowStyle aStyle, NSBackingStore bufferingType, bool deferCreation)
        {
            frame = contentRect;
            StyleMask = aStyle;
            ContentView = new NSView(new CGRect(CGPoint.Empty, contentRect.Size));
        }

        public NSWindow(IntPtr handle) : base(handle)
        {
            ContentView = new NSView(new CGRect(CGPoint.Empty, frame.Size));
        }

        public NSWindow(NSCoder coder) : base(coder)
        {
            ContentView = new NSView(new CGRect(CGPoint.Empty, frame.Size));
        }

        public event EventHandler WillClose;

        public event EventHandler DidBecomeMain;

        public event EventHandler DidBecomeKey;

        public event EventHandler WillMove;

        public event EventHandler DidMove;

        public event EventHandler DidResize;

        public event EventHandler WillMiniaturize;

        public event EventHandler DidDeminiaturize;

        public NSObjectPredicate WindowShouldClose { get; set; }

        public virtual string Title { get; set; } = string.Empty;

        public string Identifier { get; set; }

        public NSWindowStyle StyleMask { get; set; } = NSWindowStyle.Titled | NSWindowStyle.Closable;

        public NSWindowLevel Level { get; set; }

        public NSColor BackgroundColor { get; set; }

        public CGSize MinSize { get; set; }

        public CGSize MaxSize { get; set; }

        public bool ReleasedWhenClosed { get; set; }

        public bool IsVisible
        {
            get { return visible; }
            set
            {
                if (value)
                {
                    Show();
                }
                else
                {
                    OrderOut(null);
                }
            }
        }

        private bool visible;

        public bool IsMiniaturized { get; private set; }

        public bool IsMainWindow => NSApplication.SharedApplication.MainWindow == this;

        public bool IsKeyWindow => NSApplication.SharedApplication.KeyWindow == this;

        public bool HasShadow { get; set; } = true;

        public bool Opaque { get; set; } = true;

        public bool MovableByWindowBackground { get; set; }

        public bool TitlebarAppearsTransparent { get; set; }

        public nfloat AlphaValue { get; set; } = 1;

        public NSScreen Screen => NSScreen.MainScreen;

        public INSWindowDelegate Delegate { get; set; }

        public NSWindowController WindowController { get; set; }

        public NSWindow ParentWindow { get; private set; }

        public NSWindow[] ChildWindows => childWindows.ToArray();

        public NSResponder FirstResponder { get; private set; }

        public NSResponder InitialFirstResponder { get; set; }

        public CGRect Frame => frame;

        public virtual NSView ContentView
        {
            get { return contentView; }
            set
            {
                if (contentView != null)
                {
                    contentView.HostWindow = null;
                }
                contentView = value;
                if (value != null)
                {
                    value.RemoveFromSuperview();
                    // a view that comes onto a window on screen tells its controllers, as AddSubview does
                    if (visible)
                    {
                        NSViewController.Tell(value, c => c.ViewWillAppear());
                    }
                    value.HostWindow = this;
                    value.NextResponder = this;
                    value.Frame = new CGRect(CGPoint.Empty, frame.Size);
                    value.MovedToWindow();
                    if (visible)
                    {
                        NSViewController.Tell(value, c => c.ViewDidAppear());
                    }
                }
            }
        }

        public virtual NSViewController ContentViewController
        {
            get { return contentViewController; }
            set
            {
                contentViewController = value;
                if (value != null)
                {
                    // the window's title follows the controller's, as AppKit binds them
                    if (!string.IsNullOrEmpty(value.Title))
                    {
                        Title = value.Title;
                    }
                    var view = value.View;
                    if (view.Frame.Width > 0 && view.Frame.Height > 0)
                    {
                        frame = new CGRect(frame.Location, view.Frame.Size);
                    }
                    ContentView = view;
                }
            }
        }

        /// <summary>
        /// The display flag is ignored here, and only the window's own events fire. This stub never
        /// calls the delegate's DidMove or DidResize, which AppKit also sends.
        /// </summary>
        public void SetFrame(CGRect frameRect, bool display)
        {
            var resized = frameRect.Size != frame.Size;
            WillMove?.Invoke(this, EventArgs.Empty);
            frame = frameRect;
            if (contentView != null && resized)
            {
                contentView.Frame = new CGRect(CGPoint.Empty, frameRect.Size);
            }
            DidMove?.Invoke(this, EventArgs.Empty);
            if (resized)
            {
                DidResize?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The animate flag is ignored in this stub; AppKit animates the change when it is true.
        /// </summary>
        public void SetFrame(CGRect frameRect, bool display, bool animate)
        {
            SetFrame(frameRect, display);
        }

        public void SetFrameOrigin(CGPoint point)
        {
            SetFrame(new CGRect(point, frame.Size), true);
        }

        public void SetContentSize(CGSize size)
        {
            SetFrame(new CGRect(frame.Location, size), true);
        }

        public void Center()
        {
            var screen = Screen.VisibleFrame;
            // This stub puts the window exactly at the middle of the visible frame; AppKit places
            // it somewhat above the vertical center.
            frame = new CGRect(screen.GetMidX() - frame.Width / 2, screen.GetMidY() - frame.Height / 2, frame.Width, frame.Height);
        }

        public CGRect ConvertRectToScreen(CGRect aRect) => new CGRect(aRect.X + frame.X, aRect.Y + frame.Y, aRect.Width, aRect.Height);

        public CGRect ConvertRectFromScreen(CGRect aRect) => new CGRect(aRect.X - frame.X, aRect.Y - frame.Y, aRect.Width, aRect.Height);

        public CGPoint ConvertScreenToBase(CGPoint point) => new CGPoint(point.X - frame.X, point.Y - frame.Y);

        public CGPoint MouseLocationOutsideOfEventStream { get; set; }

        private NSView mouseTarget;

        // what AppKit does with an event: a mouse down goes to the view under it, the drags and the up that follow
        // to that same view; keys go to the first responder
        public virtual void SendEvent(NSEvent theEvent)
        {
            // Only the mouse-button and key event types below are handled in this stub. Any other
            // type, such as mouse moves or scroll-wheel events, is dropped, where AppKit
            // dispatches it.
            theEvent.Window = this;
            MouseLocationOutsideOfEventStream = theEvent.LocationInWindow;
            switch (theEvent.Type)
            {
                case NSEventType.LeftMouseDown:
                    mouseTarget = ContentView?.HitTest(theEvent.LocationInWindow);
                    mouseTarget?.MouseDown(theEvent);
                    break;
                case NSEventType.RightMouseDown:
                    mouseTarget = ContentView?.HitTest(theEvent.LocationInWindow);
                    mouseTarget?.RightMouseDown(theEvent);
                    break;
                case NSEventType.LeftMouseDragged:
                    mouseTarget?.MouseDragged(theEvent);
                    break;
                case NSEventType.LeftMouseUp:
                    mouseTarget?.MouseUp(theEvent);
                    mouseTarget = null;
                    break;
                case NSEventType.RightMouseUp:
                    mouseTarget?.RightMouseUp(theEvent);
                    mouseTarget = null;
                    break;
                case NSEventType.KeyDown:
                    (FirstResponder ?? this).KeyDown(theEvent);
                    break;
                case NSEventType.KeyUp:
                    (FirstResponder ?? this).KeyUp(theEvent);
                    break;
            }
        }

        public bool MakeFirstResponder(NSResponder aResponder)
        {
            if (FirstResponder == aResponder)
            {
                return true;
            }
            if (FirstResponder != null && !FirstResponder.ResignFirstResponder())
            {
                return false;
            }
            var previous = FirstResponder as NSTextField;
            FirstResponder = aResponder ?? this;
            previous?.EndEditing();
            // This stub ignores what BecomeFirstResponder returns and reports success. AppKit
            // returns false and makes the window first responder when the new responder refuses.
            aResponder?.BecomeFirstResponder();
            return true;
        }

        public bool EndEditingFor(NSObject anObject)
        {
            var field = FirstResponder as NSTextField;
            FirstResponder = this;
            field?.EndEditing();
            return true;
        }

        public virtual void MakeKeyAndOrderFront(NSObject sender)
        {
            Show();
            // The key window is set directly here, so the DidBecomeKey event is not raised on this
            // path, though AppKit posts did-become-key whenever a window becomes key.
            NSApplication.SharedApplication.SetKeyWindow(this);
            if (CanBecomeMainWindow)
            {
                MakeMainWindow();
            }
        }

        public virtual bool CanBecomeMainWindow => true;

        public virtual bool CanBecomeKeyWindow => true;

        public void MakeKeyWindow()
        {
            NSApplication.SharedApplication.SetKeyWindow(this);
            DidBecomeKey?.Invoke(this, EventArgs.Empty);
        }

        public void MakeMainWindow()
        {
            if (NSApplication.SharedApplication.SetMainWindow(this))
            {
                DidBecomeMain?.Invoke(this, EventArgs.Empty);
                (Delegate as NSWindowDelegate)?.DidBecomeMain(new NSNotification("NSWindowDidBecomeMainNotification", this));
            }
        }

        public void OrderFront(NSObject sender)
        {
            Show();
        }

        public void OrderFrontRegardless()
        {
            Show();
        }

        public void OrderWindow(NSWindowOrderingMode place, nint relativeTo)
        {
            // This stub ignores the relativeTo window and the difference between Above and Below;
            // AppKit orders the window relative to them.
            if (place == NSWindowOrderingMode.Out)
            {
                OrderOut(null);
            }
            else
            {
                Show();
            }
        }

        public void OrderOut(NSObject sender)
        {
            if (visible)
            {
                NSApplication.SharedApplication.WindowHidden(this);
                visible = false;
            }
        }

        public void Miniaturize(NSObject sender)
        {
            WillMiniaturize?.Invoke(this, EventArgs.Empty);
            IsMiniaturized = true;
        }

        public void Deminiaturize(NSObject sender)
        {
            IsMiniaturized = false;
            DidDeminiaturize?.Invoke(this, EventArgs.Empty);
        }

        private void Show()
        {
            if (!visible)
            {
                NSViewController.Tell(ContentView, c => c.ViewWillAppear());
                visible = true;
                NSApplication.SharedApplication.WindowShown(this);
                NSViewController.Tell(ContentView, c => c.ViewDidAppear());
            }
        }

        // the close button: asks the window's handler and delegate first
        public void PerformClose(NSObject sender)
        {
            // This stub closes even a window without the Closable style; AppKit beeps and leaves a
            // window that has no close button open.
            if (WindowShouldClose != null && !WindowShouldClose(this))
            {
                return;
            }
            var windowDelegate = Delegate as NSWindowDelegate;
            if (windowDelegate != null && !windowDelegate.WindowShouldClose(this))
            {
                return;
            }
            Close();
            NSApplication.SharedApplication.UserClosedWindow();
        }

        public virtual void Close()
        {
            if (closing)
            {
                return;
            }
            closing = true;
            var shown = visible;
            try
            {
                if (shown)
                {
                    NSViewController.Tell(ContentView, c => c.ViewWillDisappear());
                }
                WillClose?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSWindowWillCloseNotification", this)));
                (Delegate as NSWindowDelegate)?.WillClose(new NSNotification("NSWindowWillCloseNotification", this));
                foreach (var child in childWindows.ToArray())
                {
                    RemoveChildWindow(child);
                }
                ParentWindow?.RemoveChildWindow(this);
                NSApplication.SharedApplication.WindowClosed(this);
                visible = false;
                if (shown)
                {
                    NSViewController.Tell(ContentView, c => c.ViewDidDisappear());
                }
            }
            finally
            {
                closing = false;
            }
        }

        private bool closing;

        public void AddChildWindow(NSWindow childWin, NSWindowOrderingMode place)
        {
            if (!childWindows.Contains(childWin))
            {
                childWindows.Add(childWin);
            }
            childWin.ParentWindow = this;
            // The place argument is ignored in this stub; AppKit uses it to order the child above
            // or below the parent.
            childWin.Show();
        }

        public void RemoveChildWindow(NSWindow childWin)
        {
            childWindows.Remove(childWin);
            childWin.ParentWindow = null;
        }

        public void Display()
        {
            contentView?.Display();
        }

        public override void KeyDown(NSEvent theEvent)
        {
        }

        public override void KeyUp(NSEvent theEvent)
        {
        }
    }

    public class NSPanel : NSWindow
    {
        public NSPanel()
        {
        }

        public NSPanel(IntPtr handle) : base(handle)
        {
        }

        public NSPanel(NSCoder coder) : base(coder)
        {
        }

        public override bool CanBecomeMainWindow => false;

        /// <summary>
        /// Setting this does not change Level in this stub, unlike AppKit, where a floating panel
        /// gets the floating window level.
        /// </summary>
        public bool FloatingPanel { get; set; }

        public bool BecomesKeyOnlyIfNeeded { get; set; }
    }

    public class NSWindowController : NSResponder
    {
        private NSWindow window;

        public NSWindowController()
        {
        }

        public NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindowController(NSCoder coder) : base(coder)
        {
        }

        public NSWindowController(string windowNibName)
        {
            WindowNibName = windowNibName;
        }

        public NSWindowController(string windowNibName, NSObject owner)
        {
            // The owner argument is ignored in this stub, and LoadWindow passes the controller
            // itself as File's Owner; AppKit uses the given owner.
            WindowNibName = windowNibName;
        }

        public NSWindowController(NSWindow window)
        {
            Window = window;
        }

        public string WindowNibName { get; }

        public bool IsWindowLoaded => window != null;

        public NSWindow Window
        {
            get
            {
                if (window == null && WindowNibName != null)
                {
                    LoadWindow();
                    WindowDidLoad();
                }
                return window;
            }
            set
            {
                window = value;
                if (value != null)
                {
                    value.WindowController = this;
                }
            }
        }

        public NSViewController ContentViewController
        {
            get { return Window?.ContentViewController; }
            set { Window.ContentViewController = value; }
        }

        public virtual void LoadWindow()
        {
            Window = NibLoader.LoadWindow(WindowNibName, this);
            Window.AwakeFromNib();
            AwakeFromNib();
        }

        public virtual void WindowDidLoad()
        {
        }

        public virtual void ShowWindow(NSObject sender)
        {
            Window?.MakeKeyAndOrderFront(sender);
        }

        public virtual void Close()
        {
            window?.Close();
        }
    }
}
