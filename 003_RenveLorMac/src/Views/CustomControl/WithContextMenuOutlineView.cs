/*
 * Adds context-menu handling to an outline view. A right-click on a row that is not selected
 * selects that row first, either directly or through the assigned handler. A right-click on an
 * already selected row keeps a multi-selection intact. The menu comes from the handler, or is
 * empty when there is none.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;

namespace RenveLor.Mac.Views.CustomControl
{
    [Register("WithContextMenuOutlineView")]
    public class WithContextMenuOutlineView : NSOutlineView
    {
        /// <summary>
        /// Optional handler that supplies the menu and the row selection; null means the built-in
        /// selection and an empty menu are used.
        /// </summary>
        private IOutlineViewContextMenuEvent _event;

        public WithContextMenuOutlineView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WithContextMenuOutlineView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        public IOutlineViewContextMenuEvent ContextMenuEvent
        {
            get
            {
                return _event;
            }

            set
            {
                this._event = value;
            }
        }
        private NSMenu createMenuForRow ()
        {
            // Falls back to a new empty menu when no handler is set or it returns null.
            NSMenu theNSMenu = _event?.getMenuList() ?? new NSMenu();
            return theNSMenu;
        }
        #region Override Methods

        public override NSMenu MenuForEvent(NSEvent theEvent)
        {
            CGPoint theLocation = ConvertPointFromView(theEvent.LocationInWindow, null);
            // GetRow returns a negative index for empty space, and then the selection is left
            // alone.
            nint rowIndex = GetRow(theLocation);

            // NOTE: Fixed Multiselections were reset when open a context menu.
            if (rowIndex >= 0 && !SelectedRows.Contains((nuint)rowIndex))
            {
                // SelectRow with false replaces the whole selection with the clicked row.
                if (_event == null) SelectRow(rowIndex, false);
                else _event.selectRow (rowIndex);
            }
            return createMenuForRow();
        }
        #endregion Override Methods
    }
}
