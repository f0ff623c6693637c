/*
 * Menu delegate that reports the menu's open state through the callback given at construction:
 * true when the menu is about to open, false after it closes.
 */
using System;
using AppKit;
using Foundation;
using System.Diagnostics;

namespace RenveLor.Mac.Utils
{
    public class FontListMenuDelegate : NSMenuDelegate
    {
        /// <summary>
        /// May be null, in which case the null-conditional calls skip the notification.
        /// </summary>
        private Action<bool> OnMenuOpenStateChanged;

        public FontListMenuDelegate(Action<bool> func)
        {
            OnMenuOpenStateChanged = func;
        }

        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {            
            Debug.WriteLine("highlight");
        }

        public override void MenuWillOpen(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(true);
        }

        public override void MenuDidClose(NSMenu menu)
        {
            OnMenuOpenStateChanged?.Invoke(false);
        }
    }
}
