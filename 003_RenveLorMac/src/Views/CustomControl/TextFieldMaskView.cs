/*
 * Intercepts clicks only while one of the registered fields is the window's first responder.
 * Otherwise HitTest returns null and clicks go to the views underneath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Transparent view over its superview: while one of its target fields is edited, a click anywhere else
    /// ends the editing instead of reaching the view below.
    /// </summary>
    [Register("TextFieldMaskView")]
    public class TextFieldMaskView : NSView
    {
        /// <summary>
        /// Order decides which field is checked first; the same field may be added twice.
        /// </summary>
        private readonly List<NSTextField> targets = new List<NSTextField>();

        public TextFieldMaskView()
        {
        }

        public TextFieldMaskView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TextFieldMaskView(NSCoder coder) : base(coder)
        {
        }

        public void AddTarget(NSTextField textField)
        {
            targets.Add(textField);
        }

        public override void ViewDidMoveToSuperview()
        {
            base.ViewDidMoveToSuperview();
            if (Superview != null)
            {
                Frame = Superview.Bounds;
                AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            }
        }

        public override NSView HitTest(CGPoint aPoint)
        {
            var editing = targets.FirstOrDefault(field => Window != null && Window.FirstResponder == field);
            // HitTest gets the point in the superview's coordinates, so the point is moved into
            // the field's superview to test it against the field's frame. A click inside the field
            // passes through.
            if (editing == null || editing.Frame.Contains(Superview.ConvertPointToView(aPoint, editing.Superview)))
            {
                return null;
            }
            // Otherwise the mask takes the click, so MouseDown below ends editing and the view
            // underneath never sees it.
            return base.HitTest(aPoint);
        }

        public override void MouseDown(NSEvent theEvent)
        {
            // A null responder makes the window itself first responder, which takes focus away
            // from the field.
            Window?.MakeFirstResponder(null);
        }
    }
}
