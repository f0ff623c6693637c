/*
 * Draws an NSButton as an on/off toggle by colouring its backing layer. When ToggledState is on,
 * the layer gets a light-blue fill and border; when off, a clear fill and border. AwakeFromNib has
 * to run first, because it turns the layer on and sets the corner radius, border width and
 * highlight mode, and DrawRect writes into Layer.
 */
using Foundation;
using System;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.Views.Cell
{
    [Register ("ToggleButton")]
    public class ToggleButton : NSButton
    {
        private bool toggleState = false;
        private NSColor normalColor = NSColor.Clear;
        private NSColor highlightColor = NSColor.FromRgb (214, 231, 255);
        private NSColor hightlightBorderColor = NSColor.FromRgb(191, 217, 255);

        public ToggleButton(IntPtr handle) : base (handle) {
        }

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			WantsLayer = true;
			Layer.CornerRadius = 4;
			Layer.BorderWidth = 1;
			// A value of zero turns off the cell's own pressed highlight, so only ToggledState
			// changes how the button looks.
			Cell.HighlightsBy = 0;
		}

        public bool ToggledState {
            get { return toggleState; }
            set { 
                toggleState = value;
                // Setting the state only marks the view dirty; the colours are applied on the next
                // DrawRect.
                NeedsDisplay = true;
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
			//To avoid changing color to blue
	        Hidden = true;

            if (ToggledState)
            {
                Layer.BackgroundColor = highlightColor.CGColor;
                Layer.BorderColor = hightlightBorderColor.CGColor;
            }
            else
            {
                Layer.BackgroundColor = normalColor.CGColor;
                Layer.BorderColor = normalColor.CGColor;
            }
			
			Hidden = false;

            base.DrawRect(dirtyRect);
        }
    }
}
