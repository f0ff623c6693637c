/*
 * A dialog window class and its controller. The controller wraps a given content view controller,
 * sets the panel background color and exposes the title under the key-value name "WindowTitle" for
 * bindings.
 */
using System;

using Foundation;
using AppKit;
using RenveLor.Mac.Views.Base;
using CoreGraphics;
using RenveLor.Mac.Utils;

namespace RenveLor.Mac.Views
{
    [Register("ObjectDialog")]
    public class ObjectDialog : NSWindow
    {
        public ObjectDialog(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ObjectDialog(NSCoder coder) : base(coder)
        {
        }
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

    }

    [Register("ObjectDialogController")]
    public class ObjectDialogController : WindowControllerBase
    {
        /// <summary>
        /// Keeps a reference to the content view controller passed in.
        /// </summary>
        ViewControllerBase vc;
        public ObjectDialogController(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ObjectDialogController(NSCoder coder) : base(coder)
        {
        }
       
        public ObjectDialogController(ViewControllerBase contentViewController, string title)
            : base("ObjectDialog", contentViewController, title)
        {
            // Setting the title through this property sends change notifications for
            // "WindowTitle", even though the base constructor already received the title.
            WindowTitleValue = title;
            vc = contentViewController;
            Window.BackgroundColor = ColorUtil.PanelBackgroundColor;
        }
        
        /// <summary>
        /// The cast fails if the nib's window is not an ObjectDialog.
        /// </summary>
        public new ObjectDialog Window
        {
            get
            {
                return (ObjectDialog)base.Window;
            }
        }

        [Export("WindowTitle")]
        public string WindowTitleValue
        {
            get
            {
                return WindowTitle;
            }
            set
            {
                WillChangeValue("WindowTitle");
                WindowTitle = value;
                DidChangeValue("WindowTitle");
            }
        }
    }
}
