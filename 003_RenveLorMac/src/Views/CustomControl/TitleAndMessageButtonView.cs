/*
 * Replaces a button's plain title with a two-line styled label built by SetLabel.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Button whose label is a bold title over a message.
    /// </summary>
    [Register("TitleAndMessageButtonView")]
    public class TitleAndMessageButtonView : NSButton
    {
        public TitleAndMessageButtonView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TitleAndMessageButtonView(NSCoder coder) : base(coder)
        {
        }

        public void SetLabel(string title, string message)
        {
            var label = new NSMutableAttributedString(title, new NSStringAttributes { Font = NSFont.BoldSystemFontOfSize(NSFont.SystemFontSize) });
            // The newline starts the message on its own line, in the label font size rather than
            // the system size used for the title.
            label.Append(new NSAttributedString("\n" + message, new NSStringAttributes { Font = NSFont.SystemFontOfSize(NSFont.LabelFontSize) }));
            // Setting AttributedTitle replaces the Title shown; calling SetLabel again replaces
            // the whole label.
            AttributedTitle = label;
        }
    }
}
