// Plain stand-in for Xamarin.Mac's AppKit.NSResponder and NSEvent (macOS only): the event handlers views override,
// and the events the host's loop makes from the user's actions.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Passes unhandled mouse, key and scroll events on to NextResponder, as AppKit's default does,
    /// while NSEvent keeps local monitors in one static list that the host's RunLocalMonitors runs
    /// in the order they were added.
    /// </summary>
    public class NSResponder : NSObject
    {
        public NSResponder()
        {
        }

        public NSResponder(IntPtr handle) : base(handle)
        {
        }

        public NSResponder(NSCoder coder) : base(coder)
        {
        }

        public virtual NSResponder NextResponder { get; set; }

        public virtual NSMenu Menu { get; set; }

        public virtual bool AcceptsFirstResponder() => false;

        public virtual bool BecomeFirstResponder() => true;

        public virtual bool ResignFirstResponder() => true;

        public virtual void MouseDown(NSEvent theEvent) => NextResponder?.MouseDown(theEvent);

        public virtual void MouseUp(NSEvent theEvent) => NextResponder?.MouseUp(theEvent);

        public virtual void MouseDragged(NSEvent theEvent) => NextResponder?.MouseDragged(theEvent);

        public virtual void MouseMoved(NSEvent theEvent) => NextResponder?.MouseMoved(theEvent);

        public virtual void MouseEntered(NSEvent theEvent)
        {
        }

        public virtual void MouseExited(NSEvent theEvent)
        {
        }

        public virtual void RightMouseDown(NSEvent theEvent) => NextResponder?.RightMouseDown(theEvent);

        public virtual void RightMouseUp(NSEvent theEvent) => NextResponder?.RightMouseUp(theEvent);

        public virtual void RightMouseDragged(NSEvent theEvent) => NextResponder?.RightMouseDragged(theEvent);

        public virtual void ScrollWheel(NSEvent theEvent) => NextResponder?.ScrollWheel(theEvent);

        public virtual void KeyDown(NSEvent theEvent) => NextResponder?.KeyDown(theEvent);

        public virtual void KeyUp(NSEvent theEvent) => NextResponder?.KeyUp(theEvent);

        public virtual void FlagsChanged(NSEvent theEvent) => NextResponder?.FlagsChanged(theEvent);

        public virtual bool PerformKeyEquivalent(NSEvent theEvent) => false;
    }

    public enum NSEventType : ulong
    {
        LeftMouseDown = 1,
        LeftMouseUp = 2,
        RightMouseDown = 3,
        RightMouseUp = 4,
        MouseMoved = 5,
        LeftMouseDragged = 6,
        RightMouseDragged = 7,
        MouseEntered = 8,
        MouseExited = 9,
        KeyDown = 10,
        KeyUp = 11,
        FlagsChanged = 12,
        ScrollWheel = 22,
    }

    [Flags]
    public enum NSEventMask : ulong
    {
        LeftMouseDown = 1 << 1,
        LeftMouseUp = 1 << 2,
        RightMouseDown = 1 << 3,
        RightMouseUp = 1 << 4,
        MouseMoved = 1 << 5,
        LeftMouseDragged = 1 << 6,
        KeyDown = 1 << 10,
        KeyUp = 1 << 11,
        FlagsChanged = 1 << 12,
        ScrollWheel = 1 << 22,
    }

    [Flags]
    public enum NSEventModifierMask : ulong
    {
        AlphaShiftKeyMask = 1 << 16,
        ShiftKeyMask = 1 << 17,
        ControlKeyMask = 1 << 18,
        AlternateKeyMask = 1 << 19,
        CommandKeyMask = 1 << 20,
        NumericPadKeyMask = 1 << 21,
        HelpKeyMask = 1 << 22,
        FunctionKeyMask = 1 << 23,
        DeviceIndependentModifierFlagsMask = 0xffff0000,
    }

    public delegate NSEvent LocalEventHandler(NSEvent theEvent);

    public class NSEvent : NSObject
    {
        private static readonly List<Tuple<NSEventMask, LocalEventHandler>> monitors = new List<Tuple<NSEventMask, LocalEventHandler>>();

        public NSEventType Type { get; set; }

        public CGPoint LocationInWindow { get; set; }

        public NSEventModifierMask ModifierFlags { get; set; }

        public nint ClickCount { get; set; } = 1;

        public ushort KeyCode { get; set; }

        public string Characters { get; set; } = string.Empty;

        public string CharactersIgnoringModifiers { get; set; } = string.Empty;

        public bool IsARepeat { get; set; }

        public nfloat DeltaX { get; set; }

        public nfloat DeltaY { get; set; }

        public NSWindow Window { get; set; }

        public nint ButtonNumber => Type == NSEventType.RightMouseDown || Type == NSEventType.RightMouseUp || Type == NSEventType.RightMouseDragged ? 1 : 0;

        /// <summary>
        /// These static values are settable here and filled in by the host, while in AppKit they
        /// are read-only and come from the system.
        /// </summary>
        public static CGPoint CurrentMouseLocation { get; set; }

        public static nuint CurrentPressedMouseButtons { get; set; }

        public static NSEventModifierMask CurrentModifierFlags { get; set; }

        public static NSObject AddLocalMonitorForEventsMatchingMask(NSEventMask mask, LocalEventHandler handler)
        {
            var monitor = Tuple.Create(mask, handler);
            monitors.Add(monitor);
            return new NSMonitor(monitor);
        }

        public static void RemoveMonitor(NSObject eventMonitor)
        {
            var monitor = eventMonitor as NSMonitor;
            if (monitor != null)
            {
                monitors.Remove(monitor.Entry);
            }
        }

        // the host's loop hands each key event to the local monitors first; null means swallowed
        public static NSEvent RunLocalMonitors(NSEvent theEvent)
        {
            foreach (var monitor in monitors.ToArray())
            {
                if (theEvent == null)
                {
                    break;
                }
                // The bit tested is 1 shifted by the event type's value, so KeyDown (10) matches a
                // mask holding 1 << 10, as NSEventMask.KeyDown does; once a handler returns null,
                // the later monitors are skipped.
                if ((monitor.Item1 & (NSEventMask)(1UL << (int)theEvent.Type)) != 0)
                {
                    theEvent = monitor.Item2(theEvent);
                }
            }
            return theEvent;
        }

        private sealed class NSMonitor : NSObject
        {
            public NSMonitor(Tuple<NSEventMask, LocalEventHandler> entry)
            {
                Entry = entry;
            }

            public Tuple<NSEventMask, LocalEventHandler> Entry { get; }
        }
    }
}
