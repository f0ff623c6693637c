/*
 * Reports that a text field gained focus through a callback rather than a notification.
 */
using System;
using AppKit;
using Foundation;

namespace RenveLor.Mac.Views.CustomControl
{
    /// <summary>
    /// Text field that calls OnFocused when it becomes the first responder (its editing starts).
    /// </summary>
    [Register("TextFieldWithBecomeKeyNotificationView")]
    public class TextFieldWithBecomeKeyNotificationView : NSTextField
    {
        public TextFieldWithBecomeKeyNotificationView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public TextFieldWithBecomeKeyNotificationView(NSCoder coder) : base(coder)
        {
        }

        public Action OnFocused { get; set; }

        public override bool BecomeFirstResponder()
        {
            var became = base.BecomeFirstResponder();
            if (became)
            {
                // The callback runs only when AppKit accepted the change. The base result is
                // returned unchanged, so refusing focus still works.
                OnFocused?.Invoke();
            }
            return became;
        }
    }
}
