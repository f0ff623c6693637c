// Plain stand-in for Xamarin.Mac's AppKit container views (macOS only): scroll and clip views that scroll their
// document view, split and stack views that hold their arranged subviews, tab views that select an item.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    public class NSClipView : NSView
    {
        private NSView documentView;

        public NSClipView()
        {
        }

        public NSClipView(IntPtr handle) : base(handle)
        {
        }

        public NSClipView(NSCoder coder) : base(coder)
        {
        }

        public override bool IsFlipped => documentView?.IsFlipped ?? false;

        public NSView DocumentView
        {
            get { return documentView; }
            set
            {
                documentView?.RemoveFromSuperview();
                documentView = value;
                if (value != null)
                {
                    AddSubview(value);
                }
            }
        }

        public CGRect DocumentRect => documentView?.Frame ?? CGRect.Empty;

        public CGRect DocumentVisibleRect => new CGRect(Bounds.Location, Bounds.Size);

        public NSColor BackgroundColor { get; set; }

        public bool DrawsBackground { get; set; } = true;

        public void ScrollToPoint(CGPoint newOrigin)
        {
            Bounds = new CGRect(newOrigin, Bounds.Size);
        }
    }

    public class NSScroller : NSControl
    {
    }

    public class NSScrollView : NSView
    {
        private NSClipView contentView;

        public NSScrollView()
        {
            ContentView = new NSClipView();
        }

        public NSScrollView(CGRect frame) : base(frame)
        {
            ContentView = new NSClipView();
        }

        public NSScrollView(IntPtr handle) : base(handle)
        {
            ContentView = new NSClipView();
        }

        public NSScrollView(NSCoder coder) : base(coder)
        {
            ContentView = new NSClipView();
        }

        public NSClipView ContentView
        {
            get { return contentView; }
            set
            {
                contentView?.RemoveFromSuperview();
                contentView = value;
                if (value != null)
                {
                    value.Frame = new CGRect(CGPoint.Empty, Frame.Size);
                    AddSubview(value);
                }
            }
        }

        public override CGRect Frame
        {
            get { return base.Frame; }
            set
            {
                base.Frame = value;
                if (contentView != null)
                {
                    contentView.Frame = new CGRect(CGPoint.Empty, value.Size);
                }
            }
        }

        public NSView DocumentView
        {
            get { return contentView.DocumentView; }
            set { contentView.DocumentView = value; }
        }

        public CGRect DocumentVisibleRect => contentView.DocumentVisibleRect;

        public bool HasVerticalScroller { get; set; }

        public bool HasHorizontalScroller { get; set; }

        public bool AutohidesScrollers { get; set; }

        public bool DrawsBackground { get; set; }

        public NSColor BackgroundColor { get; set; }

        public nfloat Magnification { get; set; } = 1;

        public bool AllowsMagnification { get; set; }

        /// <summary>
        /// Does nothing in this stub, which has no scrollers to update; in AppKit it brings the
        /// scrollers in line with the clip view's position.
        /// </summary>
        public void ReflectScrolledClipView(NSClipView cView)
        {
        }
    }

    public interface INSSplitViewDelegate
    {
    }

    public class NSSplitViewDelegate : NSObject, INSSplitViewDelegate
    {
        public NSSplitViewDelegate()
        {
        }

        public NSSplitViewDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual bool CanCollapse(NSSplitView splitView, NSView subview) => false;

        public virtual bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex) => false;

        public virtual nfloat ConstrainSplitPosition(NSSplitView splitView, nfloat proposedPosition, nint subviewDividerIndex) => proposedPosition;

        public virtual void DidResizeSubviews(NSNotification notification)
        {
        }
    }

    public class NSSplitView : NSView
    {
        public NSSplitView()
        {
        }

        public NSSplitView(IntPtr handle) : base(handle)
        {
        }

        public NSSplitView(NSCoder coder) : base(coder)
        {
        }

        public INSSplitViewDelegate Delegate { get; set; }

        public bool IsVertical { get; set; } = true;

        /// <summary>
        /// Fixed at 1 here; AppKit's thickness depends on the divider style.
        /// </summary>
        public nfloat DividerThickness => 1;

        public NSView[] ArrangedSubviews => Subviews;

        public void AddArrangedSubview(NSView view)
        {
            AddSubview(view);
        }

        public void InsertArrangedSubview(NSView view, nint index)
        {
            var rest = Subviews.Skip((int)index).ToArray();
            foreach (var v in rest)
            {
                v.RemoveFromSuperview();
            }
            AddSubview(view);
            foreach (var v in rest)
            {
                AddSubview(v);
            }
        }

        public void RemoveArrangedSubview(NSView view)
        {
            view.RemoveFromSuperview();
        }

        public bool IsSubviewCollapsed(NSView subview) => subview.Hidden || (IsVertical ? subview.Frame.Width : subview.Frame.Height) <= 0;

        // the divider moves: the subview before it ends there
        public void SetPositionOfDivider(nfloat position, nint dividerIndex)
        {
            var views = Subviews;
            if (dividerIndex < 0 || dividerIndex + 1 >= views.Length)
            {
                return;
            }
            var before = views[(int)dividerIndex];
            var after = views[(int)dividerIndex + 1];
            if (IsVertical)
            {
                var end = after.Frame.Right;
                before.Frame = new CGRect(before.Frame.X, before.Frame.Y, position - before.Frame.X, before.Frame.Height);
                after.Frame = new CGRect(position + DividerThickness, after.Frame.Y, (nfloat)Math.Max(0, end - position - DividerThickness), after.Frame.Height);
            }
            else
            {
                var end = after.Frame.Bottom;
                before.Frame = new CGRect(before.Frame.X, before.Frame.Y, before.Frame.Width, position - before.Frame.Y);
                after.Frame = new CGRect(after.Frame.X, position + DividerThickness, after.Frame.Width, (nfloat)Math.Max(0, end - position - DividerThickness));
            }
            (Delegate as NSSplitViewDelegate)?.DidResizeSubviews(new NSNotification("NSSplitViewDidResizeSubviewsNotification", this));
        }

        /// <summary>
        /// Does nothing here, so subviews keep the frames they were given; AppKit's AdjustSubviews
        /// resizes them to fill the split view between its dividers.
        /// </summary>
        public void AdjustSubviews()
        {
        }
    }

    public enum NSStackViewGravity : long
    {
        Top = 1,
        Leading = 1,
        Center = 2,
        Bottom = 3,
        Trailing = 3,
    }

    public enum NSUserInterfaceLayoutOrientation : long
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class NSStackView : NSView
    {
        public NSStackView()
        {
        }

        public NSStackView(IntPtr handle) : base(handle)
        {
        }

        public NSStackView(NSCoder coder) : base(coder)
        {
        }

        public NSUserInterfaceLayoutOrientation Orientation { get; set; }

        public nfloat Spacing { get; set; } = 8;

        public NSView[] ArrangedSubviews => Subviews;

        /// <summary>
        /// gravity is ignored and no view is laid out, and Orientation and Spacing only hold their
        /// values; AppKit's stack view places views in the gravity's area, spaced along its
        /// orientation.
        /// </summary>
        public void SetViews(NSView[] views, NSStackViewGravity gravity)
        {
            Subviews = views;
        }

        public void AddView(NSView view, NSStackViewGravity gravity)
        {
            AddSubview(view);
        }

        public void AddArrangedSubview(NSView view)
        {
            AddSubview(view);
        }

        public void RemoveView(NSView view)
        {
            view.RemoveFromSuperview();
        }
    }

    public class NSTabViewItem : NSObject
    {
        public NSTabViewItem()
        {
        }

        public NSTabViewItem(NSObject identifier)
        {
            Identifier = identifier;
        }

        public NSTabViewItem(IntPtr handle) : base(handle)
        {
        }

        public NSTabViewItem(NSCoder coder) : base(coder)
        {
        }

        public NSObject Identifier { get; set; }

        public string Label { get; set; }

        public NSView View { get; set; } = new NSView();

        public NSViewController ViewController { get; set; }

        public NSTabView TabView { get; internal set; }
    }

    public class NSTabView : NSView
    {
        private readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

        public NSTabView()
        {
        }

        public NSTabView(IntPtr handle) : base(handle)
        {
        }

        public NSTabView(NSCoder coder) : base(coder)
        {
        }

        public NSTabViewItem[] Items => items.ToArray();

        public nint Count => items.Count;

        public NSTabViewItem Selected { get; private set; }

        public void Add(NSTabViewItem tabViewItem)
        {
            items.Add(tabViewItem);
            tabViewItem.TabView = this;
            if (Selected == null)
            {
                Select(tabViewItem);
            }
        }

        public NSTabViewItem Item(nint index) => items[(int)index];

        public nint IndexOf(NSTabViewItem tabViewItem) => items.IndexOf(tabViewItem);

        public void Select(NSTabViewItem tabViewItem)
        {
            if (Selected != null)
            {
                Selected.View.RemoveFromSuperview();
            }
            Selected = tabViewItem;
            if (tabViewItem?.View != null)
            {
                AddSubview(tabViewItem.View);
            }
        }

        public void SelectAt(nint index)
        {
            Select(items[(int)index]);
        }
    }

    public class NSBox : NSView
    {
        public NSBox()
        {
        }

        public NSBox(IntPtr handle) : base(handle)
        {
        }

        public NSBox(NSCoder coder) : base(coder)
        {
        }

        public string Title { get; set; }

        public NSColor FillColor { get; set; }

        public NSColor BorderColor { get; set; }
    }

    public interface INSPopoverDelegate
    {
    }

    public class NSPopoverDelegate : NSObject, INSPopoverDelegate
    {
        public NSPopoverDelegate()
        {
        }

        public NSPopoverDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual void WillClose(NSNotification notification)
        {
        }

        public virtual void DidClose(NSNotification notification)
        {
        }
    }

    public enum NSPopoverBehavior : long
    {
        ApplicationDefined = 0,
        Transient = 1,
        Semitransient = 2,
    }

    public class NSPopover : NSResponder
    {
        public NSViewController ContentViewController { get; set; }

        public INSPopoverDelegate Delegate { get; set; }

        public NSPopoverBehavior Behavior { get; set; }

        public CGSize ContentSize { get; set; }

        public bool Shown { get; private set; }

        /// <summary>
        /// Only marks the popover as shown. No window appears and ContentViewController's view is
        /// not loaded, unlike AppKit, which shows the content next to relativeToRect in
        /// positioningView.
        /// </summary>
        public void Show(CGRect relativeToRect, NSView positioningView, NSRectEdge preferredEdge)
        {
            Shown = true;
        }

        public void Close()
        {
            if (!Shown)
            {
                return;
            }
            (Delegate as NSPopoverDelegate)?.WillClose(new NSNotification("NSPopoverWillCloseNotification", this));
            Shown = false;
            (Delegate as NSPopoverDelegate)?.DidClose(new NSNotification("NSPopoverDidCloseNotification", this));
        }

        public void PerformClose(NSObject sender)
        {
            Close();
        }
    }

    public enum NSRectEdge : ulong
    {
        MinXEdge = 0,
        MinYEdge = 1,
        MaxXEdge = 2,
        MaxYEdge = 3,
    }
}
