// Plain stand-in for Xamarin.Mac's AppKit.NSMenu and NSMenuItem (macOS only): menus hold their items,
// an item chosen fires its Activated handlers and its action; a menu's delegate hears it open and close.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public interface INSMenuDelegate
    {
    }

    public class NSMenuDelegate : NSObject, INSMenuDelegate
    {
        public NSMenuDelegate()
        {
        }

        public NSMenuDelegate(IntPtr handle) : base(handle)
        {
        }

        public virtual void MenuWillOpen(NSMenu menu)
        {
        }

        public virtual void MenuDidClose(NSMenu menu)
        {
        }

        public virtual void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }

        public virtual void NeedsUpdate(NSMenu menu)
        {
        }
    }

    public class NSMenu : NSObject
    {
        private readonly List<NSMenuItem> items = new List<NSMenuItem>();

        public NSMenu()
        {
        }

        public NSMenu(string title)
        {
            Title = title;
        }

        public NSMenu(IntPtr handle) : base(handle)
        {
        }

        public NSMenu(NSCoder coder) : base(coder)
        {
        }

        public string Title { get; set; } = string.Empty;

        public INSMenuDelegate Delegate { get; set; }

        public bool AutoEnablesItems { get; set; } = true;

        public NSMenu Supermenu { get; internal set; }

        public NSMenuItem[] Items
        {
            get { return items.ToArray(); }
            set
            {
                RemoveAllItems();
                foreach (var item in value ?? new NSMenuItem[0])
                {
                    AddItem(item);
                }
            }
        }

        public nint Count => items.Count;

        // the control that shows this menu (a pop-up button)
        internal NSObject Owner { get; set; }

        public void AddItem(NSMenuItem newItem)
        {
            // No check is made that the item already belongs to another menu, so it is re-parented
            // silently; AppKit throws an exception when an item that is in another menu is added.
            items.Add(newItem);
            newItem.Menu = this;
        }

        internal void Adopt(NSMenuItem item)
        {
            if (item.Submenu != null)
            {
                item.Submenu.Supermenu = this;
            }
        }

        public NSMenuItem AddItem(string title, Selector action, string charCode)
        {
            var item = new NSMenuItem(title, action, charCode);
            AddItem(item);
            return item;
        }

        public void InsertItem(NSMenuItem newItem, nint index)
        {
            items.Insert((int)index, newItem);
            newItem.Menu = this;
        }

        public void RemoveItem(NSMenuItem item)
        {
            items.Remove(item);
            item.Menu = null;
        }

        public void RemoveItemAt(nint index)
        {
            RemoveItem(items[(int)index]);
        }

        public void RemoveAllItems()
        {
            foreach (var item in items.ToArray())
            {
                RemoveItem(item);
            }
        }

        public NSMenuItem ItemAt(nint index) => index >= 0 && index < items.Count ? items[(int)index] : null;

        public NSMenuItem ItemWithTitle(string title) => items.FirstOrDefault(i => i.Title == title);

        public NSMenuItem ItemWithTag(nint tag) => items.FirstOrDefault(i => i.Tag == tag);

        public nint IndexOf(NSMenuItem item) => items.IndexOf(item);

        public nint IndexOf(string title) => items.FindIndex(i => i.Title == title);

        /// <summary>
        /// This stub only tells the delegate through NeedsUpdate and never enables or disables
        /// items; AppKit's update validates the items when AutoEnablesItems is set.
        /// </summary>
        public void Update()
        {
            (Delegate as NSMenuDelegate)?.NeedsUpdate(this);
        }

        /// <summary>
        /// The empty body does nothing in this stub; AppKit dismisses a menu that is being tracked.
        /// </summary>
        public void CancelTracking()
        {
        }

        // a context menu shown at an event: the host lists it and chooses from it through "pick"
        public static void PopUpContextMenu(NSMenu menu, NSEvent theEvent, NSView view)
        {
            NSApplication.SharedApplication.MenuShown(menu);
        }

        /// <summary>
        /// The item, location and view are ignored, and no choice is made; this stub always returns
        /// true, while AppKit returns whether the user selected an item.
        /// </summary>
        public bool PopUpMenu(NSMenuItem item, CoreGraphics.CGPoint location, NSView view)
        {
            NSApplication.SharedApplication.MenuShown(this);
            return true;
        }

        // what opening the menu, choosing an item and closing it does
        public void Choose(NSMenuItem item)
        {
            var menuDelegate = Delegate as NSMenuDelegate;
            menuDelegate?.MenuWillOpen(this);
            menuDelegate?.MenuWillHighlightItem(this, item);
            menuDelegate?.MenuDidClose(this);
            item.PerformActivated();
        }
    }

    public class NSMenuItem : NSObject
    {
        private NSMenu submenu;

        public NSMenuItem()
        {
        }

        public NSMenuItem(string title)
        {
            Title = title;
        }

        public NSMenuItem(string title, EventHandler handler) : this(title)
        {
            Activated += handler;
        }

        public NSMenuItem(string title, string charCode) : this(title)
        {
            KeyEquivalent = charCode;
        }

        public NSMenuItem(string title, string charCode, EventHandler handler) : this(title, charCode)
        {
            Activated += handler;
        }

        public NSMenuItem(string title, Selector selectorAction, string charCode) : this(title, charCode)
        {
            Action = selectorAction;
        }

        public NSMenuItem(IntPtr handle) : base(handle)
        {
        }

        public NSMenuItem(NSCoder coder) : base(coder)
        {
        }

        public event EventHandler Activated;

        public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };

        public virtual string Title { get; set; } = string.Empty;

        private NSAttributedString attributedTitle;

        // the title is the attributed title's text, as AppKit keeps them together
        public NSAttributedString AttributedTitle
        {
            get { return attributedTitle; }
            set
            {
                attributedTitle = value;
                Title = value?.Value ?? string.Empty;
            }
        }

        public bool IsSeparatorItem { get; private set; }

        public bool Enabled { get; set; } = true;

        public bool Hidden { get; set; }

        public NSCellStateValue State { get; set; }

        public string KeyEquivalent { get; set; } = string.Empty;

        public NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;

        public string ToolTip { get; set; }

        public NSImage Image { get; set; }

        public nint Tag { get; set; }

        public nint IndentationLevel { get; set; }

        public NSObject RepresentedObject { get; set; }

        public NSView View { get; set; }

        public NSObject Target { get; set; }

        public Selector Action { get; set; }

        private NSMenu menu;

        public NSMenu Menu
        {
            get { return menu; }
            internal set
            {
                menu = value;
                value?.Adopt(this);
            }
        }

        public NSMenuItem ParentItem => Menu?.Supermenu?.Items.FirstOrDefault(i => i.Submenu == Menu);

        public NSMenu Submenu
        {
            get { return submenu; }
            set
            {
                submenu = value;
                if (value != null && Menu != null)
                {
                    value.Supermenu = Menu;
                }
            }
        }

        public bool HasSubmenu => submenu != null;

        // choosing the item: its handlers, then its action through the responder chain
        public void PerformActivated()
        {
            if (!Enabled || Hidden)
            {
                return;
            }
            Activated?.Invoke(this, EventArgs.Empty);
            if (Action != null)
            {
                NSApplication.SharedApplication.SendAction(Action, Target, this);
            }
        }
    }
}
