/*
 * Makes a button that works both as a click target and as a drag source. A press highlights it and
 * records the start point. Moving more than the tolerance on either axis ends the press and starts
 * a drag session. That session carries a DraggedObject built from Section and Position and shows
 * the button's image. A release inside the button's rectangle performs a normal click. While
 * pressed inside a scroll view, the button observes the clip view's bounds, so scrolling is
 * checked the same way as mouse movement.
 */
using AppKit;
using CoreGraphics;
using RenveLor.Mac.Views.Cell;
using Foundation;
using System;

namespace RenveLor.Mac.Views.CustomControl
{
    [Register("DraggableButton")]
    public class DraggableButton : NSButton, INSDraggingSource
    {
        /// <summary>
        /// Set by MouseDown and cleared only by MouseUp; MouseDragged does nothing while it is
        /// false.
        /// </summary>
        private bool isMouseDowned = false;
        /// <summary>
        /// Token for the clip view's bounds-change observer; MouseRelease removes it and sets it
        /// back to null.
        /// </summary>
        private NSObject scrolledNotification;
        /// <summary>
        /// Kept so that a scroll can replay the original press through MouseDragged.
        /// </summary>
        private NSEvent mouseDownEvent;
        private CGPoint startPos = CGPoint.Empty;
        /// <summary>
        /// Offsets up to this value on each axis still count as a click; a larger offset on either
        /// axis starts a drag.
        /// </summary>
        private const double clickTolerance = 4;

        public DraggableButton(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public DraggableButton(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public int Section
        {
            get;
            set;
        }
        public int Position
        {
            get;
            set;
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // The second click of a double-click neither highlights nor arms dragging.
            if (theEvent.ClickCount == 2) return;
            Highlight(true);
            isMouseDowned = true;
            startPos = ConvertPointToView(theEvent.LocationInWindow, null);
            mouseDownEvent = theEvent;
            // Only a button inside a scroll view observes scrolling; otherwise no observer is
            // added.
            var clipView = EnclosingScrollView?.ContentView;
            if(clipView != null)
            {
                scrolledNotification = NSNotificationCenter.DefaultCenter.AddObserver(NSView.BoundsChangedNotification, OwnerScrolled, clipView);
            }
        }

        /// <summary>
        /// Replays the stored mouse-down event. The point conversion depends on the button's
        /// current place in the window, so after a scroll the same event yields a point shifted by
        /// the scroll distance. Scrolling more than the tolerance while pressed therefore starts a
        /// drag.
        /// </summary>
        private void OwnerScrolled(NSNotification notification )
        {
            UpdateTrackingAreas();
            MouseDragged(mouseDownEvent);
        }

        public override void MouseDragged(NSEvent theEvent)
        {
            if (!isMouseDowned) return;
            var current = ConvertPointToView(theEvent.LocationInWindow, null);
            // Example: start (100, 50) and current (103, 55) give |dy| = 5 > 4, so a drag begins;
            // current (104, 50) gives 4, which is not above 4, so it stays a click.
            if(Math.Abs(current.X - startPos.X) > clickTolerance || Math.Abs(current.Y - startPos.Y) > clickTolerance)
            {
                // Removes the highlight and scroll observer before the drag session takes over the
                // mouse.
                MouseRelease();
                var Data = new DraggedObject(Section, Position);
                var Pasteboarditem = new NSPasteboardItem();
                Pasteboarditem.SetDataProviderForTypes(Data, DraggedObject.DraggedObjectType);
                var DragItem = new NSDraggingItem(Pasteboarditem);
                // The drag image is the button's Image at its full size, placed at the button's
                // origin.
                DragItem.SetDraggingFrame(new CGRect(0, 0, Image.Size.Width, Image.Size.Height), Image);
                BeginDraggingSession(new NSDraggingItem[] { DragItem }, theEvent, this);
            }
        }

        public override void MouseUp(NSEvent theEvent)
        {
            if (theEvent.ClickCount == 2) return;
            isMouseDowned = false;
            MouseRelease();
            // A click fires only if the release point lies inside the button's rectangle converted
            // to content-view coordinates.
            if (ConvertRectToView(Bounds, Window?.ContentView).Contains(theEvent.LocationInWindow))
                PerformClick(this);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            MouseRelease();
        }

        private void MouseRelease()
        {
            Highlight(false);
            if(scrolledNotification != null)
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(scrolledNotification);
                scrolledNotification = null;
            }
        }

        public override void UpdateTrackingAreas()
        {
            base.UpdateTrackingAreas();
            // Drops every existing area so that repeated calls leave a single area matching the
            // current Bounds, which keeps MouseExited firing for the right region.
            foreach (var trackingArea in TrackingAreas())
            {
                RemoveTrackingArea(trackingArea);
            }

            var opts = NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways;
            var trackingAreaEntire = new NSTrackingArea(Bounds, opts, this, null);
            AddTrackingArea(trackingAreaEntire);
        }
    }
}
