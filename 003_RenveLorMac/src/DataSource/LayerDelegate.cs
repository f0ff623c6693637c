using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using RenveLor.Mac.Views.Cell;
using RenveLor.Mac.Views.CustomControl;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Delegate for layer collection view.
    /// </summary>
    public class LayerDelegate : NSOutlineViewDelegate
    {
        /// <summary>
        /// Identifier of the cell.
        /// </summary>
        string cellIdentifier = "MainCell";
        /// <summary>
        /// The identifier of layer's row.
        /// </summary>
        string rowIdentifier = "LayerTableRowView";
        /// <summary>
        /// Last clicked object.
        /// </summary>
        LayerDisplayObject_Mac anchorObj;

        /// <summary>
        /// Whether or not the current item is selected from the list or not.
        /// </summary>
        bool selectFromList = false;

        /// <summary>
        /// Gets the height of the row.
        /// </summary>
        /// <returns>Height of the row.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The item object.</param>
        public override nfloat GetRowHeight(NSOutlineView outlineView, NSObject item)
        {
            // Every row has a fixed height of 40 points.
            return 40;
        }

        /// <summary>
        /// Gets the view of the table column.
        /// </summary>
        /// <returns>The view for column.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="tableColumn">Table column.</param>
        /// <param name="item">Item object.</param>
        public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
        {
            NSView view = outlineView.MakeView(cellIdentifier, this);
            LayerTableCellView cell = view as LayerTableCellView;

            if (null != cell)
            {
                cell.Content = item as LayerDisplayObject_Mac;
                // Reassigned on each reuse so the callback redraws the outline view this cell now
                // sits in.
                cell.OnEndEditing = () => { outlineView.NeedsDisplay = true; };
                return cell;
            }
            // Views that are not LayerTableCellView are returned without content.
            return view;
        }

        /// <summary>
        /// Row Views for item.
        /// </summary>
        /// <returns>Row view for the given item.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The item object.</param>
        public override NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item)
        {
            // Row views are reused by identifier; a new row gets the identifier so later calls can
            // reuse it.
            var row = outlineView.MakeView(rowIdentifier, this) as NSTableRowView;
            if (null == row)
            {
                row = new LayerTableRowView();
                row.Identifier = rowIdentifier;
            }
            return row;
        }

        #region Selection
        /// <summary>
        /// Check whether the current item can be selected or not.
        /// 
        /// Special cases apply:
        ///  - if shift key is being pressed, check whether the parent is same or not.
        ///  - if command key is being pressed, check whether the clicked item has the same parent.
        /// </summary>
        /// <returns><c>true</c>, if selection of this item is allowed, <c>false</c> otherwise.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The item object.</param>
        public override bool ShouldSelectItem(NSOutlineView outlineView, NSObject item)
        {
            LayerDisplayObject_Mac itemObj = item as LayerDisplayObject_Mac;
            // Modifier keys come from the event AppKit is currently handling.
            NSEventModifierMask flag = NSApplication.SharedApplication.CurrentEvent.ModifierFlags;

            // In mac, when mouse down triggers, it chooses selected items once.
            // Thus, even if we make the item unselectable when we click it with shift,
            // mouse down also selects item, which makes even item unselectable state.
            if (null != anchorObj && (flag & NSEventModifierMask.ShiftKeyMask) != 0)
            {
                // Shift-extending is allowed only among siblings of the anchor.
                return anchorObj.OriginalObject.Parent == itemObj.OriginalObject.Parent;
            }

            // For the commmand key. But it IS NOT the real multi-selection
            if ((flag & NSEventModifierMask.CommandKeyMask) != 0)
            {
                // The clicked row is found from the pointer location, converted screen to window
                // to outline view, rather than from the item passed in.
                var screenMouseLocation = NSEvent.CurrentMouseLocation;
                // A zero-size rect converts a single point through the rect conversion API.
                var thatFrame = new CGRect(screenMouseLocation, CGSize.Empty);
                var returnedFrame = outlineView.Window.ConvertRectFromScreen(thatFrame);
                var clickedLocation = outlineView.ConvertPointFromView(returnedFrame.Location, null);

                // No row under the pointer gives a null item, which refuses the selection.
                var newObj = (LayerDisplayObject_Mac)outlineView.ItemAtRow(outlineView.GetRow(clickedLocation));
                return (null != newObj && newObj.OriginalObject.Parent == itemObj.OriginalObject.Parent);


            }
            // Without Shift or Command every item may be selected.
            return true;
        }

        /// <summary>
        /// Whether or not the selection can be changed.
        /// </summary>
        /// <returns><c>true</c>, if the selection change is allowed, <c>false</c> otherwise.</returns>
        /// <param name="outlineView">Outline view.</param>
        public override bool SelectionShouldChange(NSOutlineView outlineView)
        {
            // Marks the coming change as user-driven; SelectionDidChange reads and resets this
            // flag.
            selectFromList = true;
            return true;
        }

        /// <summary>
        /// If the selection of object is changed, changed selection of all rows.
        /// </summary>
        /// <param name="notification">Notification.</param>
        public override void SelectionDidChange(NSNotification notification)
        {
            // This SelectionDidChange is too much coupled with the program
            // when the program itself tries to select a row, it shouldn't change a selection.
            // Thus, just skip it.
            if (selectFromList == false)
            {
                return;
            }
            // Reset first so a later change that skips SelectionShouldChange is ignored.
            selectFromList = false;


            var view = notification.Object as WithContextMenuOutlineView;
            if (null != view)
            {
                var source = view.DataSource as LayerDataSource;
                if (null != source)
                {
                    // The anchor changes only on zero or one selected rows, so Shift extensions
                    // keep the original anchor.
                    switch (view.SelectedRowCount)
                    {
                        case 0: anchorObj = null; break;
                        case 1: anchorObj = (LayerDisplayObject_Mac)view.ItemAtRow(view.SelectedRow); break;
                    }
                    // Walks every top-level layer through the data source, root passed as null.
                    for (int i = 0; i < source.GetChildrenCount(view, null); ++i)
                    {
                        changeSelection(view, (LayerDisplayObject_Mac)source.GetChild(view, i, null));
                    }
                }
            }
        }
        private void changeSelection(WithContextMenuOutlineView view, LayerDisplayObject_Mac obj)
        {
            // RowForItem gives -1 for layers under a collapsed parent; their IsSelected is left
            // unchanged.
            nint row = view.RowForItem(obj);
            if (row > -1)
            {
                obj.IsSelected = view.IsRowSelected(row);
            }
            // Children are visited even when collapsed, so the whole tree is walked depth-first.
            if (obj.HasChildren)
            {
                changeChildSelection(view, obj.Children);
            }
        }
        private void changeChildSelection(WithContextMenuOutlineView view, NSArray list)
        {
            for (nuint i = 0; i < list.Count; ++i)
            {
                changeSelection(view, list.GetItem<LayerDisplayObject_Mac>(i));
            }
        }
        #endregion
    }
}
