/*
 * Button that draws an on/off look on its backing layer. On a toggled state it shows a light blue
 * background and border, otherwise a clear background and border. AwakeFromNib turns on the layer
 * and sets the corner radius and border width. ToggledState only marks the view for redraw, and
 * DrawRect picks the colors.
 */
using Foundation;
using System;
using AppKit;

namespace RenveLor.Mac.Views.Cell
{
    [Register ("ToggleButton")]
    public class ToggleButton : NSButton
    {
        NSColor normalColor = NSColor.Clear;
        NSColor highlightColor = NSColor.FromRgb(214, 231, 255);
        NSColor hightlightBorderColor = NSColor.FromRgb(191, 217, 255);

        bool toggleState;
        
        public ToggleButton(IntPtr handle) : base(handle)
        {

        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // Layer is only created once WantsLayer is set, so DrawRect relies on this having run.
            WantsLayer = true;

            Layer.CornerRadius = 4;
            Layer.BorderWidth = 1;
            // Zero turns off the cell's own press highlight so only the layer colors show state.
            Cell.HighlightsBy = 0;
        }

        public bool ToggledState
        {
            get => toggleState;
            set
            {
                toggleState = value;
                // The colors are applied in DrawRect, so changing the state only asks for a
                // redraw.
                NeedsDisplay = true;
            }
        }

        public override void DrawRect(CoreGraphics.CGRect dirtyRect)
        {
            Hidden = true;
            if (ToggledState)
            {
                Layer.BackgroundColor = highlightColor.CGColor;
                Layer.BorderColor = hightlightBorderColor.CGColor;
            }
            else
            {
                // The untoggled state uses a clear background and a clear border, so the button
                // has no visible frame.
                Layer.BackgroundColor = normalColor.CGColor;
                Layer.BorderColor = normalColor.CGColor;
            }

            Hidden = false;
            base.DrawRect(dirtyRect);
        }
    }
}
