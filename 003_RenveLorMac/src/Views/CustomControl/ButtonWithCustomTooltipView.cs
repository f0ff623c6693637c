/*
 * A button that shows a caller-supplied window as its tooltip. SetCustomTooltip stores the window
 * controller and replaces the button's tracking areas with one covering its visible bounds, so
 * AppKit sends MouseEntered and MouseExited. On entry the tooltip window is placed just below the
 * button at the cursor's x, raised to status level and made key and front, unless a modal window
 * is running; a press or an exit orders it out. Until a controller is set, no tracking area is
 * added and the tooltip code does nothing.
 */
using Foundation;
using ObjCRuntime;
using CoreGraphics;
using System;
using AppKit;
using System.Linq;

namespace RenveLor.Mac.Views.CustomControl
{
    [Register("ButtonWithCustomTooltipView")]
    public class ButtonWithCustomTooltipView : NSButton
    {
        private NSWindowController tooltipWindowController;
        /// <summary>
        /// Gap in points between the button and the tooltip, and between the tooltip and the
        /// screen's right edge.
        /// </summary>
        private const int margin = 5;

        public ButtonWithCustomTooltipView (IntPtr handle) : base (handle)
        {
            Initialize ();
        }

        [Export ("initWithCoder:")]
        public ButtonWithCustomTooltipView (NSCoder coder) : base (coder)
        {
            Initialize ();
        }

        void Initialize ()
        {            
        }

        public void SetCustomTooltip(NSWindowController wc)
        {
            tooltipWindowController = wc;
            updateTrackingArea();
        }

        void updateTrackingArea()
        {
            if(tooltipWindowController == null)
            {
                // No setting tooltip, return
                return;
            }
            // Clearing first keeps repeated SetCustomTooltip calls from stacking tracking areas.
            removeAllTrackingArea();

            var trackingOptions = NSTrackingAreaOptions.ActiveInActiveApp;
            trackingOptions |= NSTrackingAreaOptions.MouseEnteredAndExited;
            trackingOptions |= NSTrackingAreaOptions.AssumeInside;
            // With InVisibleRect, AppKit tracks the visible rectangle and ignores the rect passed
            // below, so the area follows resizing.
            trackingOptions |= NSTrackingAreaOptions.InVisibleRect;



            var trackingArea = new NSTrackingArea(this.Bounds, trackingOptions, this, null);
            this.AddTrackingArea(trackingArea);
        }

        void removeAllTrackingArea()
        {
            if(this.TrackingAreas().Count() > 0)
            {
                // Going backwards and re-reading the current areas each time keeps the remaining
                // indices valid as areas are removed.
                for ( int i = this.TrackingAreas().Count()-1; i >= 0; i--)
                {
                    this.RemoveTrackingArea(this.TrackingAreas().GetValue(i) as NSTrackingArea);
                }
            }
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            // Skipped while a modal window runs, so the tooltip never appears over a modal
            // session.
            if(NSApplication.SharedApplication.ModalWindow == null && tooltipWindowController != null)
            {
                tooltipWindowController.Window.SetFrame(this.getTooltipFrame(tooltipWindowController.Window.Frame), true);
                tooltipWindowController.Window.Level = NSWindowLevel.Status;
                tooltipWindowController.Window.MakeKeyAndOrderFront(null);
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            closeTooltip();
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            closeTooltip();
        }

        private void closeTooltip()
        {
            tooltipWindowController?.Window.OrderOut(null);
        }

        private CGRect getTooltipFrame(CGRect tooltipFrame)
        {
            var mainScreen = NSScreen.MainScreen.Frame;
            var frame = this.Window.ConvertRectToScreen(this.ConvertRectToView(this.Bounds, null));

            // Screen y grows upward, so the tooltip's top sits margin points below the button's
            // bottom: a button bottom at y=300 with a tooltip height of 40 gives y=255.
            var newFrame = new CGRect(NSEvent.CurrentMouseLocation.X, frame.Y - tooltipFrame.Height - margin, tooltipFrame.Width, tooltipFrame.Height);

            // tooltip right
            if(newFrame.X + newFrame.Width > mainScreen.Width + mainScreen.X)
            {
                // With a screen at x=0 and width 1440, a 200-wide tooltip at cursor x=1300 would
                // overflow, so it moves to x=1235.
                newFrame.X = mainScreen.Width + mainScreen.X - newFrame.Width - margin;
            }

            // tooltip bottom
            if(newFrame.Y < mainScreen.Y)
            {
                // If the tooltip would fall below the screen, it flips to just above the button.
                newFrame.Y = frame.Y + frame.Height + margin;
            }
            return newFrame;
        }
    }
}
