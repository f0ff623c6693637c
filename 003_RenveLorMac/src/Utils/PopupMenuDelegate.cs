/*
 * Menu delegate that calls a callback with the stored popup button and true when its menu opens,
 * or false when it closes. Because the button is passed in, one callback can serve several popups.
 */
using System;
using AppKit;

namespace RenveLor.Mac.Utils
{
    public class PopupMenuDelegate : NSMenuDelegate
    {
        private NSPopUpButton popup;
        private Action<NSPopUpButton, bool> OnMenuOpenStateChanged;

        public PopupMenuDelegate(NSPopUpButton popUpButton, Action<NSPopUpButton, bool> func)
        {
            popup = popUpButton;
            OnMenuOpenStateChanged = func;
        }

        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }

        public override void MenuWillOpen(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(popup, true);

        }
        public override void MenuDidClose(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(popup, false);
        }
    }
}
