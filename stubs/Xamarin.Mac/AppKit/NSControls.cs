// Plain stand-in for Xamarin.Mac's AppKit controls (macOS only): values that are kept, Activated fired by
// PerformClick (the host's "click"), text fields that report Changed and EditingEnded (the host's "set").
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    public enum NSCellStateValue : long
    {
        Mixed = -1,
        Off = 0,
        On = 1,
    }

    public enum NSButtonType : ulong
    {
        MomentaryLightButton = 0,
        PushOnPushOff = 1,
        Toggle = 2,
        Switch = 3,
        Radio = 4,
        MomentaryChange = 5,
        OnOff = 6,
        MomentaryPushIn = 7,
    }

    public enum NSBezelStyle : ulong
    {
        Rounded = 1,
        RegularSquare = 2,
        ShadowlessSquare = 6,
        SmallSquare = 10,
        TexturedRounded = 11,
        RoundRect = 12,
        Recessed = 13,
        Inline = 15,
    }

    public enum NSTextAlignment : ulong
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Justified = 3,
        Natural = 4,
    }

    public enum NSLineBreakMode : ulong
    {
        ByWordWrapping = 0,
        CharWrapping = 1,
        Clipping = 2,
        TruncatingHead = 3,
        TruncatingTail = 4,
        TruncatingMiddle = 5,
    }

    public enum NSBackgroundStyle : long
    {
        Normal = 0,
        Emphasized = 1,
        Raised = 2,
        Lowered = 3,
        Light = 0,
        Dark = 1,
    }

    [Flags]
    public enum NSCellStyleMask : ulong
    {
        NoCell = 0,
        ContentsCell = 1,
        PushIn = 2,
        ChangeGray = 4,
        ChangeBackground = 8,
    }

    public enum NSImagePosition : ulong
    {
        NoImage = 0,
        ImageOnly = 1,
        ImageLeft = 2,
        ImageRight = 3,
        ImageBelow = 4,
        ImageAbove = 5,
        ImageOverlaps = 6,
    }

    public enum NSImageScaling : ulong
    {
        ProportionallyDown = 0,
        AxesIndependently = 1,
        None = 2,
        ProportionallyUpOrDown = 3,
    }

    public class NSCell : NSObject
    {
        public NSCell()
        {
        }

        public NSCell(IntPtr handle) : base(handle)
        {
        }

        public NSCell(NSCoder coder) : base(coder)
        {
        }

        public virtual string Title { get; set; } = string.Empty;

        public virtual string StringValue { get; set; } = string.Empty;

        public virtual NSAttributedString AttributedStringValue { get; set; }

        public virtual NSImage Image { get; set; }

        public NSFont Font { get; set; }

        public NSTextAlignment Alignment { get; set; }

        public NSLineBreakMode LineBreakMode { get; set; }

        public bool Enabled { get; set; } = true;

        public bool Highlighted { get; set; }

        public NSControl ControlView { get; set; }

        public NSCellStyleMask HighlightsBy { get; set; }

        public virtual NSBackgroundStyle BackgroundStyle { get; set; }

        public virtual CGRect DrawingRectForBounds(CGRect theRect) => theRect;

        public virtual CGRect ImageRectForBounds(CGRect theRect) => theRect;

        public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;

        public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
        }

        public virtual void DrawWithFrame(CGRect cellFrame, NSView inView)
        {
            DrawInteriorWithFrame(cellFrame, inView);
        }
    }

    public class NSActionCell : NSCell
    {
        public NSActionCell()
        {
        }

        public NSActionCell(IntPtr handle) : base(handle)
        {
        }

        public NSActionCell(NSCoder coder) : base(coder)
        {
        }
    }

    public class NSControl : NSView
    {
        /// <summary>
        /// The control keeps its own value here, apart from its Cell, whose StringValue is never
        /// touched; in AppKit a cell-based control's value lives in its cell.
        /// </summary>
        private string stringValue = string.Empty;
        private NSCell cell;

        public NSControl()
        {
        }

        public NSControl(CGRect frameRect) : base(frameRect)
        {
        }

        public NSControl(IntPtr handle) : base(handle)
        {
        }

        public NSControl(NSCoder coder) : base(coder)
        {
        }

        public event EventHandler Activated;

        public virtual NSCell Cell
        {
            get { return cell ?? (cell = CreateCell()); }
            set { cell = value; }
        }

        protected virtual NSCell CreateCell() => new NSActionCell { ControlView = this };

        public virtual bool Enabled { get; set; } = true;

        public virtual string StringValue
        {
            get { return stringValue; }
            set { stringValue = value ?? string.Empty; }
        }

        public virtual NSAttributedString AttributedStringValue
        {
            get { return new NSAttributedString(StringValue); }
            set { StringValue = value?.Value ?? string.Empty; }
        }

        /// <summary>
        /// Parsed with int.TryParse, so text such as 12abc gives 0 here, while AppKit reads the
        /// number at the start of the text and gives 12.
        /// </summary>
        public virtual int IntValue
        {
            get { int v; return int.TryParse(StringValue, out v) ? v : 0; }
            set { StringValue = value.ToString(); }
        }

        public virtual double DoubleValue
        {
            get { double v; return double.TryParse(StringValue, out v) ? v : 0; }
            set { StringValue = value.ToString(); }
        }

        public virtual float FloatValue
        {
            get { return (float)DoubleValue; }
            set { DoubleValue = value; }
        }

        public virtual nint IntegerValue
        {
            get { return IntValue; }
            set { IntValue = (int)value; }
        }

        public NSObject ObjectValue { get; set; }

        public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize(13);

        public virtual NSTextAlignment Alignment { get; set; }

        public NSLineBreakMode LineBreakMode { get; set; }

        public NSObject Target { get; set; }

        public Selector Action { get; set; }

        public bool Highlighted { get; set; }

        /// <summary>
        /// Does nothing here, so the frame stays as it was set; AppKit resizes the control to fit
        /// its cell's content.
        /// </summary>
        public virtual void SizeToFit()
        {
        }

        public void PerformClick(NSObject sender)
        {
            if (Enabled)
            {
                OnActivated();
            }
        }

        /// <summary>
        /// The Activated event and the Target/Action pair both fire here, each on its own. In
        /// Xamarin.Mac, subscribing to Activated sets Target and Action, so one replaces the other.
        /// </summary>
        protected virtual void OnActivated()
        {
            Activated?.Invoke(this, EventArgs.Empty);
            if (Action != null)
            {
                NSApplication.SharedApplication.SendAction(Action, Target, this);
            }
        }
    }

    public class NSButtonCell : NSActionCell
    {
        public NSButtonCell()
        {
        }

        public NSButtonCell(IntPtr handle) : base(handle)
        {
        }

        public NSButtonCell(NSCoder coder) : base(coder)
        {
        }

        public NSBezelStyle BezelStyle { get; set; }

        public NSColor BackgroundColor { get; set; }

        public NSImagePosition ImagePosition { get; set; }

        public NSImageScaling ImageScaling { get; set; }

        public bool Bordered { get; set; }

        public NSAttributedString AttributedTitle { get; set; }
    }

    public class NSButton : NSControl
    {
        private NSCellStateValue state;
        private string title = string.Empty;

        public NSButton()
        {
        }

        public NSButton(CGRect frameRect) : base(frameRect)
        {
        }

        public NSButton(IntPtr handle) : base(handle)
        {
        }

        public NSButton(NSCoder coder) : base(coder)
        {
        }

        protected override NSCell CreateCell() => new NSButtonCell { ControlView = this };

        public virtual string Title
        {
            get { return title; }
            set { title = value ?? string.Empty; }
        }

        public virtual NSAttributedString AttributedTitle
        {
            get { return new NSAttributedString(Title); }
            set { Title = value?.Value ?? string.Empty; }
        }

        public NSButtonType ButtonType { get; private set; } = NSButtonType.MomentaryPushIn;

        public NSCellStateValue State
        {
            get { return state; }
            set { state = value; }
        }

        public override string StringValue
        {
            get { return ((long)state).ToString(); }
            set { long v; state = long.TryParse(value, out v) ? (NSCellStateValue)v : NSCellStateValue.Off; }
        }

        public override nint IntegerValue
        {
            get { return (nint)(long)state; }
            set { state = (NSCellStateValue)(long)value; }
        }

        public NSImage Image { get; set; }

        public NSImage AlternateImage { get; set; }

        public NSImagePosition ImagePosition { get; set; }

        public NSImageScaling ImageScaling { get; set; }

        public NSBezelStyle BezelStyle { get; set; }

        public NSColor BezelColor { get; set; }

        public NSColor ContentTintColor { get; set; }

        public bool Bordered { get; set; } = true;

        public bool Transparent { get; set; }

        public string KeyEquivalent { get; set; } = string.Empty;

        public NSEventModifierMask KeyEquivalentModifierMask { get; set; }

        public void SetButtonType(NSButtonType aType)
        {
            ButtonType = aType;
        }

        public void Highlight(bool flag)
        {
            Highlighted = flag;
        }

        // a click of a check box, radio button or toggle switches its state before the action
        protected override void OnActivated()
        {
            switch (ButtonType)
            {
                case NSButtonType.Switch:
                case NSButtonType.PushOnPushOff:
                case NSButtonType.Toggle:
                case NSButtonType.OnOff:
                    state = state == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
                    break;
                case NSButtonType.Radio:
                    state = NSCellStateValue.On;
                    foreach (var sibling in Superview?.Subviews.OfType<NSButton>() ?? Enumerable.Empty<NSButton>())
                    {
                        if (sibling != this && sibling.ButtonType == NSButtonType.Radio && sibling.Action == Action)
                        {
                            sibling.state = NSCellStateValue.Off;
                        }
                    }
                    break;
            }
            base.OnActivated();
        }
    }

    public class NSTextFieldCell : NSActionCell
    {
        public NSTextFieldCell()
        {
        }

        public NSTextFieldCell(IntPtr handle) : base(handle)
        {
        }

        public NSTextFieldCell(NSCoder coder) : base(coder)
        {
        }

        public NSColor BackgroundColor { get; set; }

        public NSColor TextColor { get; set; }

        public bool DrawsBackground { get; set; }

        public string PlaceholderString { get; set; }
    }

    public class NSText : NSView
    {
        public NSText()
        {
        }

        public NSText(CGRect frameRect) : base(frameRect)
        {
        }

        public NSText(IntPtr handle) : base(handle)
        {
        }

        public NSText(NSCoder coder) : base(coder)
        {
        }

        public virtual string Value { get; set; } = string.Empty;

        public NSRange SelectedRange { get; set; }

        public NSFont Font { get; set; }

        public NSColor TextColor { get; set; }

        public bool Editable { get; set; } = true;

        public bool Selectable { get; set; } = true;

        public void SelectAll(NSObject sender)
        {
            SelectedRange = new NSRange(0, Value.Length);
        }
    }

    public interface INSTextFieldDelegate
    {
    }

    public class NSTextFieldDelegate : NSObject, INSTextFieldDelegate
    {
        public virtual void EditingBegan(NSNotification notification)
        {
        }

        public virtual void Changed(NSNotification notification)
        {
        }

        public virtual void EditingEnded(NSNotification notification)
        {
        }
    }

    public class NSTextField : NSControl
    {
        private NSText editor;

        public NSTextField()
        {
        }

        public NSTextField(CGRect frameRect) : base(frameRect)
        {
        }

        public NSTextField(IntPtr handle) : base(handle)
        {
        }

        public NSTextField(NSCoder coder) : base(coder)
        {
        }

        public event EventHandler Changed;

        public event EventHandler EditingBegan;

        public event EventHandler EditingEnded;

        protected override NSCell CreateCell() => new NSTextFieldCell { ControlView = this };

        public NSColor TextColor { get; set; }

        public NSColor BackgroundColor { get; set; }

        public bool DrawsBackground { get; set; }

        public bool Editable { get; set; } = true;

        public bool Selectable { get; set; } = true;

        public bool Bezeled { get; set; } = true;

        public bool Bordered { get; set; }

        public string PlaceholderString { get; set; }

        public nint MaximumNumberOfLines { get; set; }

        public nfloat PreferredMaxLayoutWidth { get; set; }

        public NSObject Formatter { get; set; }

        public INSTextFieldDelegate Delegate { get; set; }

        /// <summary>
        /// Each field makes its own editor from StringValue here; AppKit's field editor is one
        /// object shared by the window.
        /// </summary>
        public NSText CurrentEditor => Window?.FirstResponder == this ? (editor ?? (editor = new NSText { Value = StringValue })) : null;

        public override bool AcceptsFirstResponder() => Editable && Enabled;

        public void SelectText(NSObject sender)
        {
            Window?.MakeFirstResponder(this);
        }

        // what typing text and ending the edit does: the value changes, Changed, then EditingEnded
        public void Type(string text)
        {
            if (!Editable || !Enabled)
            {
                return;
            }
            var notification = new NSNotification("NSControlTextDidChangeNotification", this);
            EditingBegan?.Invoke(this, EventArgs.Empty);
            StringValue = text;
            // as Xamarin.Mac's delegate events do, the handler's sender is the notification (its Object the field)
            Changed?.Invoke(notification, EventArgs.Empty);
            (Delegate as NSTextFieldDelegate)?.Changed(notification);
            EndEditing();
        }

        public void EndEditing()
        {
            editor = null;
            EditingEnded?.Invoke(this, new NSNotificationEventArgs(new NSNotification("NSControlTextDidEndEditingNotification", this)));
            (Delegate as NSTextFieldDelegate)?.EditingEnded(new NSNotification("NSControlTextDidEndEditingNotification", this));
        }
    }

    public class NSNotificationEventArgs : EventArgs
    {
        public NSNotificationEventArgs(NSNotification notification)
        {
            Notification = notification;
        }

        public NSNotification Notification { get; }
    }

    public class NSSecureTextField : NSTextField
    {
        public NSSecureTextField()
        {
        }

        public NSSecureTextField(IntPtr handle) : base(handle)
        {
        }

        public NSSecureTextField(NSCoder coder) : base(coder)
        {
        }
    }

    public class NSSearchField : NSTextField
    {
        public NSSearchField()
        {
        }

        public NSSearchField(IntPtr handle) : base(handle)
        {
        }

        public NSSearchField(NSCoder coder) : base(coder)
        {
        }
    }

    public class NSPopUpButton : NSButton
    {
        private readonly NSMenu menu = new NSMenu();
        private nint selected = -1;

        public NSPopUpButton()
        {
            menu.Owner = this;
        }

        public NSPopUpButton(CGRect frame, bool pullsDown) : base(frame)
        {
            menu.Owner = this;
            PullsDown = pullsDown;
        }

        public NSPopUpButton(IntPtr handle) : base(handle)
        {
            menu.Owner = this;
        }

        public NSPopUpButton(NSCoder coder) : base(coder)
        {
            menu.Owner = this;
        }

        public bool PullsDown { get; set; }

        /// <summary>
        /// The given menu's items are copied into the button's own menu, which stays in place,
        /// unlike AppKit, where the new menu replaces the old one.
        /// </summary>
        public override NSMenu Menu
        {
            get { return menu; }
            set
            {
                menu.RemoveAllItems();
                foreach (var item in value?.Items ?? new NSMenuItem[0])
                {
                    menu.AddItem(item);
                }
            }
        }

        public NSMenuItem[] Items() => menu.Items;

        public nint ItemCount => menu.Count;

        public string[] ItemTitles => menu.Items.Select(i => i.Title).ToArray();

        public nint IndexOfSelectedItem => selected < menu.Count ? selected : -1;

        public NSMenuItem SelectedItem => IndexOfSelectedItem >= 0 ? menu.ItemAt(IndexOfSelectedItem) : null;

        public string TitleOfSelectedItem => SelectedItem?.Title;

        public NSMenuItem LastItem => menu.Count > 0 ? menu.ItemAt(menu.Count - 1) : null;

        public override string Title
        {
            get { return SelectedItem?.Title ?? string.Empty; }
            set { SelectItem(value); }
        }

        /// <summary>
        /// An item whose title is already present is kept here, which gives duplicates; AppKit
        /// removes the existing item with that title before it adds the new one at the end.
        /// </summary>
        public void AddItem(string title)
        {
            menu.AddItem(new NSMenuItem(title));
            if (selected < 0)
            {
                selected = 0;
            }
        }

        public void AddItems(string[] itemTitles)
        {
            foreach (var title in itemTitles)
            {
                AddItem(title);
            }
        }

        /// <summary>
        /// The selected index is not moved here, so inserting at or before it selects a different
        /// item; AppKit keeps the same item selected.
        /// </summary>
        public void InsertItem(string title, nint index)
        {
            menu.InsertItem(new NSMenuItem(title), index);
        }

        public void RemoveItem(string title)
        {
            RemoveItem(IndexOfItem(title));
        }

        public void RemoveItem(nint index)
        {
            if (index >= 0 && index < menu.Count)
            {
                menu.RemoveItemAt(index);
                if (selected >= menu.Count)
                {
                    selected = menu.Count - 1;
                }
            }
        }

        public void RemoveAllItems()
        {
            menu.RemoveAllItems();
            selected = -1;
        }

        public NSMenuItem ItemAtIndex(nint index) => menu.ItemAt(index);

        public NSMenuItem ItemWithTitle(string title) => menu.ItemWithTitle(title);

        public nint IndexOfItem(string title) => menu.IndexOf(title);

        public nint IndexOfItem(NSMenuItem item) => menu.IndexOf(item);

        public nint IndexOfItemWithTag(nint tag) => Array.FindIndex(menu.Items, i => i.Tag == tag);

        public void SelectItem(nint index)
        {
            selected = index;
        }

        public void SelectItem(string title)
        {
            selected = IndexOfItem(title);
        }

        public void SelectItem(NSMenuItem item)
        {
            selected = menu.IndexOf(item);
        }

        public bool SelectItemWithTag(nint tag)
        {
            selected = IndexOfItemWithTag(tag);
            return selected >= 0;
        }

        // the host's "pick": the item is chosen, then the button's action and the item's own
        public void Pick(nint index)
        {
            if (!Enabled || index < 0 || index >= menu.Count || !menu.ItemAt(index).Enabled)
            {
                return;
            }
            selected = index;
            OnActivated();
            menu.ItemAt(index).PerformActivated();
        }
    }

    public class NSImageView : NSControl
    {
        public NSImageView()
        {
        }

        public NSImageView(CGRect frameRect) : base(frameRect)
        {
        }

        public NSImageView(IntPtr handle) : base(handle)
        {
        }

        public NSImageView(NSCoder coder) : base(coder)
        {
        }

        public virtual NSImage Image { get; set; }

        public NSImageScaling ImageScaling { get; set; }

        public NSImageAlignment ImageAlignment { get; set; }

        public bool Editable { get; set; }

        /// <summary>
        /// Draws the image stretched over the whole bounds and ignores ImageScaling and
        /// ImageAlignment, which AppKit's image view applies.
        /// </summary>
        public override void DrawRect(CGRect dirtyRect)
        {
            Image?.DrawInRect(Bounds, CGRect.Empty, NSCompositingOperation.SourceOver, 1);
        }
    }

    public enum NSImageAlignment : ulong
    {
        Center = 0,
        Top = 1,
        TopLeft = 2,
        TopRight = 3,
        Left = 4,
        Bottom = 5,
        BottomLeft = 6,
        BottomRight = 7,
        Right = 8,
    }

    public class NSTextStorage : NSMutableAttributedString
    {
        public NSTextStorage() : base(string.Empty)
        {
        }
    }

    public class NSLayoutManager : NSObject
    {
        internal NSTextView TextView { get; set; }

        public void EnsureLayoutForTextContainer(NSTextContainer container)
        {
        }

        // the text's size as laid out in the container's width
        public CGRect GetUsedRectForTextContainer(NSTextContainer container)
        {
            // The container is not used here: the size comes straight from the text view's
            // storage, with no wrapping to ContainerSize, whereas AppKit measures the text as it
            // is laid out in the given container.
            var size = TextView?.TextStorage.Size ?? CGSize.Empty;
            return new CGRect(CGPoint.Empty, size);
        }
    }

    public class NSTextContainer : NSObject
    {
        public CGSize ContainerSize { get; set; }

        public bool WidthTracksTextView { get; set; }
    }

    public class NSTextView : NSText
    {
        public NSTextView()
        {
        }

        public NSTextView(CGRect frameRect) : base(frameRect)
        {
        }

        public NSTextView(IntPtr handle) : base(handle)
        {
        }

        public NSTextView(NSCoder coder) : base(coder)
        {
        }

        public NSTextStorage TextStorage { get; } = new NSTextStorage();

        private NSLayoutManager layoutManager;

        public NSLayoutManager LayoutManager => layoutManager ?? (layoutManager = new NSLayoutManager { TextView = this });

        public void SizeToFit()
        {
            var size = TextStorage.Size;
            Frame = new CGRect(Frame.Location, new CGSize(Math.Max(Frame.Width, size.Width), size.Height));
        }

        public NSTextContainer TextContainer { get; } = new NSTextContainer();

        public override string Value
        {
            get { return TextStorage.Value; }
            set { TextStorage.SetString(new NSAttributedString(value)); }
        }

        public bool RichText { get; set; }

        public NSColor BackgroundColor { get; set; }

        public bool DrawsBackground { get; set; }
    }

    public class NSSlider : NSControl
    {
        public NSSlider()
        {
        }

        public NSSlider(IntPtr handle) : base(handle)
        {
        }

        public NSSlider(NSCoder coder) : base(coder)
        {
        }

        public double MinValue { get; set; }

        /// <summary>
        /// MinValue and MaxValue only hold their values here, and DoubleValue is not kept within
        /// them; AppKit's slider clamps its value to the range.
        /// </summary>
        public double MaxValue { get; set; } = 1;
    }

    // a colour well: its colour, sent on with the action when the user picks one (the host's "set")
    public class NSColorWell : NSControl
    {
        public NSColorWell()
        {
        }

        public NSColorWell(IntPtr handle) : base(handle)
        {
        }

        public NSColorWell(NSCoder coder) : base(coder)
        {
        }

        public NSColor Color { get; set; } = NSColor.White;
    }

    public class NSProgressIndicator : NSView
    {
        public NSProgressIndicator()
        {
        }

        public NSProgressIndicator(IntPtr handle) : base(handle)
        {
        }

        public NSProgressIndicator(NSCoder coder) : base(coder)
        {
        }

        public double DoubleValue { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; } = 100;

        public bool Indeterminate { get; set; } = true;

        public void StartAnimation(NSObject sender)
        {
        }

        public void StopAnimation(NSObject sender)
        {
        }
    }
}
