// Plain stand-in for Xamarin.Mac's AppKit.NSView (macOS only): a tree of views with frames, bounds, flipped
// coordinates, tracking areas and drawing through DrawRect when displayed; nothing reaches a screen.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    [Flags]
    public enum NSViewResizingMask : ulong
    {
        NotSizable = 0,
        MinXMargin = 1,
        WidthSizable = 2,
        MaxXMargin = 4,
        MinYMargin = 8,
        HeightSizable = 16,
        MaxYMargin = 32,
    }

    public class NSView : NSResponder
    {
        public static readonly NSString BoundsChangedNotification = new NSString("NSViewBoundsDidChangeNotification");
        public static readonly NSString FrameChangedNotification = new NSString("NSViewFrameDidChangeNotification");

        private readonly List<NSView> subviews = new List<NSView>();
        private readonly List<NSTrackingArea> trackingAreas = new List<NSTrackingArea>();
        private readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint>();
        private CGRect frame;
        private CGRect? bounds;
        private CALayer layer;
        private bool wantsLayer;

        public NSView()
        {
        }

        public NSView(CGRect frameRect)
        {
            frame = frameRect;
        }

        public NSView(IntPtr handle) : base(handle)
        {
        }

        public NSView(NSCoder coder) : base(coder)
        {
        }

        public NSView[] Subviews
        {
            get { return subviews.ToArray(); }
            set
            {
                foreach (var view in subviews.ToArray())
                {
                    view.RemoveFromSuperview();
                }
                foreach (var view in value ?? new NSView[0])
                {
                    AddSubview(view);
                }
            }
        }

        public NSView Superview { get; private set; }

        public virtual NSWindow Window => Superview != null ? Superview.Window : HostWindow;

        // the window whose content view this is
        internal NSWindow HostWindow { get; set; }

        // the view controller whose view this is
        internal NSViewController ViewController { get; set; }

        public virtual CGRect Frame
        {
            get { return frame; }
            set
            {
                var sizeChanged = frame.Size != value.Size;
                frame = value;
                if (sizeChanged && bounds.HasValue)
                {
                    bounds = new CGRect(bounds.Value.Location, value.Size);
                }
                if (PostsFrameChangedNotifications)
                {
                    NSNotificationCenter.DefaultCenter.PostNotificationName(FrameChangedNotification, this);
                }
            }
        }

        public virtual CGRect Bounds
        {
            get { return bounds ?? new CGRect(CGPoint.Empty, frame.Size); }
            set
            {
                bounds = value;
                if (PostsBoundsChangedNotifications)
                {
                    NSNotificationCenter.DefaultCenter.PostNotificationName(BoundsChangedNotification, this);
                }
            }
        }

        public virtual bool IsFlipped => false;

        public virtual bool Hidden { get; set; }

        public bool IsHiddenOrHasHiddenAncestor => Hidden || (Superview != null && Superview.IsHiddenOrHasHiddenAncestor);

        public virtual nfloat AlphaValue { get; set; } = 1;

        public virtual string ToolTip { get; set; }

        public virtual string Identifier { get; set; }

        public virtual nint Tag { get; set; }

        public virtual bool NeedsDisplay { get; set; }

        public bool NeedsLayout { get; set; }

        /// <summary>
        /// Defaults to false in this stub, so no frame notification is posted unless it is set.
        /// AppKit defaults this property to true.
        /// </summary>
        public bool PostsFrameChangedNotifications { get; set; }

        public bool PostsBoundsChangedNotifications { get; set; }

        public NSViewResizingMask AutoresizingMask { get; set; }

        public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

        public bool AutoresizesSubviews { get; set; } = true;

        public virtual bool WantsLayer
        {
            get { return wantsLayer; }
            set
            {
                wantsLayer = value;
                if (value && layer == null)
                {
                    layer = new CALayer();
                }
            }
        }

        public virtual CALayer Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        public NSLayoutConstraint[] Constraints => constraints.ToArray();

        public NSTrackingArea[] TrackingAreas() => trackingAreas.ToArray();

        private string[] registeredDragTypes = new string[0];

        public string[] RegisteredDragTypes() => registeredDragTypes;

        /// <summary>
        /// Only a direct NSClipView superview is consulted here. AppKit intersects the bounds with
        /// every clipping ancestor.
        /// </summary>
        public CGRect VisibleRect()
        {
            var clip = Superview as NSClipView;
            return clip != null ? clip.DocumentVisibleRect : Bounds;
        }

        public NSScrollView EnclosingScrollView
        {
            get
            {
                for (var view = Superview; view != null; view = view.Superview)
                {
                    if (view is NSScrollView scroll)
                    {
                        return scroll;
                    }
                }
                return null;
            }
        }

        public virtual void AddSubview(NSView aView)
        {
            aView.RemoveFromSuperview();
            var shown = Window?.IsVisible == true;
            if (shown)
            {
                NSViewController.Tell(aView, c => c.ViewWillAppear());
            }
            subviews.Add(aView);
            aView.Superview = this;
            aView.ChainTo(this);
            aView.ViewDidMoveToSuperview();
            if (Window != null)
            {
                aView.MovedToWindow();
            }
            if (shown)
            {
                NSViewController.Tell(aView, c => c.ViewDidAppear());
            }
        }

        /// <summary>
        /// The place and otherView arguments are ignored, so the view always goes on top. AppKit
        /// inserts it above or below otherView.
        /// </summary>
        public void AddSubview(NSView aView, NSWindowOrderingMode place, NSView otherView)
        {
            AddSubview(aView);
        }

        public virtual void RemoveFromSuperview()
        {
            if (Superview != null)
            {
                var shown = Window?.IsVisible == true;
                if (shown)
                {
                    NSViewController.Tell(this, c => c.ViewWillDisappear());
                }
                Superview.subviews.Remove(this);
                Superview = null;
                NextResponder = null;
                if (shown)
                {
                    NSViewController.Tell(this, c => c.ViewDidDisappear());
                }
            }
        }

        public void ReplaceSubviewWith(NSView oldView, NSView newView)
        {
            var index = subviews.IndexOf(oldView);
            if (index < 0)
            {
                return;
            }
            newView.RemoveFromSuperview();
            oldView.Superview = null;
            subviews[index] = newView;
            newView.Superview = this;
            newView.ChainTo(this);
            newView.ViewDidMoveToSuperview();
            if (Window != null)
            {
                newView.MovedToWindow();
            }
        }

        // a view controller's view answers to its controller, and the controller to the superview
        private void ChainTo(NSView superview)
        {
            var controller = NextResponder as NSViewController;
            if (controller != null && controller.IsViewLoaded && controller.View == this)
            {
                controller.NextResponder = superview;
            }
            else
            {
                NextResponder = superview;
            }
        }

        public bool IsDescendantOf(NSView view)
        {
            for (var v = this; v != null; v = v.Superview)
            {
                if (v == view)
                {
                    return true;
                }
            }
            return false;
        }

        internal void MovedToWindow()
        {
            ViewDidMoveToWindow();
            foreach (var view in subviews.ToArray())
            {
                view.MovedToWindow();
            }
        }

        public virtual void ViewDidMoveToWindow()
        {
        }

        public virtual void ViewDidMoveToSuperview()
        {
        }

        public virtual void ViewWillMoveToWindow(NSWindow newWindow)
        {
        }

        public void SetFrameOrigin(CGPoint newOrigin)
        {
            Frame = new CGRect(newOrigin, Frame.Size);
        }

        public void SetFrameSize(CGSize newSize)
        {
            Frame = new CGRect(Frame.Location, newSize);
        }

        public void SetBoundsOrigin(CGPoint newOrigin)
        {
            Bounds = new CGRect(newOrigin, Bounds.Size);
        }

        public void ScaleUnitSquareToSize(CGSize newUnitSize)
        {
            var b = Bounds;
            Bounds = new CGRect(b.X, b.Y, b.Width / newUnitSize.Width, b.Height / newUnitSize.Height);
        }

        public virtual void DrawRect(CGRect dirtyRect)
        {
        }

        public virtual NSMenu MenuForEvent(NSEvent theEvent) => Menu;

        // draws this view and its subviews (each in its own coordinates) through DrawRect
        public void Display()
        {
            NeedsDisplay = false;
            if (Hidden)
            {
                return;
            }
            DrawRect(Bounds);
            foreach (var view in subviews.ToArray())
            {
                view.Display();
            }
        }

        public void DisplayIfNeeded()
        {
            if (NeedsDisplay)
            {
                Display();
            }
        }

        /// <summary>
        /// The rect is ignored and the whole view is marked, unlike AppKit, which records only the
        /// invalid region.
        /// </summary>
        public void SetNeedsDisplayInRect(CGRect invalidRect)
        {
            NeedsDisplay = true;
        }

        public virtual void Layout()
        {
        }

        /// <summary>
        /// Does nothing in this stub: constraints kept through AddConstraint are never solved and
        /// frames never change. AppKit runs layout here.
        /// </summary>
        public void LayoutSubtreeIfNeeded()
        {
        }

        // the view's y axis runs the other way than its superview's (a window's runs up)
        private bool FlippedToSuperview => IsFlipped != (Superview != null && Superview.IsFlipped);

        // a point of the superview's coordinates in this view's coordinates
        private CGPoint FromSuperview(CGPoint p)
        {
            var b = Bounds;
            var sx = frame.Width == 0 ? 1 : b.Width / frame.Width;
            var sy = frame.Height == 0 ? 1 : b.Height / frame.Height;
            var x = (p.X - frame.X) * sx + b.X;
            var y = FlippedToSuperview ? (frame.Height - (p.Y - frame.Y)) * sy + b.Y : (p.Y - frame.Y) * sy + b.Y;
            return new CGPoint(x, y);
        }

        private CGPoint ToSuperview(CGPoint p)
        {
            var b = Bounds;
            var sx = b.Width == 0 ? 1 : frame.Width / b.Width;
            var sy = b.Height == 0 ? 1 : frame.Height / b.Height;
            var x = (p.X - b.X) * sx + frame.X;
            var y = FlippedToSuperview ? frame.Y + frame.Height - (p.Y - b.Y) * sy : (p.Y - b.Y) * sy + frame.Y;
            return new CGPoint(x, y);
        }

        private CGPoint ToWindow(CGPoint p)
        {
            for (var v = this; v != null; v = v.Superview)
            {
                p = v.ToSuperview(p);
            }
            return p;
        }

        private CGPoint FromWindow(CGPoint p)
        {
            var chain = new List<NSView>();
            for (var v = this; v != null; v = v.Superview)
            {
                chain.Insert(0, v);
            }
            foreach (var v in chain)
            {
                p = v.FromSuperview(p);
            }
            return p;
        }

        public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView)
        {
            return FromWindow(aView == null ? aPoint : aView.ToWindow(aPoint));
        }

        public CGPoint ConvertPointToView(CGPoint aPoint, NSView aView)
        {
            var inWindow = ToWindow(aPoint);
            return aView == null ? inWindow : aView.FromWindow(inWindow);
        }

        public CGRect ConvertRectToView(CGRect aRect, NSView aView)
        {
            var a = ConvertPointToView(aRect.Location, aView);
            var b = ConvertPointToView(new CGPoint(aRect.Right, aRect.Bottom), aView);
            return CGRect.FromLTRB((nfloat)Math.Min(a.X, b.X), (nfloat)Math.Min(a.Y, b.Y), (nfloat)Math.Max(a.X, b.X), (nfloat)Math.Max(a.Y, b.Y));
        }

        public CGRect ConvertRectFromView(CGRect aRect, NSView aView)
        {
            var a = ConvertPointFromView(aRect.Location, aView);
            var b = ConvertPointFromView(new CGPoint(aRect.Right, aRect.Bottom), aView);
            return CGRect.FromLTRB((nfloat)Math.Min(a.X, b.X), (nfloat)Math.Min(a.Y, b.Y), (nfloat)Math.Max(a.X, b.X), (nfloat)Math.Max(a.Y, b.Y));
        }

        public CGSize ConvertSizeFromView(CGSize size, NSView aView)
        {
            var r = ConvertRectFromView(new CGRect(CGPoint.Empty, size), aView);
            return r.Size;
        }

        public CGSize ConvertSizeToView(CGSize size, NSView aView)
        {
            var r = ConvertRectToView(new CGRect(CGPoint.Empty, size), aView);
            return r.Size;
        }

        // the deepest visible view under a point of the superview's coordinates
        public virtual NSView HitTest(CGPoint aPoint)
        {
            if (Hidden || !Frame.Contains(aPoint))
            {
                return null;
            }
            var local = FromSuperview(aPoint);
            for (var i = subviews.Count - 1; i >= 0; i--)
            {
                var hit = subviews[i].HitTest(local);
                if (hit != null)
                {
                    return hit;
                }
            }
            return this;
        }

        public void AddTrackingArea(NSTrackingArea trackingArea)
        {
            trackingAreas.Add(trackingArea);
        }

        public void RemoveTrackingArea(NSTrackingArea trackingArea)
        {
            trackingAreas.Remove(trackingArea);
        }

        /// <summary>
        /// data and assumeInside are ignored here, while AppKit passes data back with the events
        /// and uses assumeInside for the starting state.
        /// </summary>
        public nint AddTrackingRect(CGRect aRect, NSObject anObject, IntPtr data, bool assumeInside)
        {
            var area = new NSTrackingArea(aRect, NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways, anObject, null);
            trackingAreas.Add(area);
            return trackingAreas.Count;
        }

        public void RemoveTrackingRect(nint tag)
        {
            if (tag > 0 && tag <= trackingAreas.Count)
            {
                trackingAreas.RemoveAt((int)tag - 1);
            }
        }

        public virtual void UpdateTrackingAreas()
        {
        }

        public virtual void ResetCursorRects()
        {
        }

        /// <summary>
        /// Empty in this stub, so no cursor is registered. AppKit shows the cursor over the rect.
        /// </summary>
        public void AddCursorRect(CGRect aRect, NSCursor cursor)
        {
        }

        public void DiscardCursorRects()
        {
        }

        public void AddConstraint(NSLayoutConstraint constraint)
        {
            constraints.Add(constraint);
        }

        public void AddConstraints(NSLayoutConstraint[] constraints)
        {
            this.constraints.AddRange(constraints);
        }

        public void RemoveConstraint(NSLayoutConstraint constraint)
        {
            constraints.Remove(constraint);
        }

        public void RemoveConstraints(NSLayoutConstraint[] constraints)
        {
            foreach (var c in constraints)
            {
                this.constraints.Remove(c);
            }
        }

        public void RegisterForDraggedTypes(string[] newTypes)
        {
            registeredDragTypes = newTypes;
        }

        public void UnregisterDraggedTypes()
        {
            registeredDragTypes = new string[0];
        }

        public virtual NSDragOperation DraggingEntered(NSDraggingInfo sender) => NSDragOperation.None;

        public virtual NSDragOperation DraggingUpdated(NSDraggingInfo sender) => DraggingEntered(sender);

        public virtual void DraggingExited(NSDraggingInfo sender)
        {
        }

        public virtual bool PrepareForDragOperation(NSDraggingInfo sender) => true;

        public virtual bool PerformDragOperation(NSDraggingInfo sender) => false;

        /// <summary>
        /// No drag is started and the event is ignored. The session only holds the items and the
        /// source.
        /// </summary>
        public NSDraggingSession BeginDraggingSession(NSDraggingItem[] items, NSEvent evnt, INSDraggingSource source)
        {
            return new NSDraggingSession { Items = items, Source = source };
        }

        /// <summary>
        /// Always moves the clip view's origin to the rect's corner, even when the rect is already
        /// visible. AppKit scrolls as little as needed.
        /// </summary>
        public bool ScrollRectToVisible(CGRect aRect)
        {
            var clip = Superview as NSClipView;
            if (clip == null)
            {
                return false;
            }
            clip.ScrollToPoint(aRect.Location);
            return true;
        }

        public void ScrollPoint(CGPoint aPoint)
        {
            (Superview as NSClipView)?.ScrollToPoint(aPoint);
        }

        public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect)
        {
            return new NSBitmapImageRep(new CGImage((nint)(double)rect.Width, (nint)(double)rect.Height, null));
        }

        public void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep)
        {
            using (var canvas = new SkiaSharp.SKCanvas(bitmapImageRep.Bitmap))
            {
                NSGraphicsContext.DrawView(canvas, this, rect);
            }
        }

        public NSData DataWithPdfInsideRect(CGRect rect)
        {
            return NSGraphicsContext.PdfOf(this, rect);
        }
    }

    [Flags]
    public enum NSTrackingAreaOptions : ulong
    {
        MouseEnteredAndExited = 1,
        MouseMoved = 2,
        CursorUpdate = 4,
        ActiveWhenFirstResponder = 16,
        ActiveInKeyWindow = 32,
        ActiveInActiveApp = 64,
        ActiveAlways = 128,
        AssumeInside = 256,
        InVisibleRect = 512,
        EnabledDuringMouseDrag = 1024,
    }

    public class NSTrackingArea : NSObject
    {
        /// <summary>
        /// userInfo is dropped here, while AppKit keeps it and hands it back with the tracking
        /// events.
        /// </summary>
        public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, NSDictionary userInfo)
        {
            Rect = rect;
            Options = options;
            Owner = owner;
        }

        public CGRect Rect { get; }

        public NSTrackingAreaOptions Options { get; }

        public NSObject Owner { get; }
    }

    public enum NSLayoutAttribute : long
    {
        NoAttribute = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
        Leading = 5,
        Trailing = 6,
        Width = 7,
        Height = 8,
        CenterX = 9,
        CenterY = 10,
        Baseline = 11,
    }

    public enum NSLayoutRelation : long
    {
        LessThanOrEqual = -1,
        Equal = 0,
        GreaterThanOrEqual = 1,
    }

    public class NSLayoutConstraint : NSObject
    {
        public NSObject FirstItem { get; private set; }

        public NSLayoutAttribute FirstAttribute { get; private set; }

        public NSLayoutRelation Relation { get; private set; }

        public NSObject SecondItem { get; private set; }

        public NSLayoutAttribute SecondAttribute { get; private set; }

        public nfloat Multiplier { get; private set; }

        public nfloat Constant { get; set; }

        /// <summary>
        /// Defaults to true here. Constraints made with AppKit's factory method stay inactive until
        /// they are activated or added to a view.
        /// </summary>
        public bool Active { get; set; } = true;

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, NSObject view2, NSLayoutAttribute attribute2, nfloat multiplier, nfloat constant)
        {
            return new NSLayoutConstraint { FirstItem = view1, FirstAttribute = attribute1, Relation = relation, SecondItem = view2, SecondAttribute = attribute2, Multiplier = multiplier, Constant = constant };
        }

        public static NSLayoutConstraint Create(NSObject view1, NSLayoutAttribute attribute1, NSLayoutRelation relation, nfloat multiplier, nfloat constant)
        {
            return Create(view1, attribute1, relation, null, NSLayoutAttribute.NoAttribute, multiplier, constant);
        }
    }
}
