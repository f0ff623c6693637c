/*
 * Shows a window supplied from outside as a hover tooltip next to this image. SetCustomTooltip
 * stores the controller and installs the tracking area, so nothing appears until it has been
 * called. The tracking area then drives MouseEntered, which positions and shows the window, and
 * MouseExited or MouseDown, which hide it again. The controller's window is reused on each hover
 * and is only ordered out, never closed.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Image that shows the window of a window controller as its tooltip while the mouse is over it.
    /// </summary>
    [Register("ImageWithCustomTooltipView")]
    public class ImageWithCustomTooltipView : NSImageView
    {
        private NSWindowController tooltipWindowController;
        private NSTrackingArea trackingArea;
        private const int margin = 5;

        public ImageWithCustomTooltipView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageWithCustomTooltipView(NSCoder coder) : base(coder)
        {
        }

        public void SetCustomTooltip(NSWindowController wc)
        {
            tooltipWindowController = wc;
            if (trackingArea != null)
            {
                RemoveTrackingArea(trackingArea);
            }
            var options = NSTrackingAreaOptions.ActiveInActiveApp | NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.AssumeInside | NSTrackingAreaOptions.InVisibleRect;
            // With InVisibleRect the rect passed here is ignored and AppKit tracks the visible
            // part of the view, so the area follows resizing. Any older area is removed first, so
            // repeated calls do not stack areas.
            trackingArea = new NSTrackingArea(Bounds, options, this, null);
            AddTrackingArea(trackingArea);
        }

        public override void MouseEntered(NSEvent theEvent)
        {
            base.MouseEntered(theEvent);
            // No tooltip is shown while a modal window runs or before SetCustomTooltip has been
            // called.
            if (NSApplication.SharedApplication.ModalWindow == null && tooltipWindowController != null)
            {
                var tooltip = tooltipWindowController.Window;
                var frame = Window.ConvertRectToScreen(ConvertRectToView(Bounds, null));
                // below the image, above it where the screen ends
                var y = frame.Y - tooltip.Frame.Height - margin;
                // Screen coordinates grow upwards. With the image at Y 10 and a 60-point tooltip,
                // y is 10 - 60 - 5 = -55, which is below a screen starting at 0, so the tooltip
                // goes 5 points above the image's top edge instead (Bottom is Y plus height here).
                if (y < NSScreen.MainScreen.Frame.Y)
                {
                    y = frame.Bottom + margin;
                }
                tooltip.SetFrame(new CGRect(frame.X, y, tooltip.Frame.Width, tooltip.Frame.Height), true);
                // Status level keeps the tooltip above normal windows, including the one holding
                // this image.
                tooltip.Level = NSWindowLevel.Status;
                tooltip.MakeKeyAndOrderFront(null);
            }
        }

        public override void MouseDown(NSEvent theEvent)
        {
            base.MouseDown(theEvent);
            tooltipWindowController?.Window.OrderOut(null);
        }

        public override void MouseExited(NSEvent theEvent)
        {
            base.MouseExited(theEvent);
            tooltipWindowController?.Window.OrderOut(null);
        }
    }
}
