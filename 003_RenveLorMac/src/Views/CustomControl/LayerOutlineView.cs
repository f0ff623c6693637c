/*
 * Customizes an outline view of layers built on the context-menu outline view. It replaces the
 * disclosure triangles with two images drawn from path strings. Expanding or collapsing a row
 * writes the new state into the layer's underlying object before AppKit does the work. It filters
 * keys so that key code 51 reaches the base handler and F2 starts editing the selected row's name.
 */
using AppKit;
using RenveLor.Core.DisplayObjects;
using RenveLor.Mac.Utils;
using RenveLor.Mac.Views.Cell;
using CoreGraphics;
using Foundation;
using System;

namespace RenveLor.Mac.Views.CustomControl
{
    [Register("LayerOutlineView")]
    public class LayerOutlineView : WithContextMenuOutlineView
    {
        /// <summary>
        /// Shown when a group is expanded (the button's alternate image).
        /// </summary>
        private NSImage groupOpen;
        /// <summary>
        /// Shown when a group is collapsed (the button's normal image).
        /// </summary>
        private NSImage groupClose;

        public LayerOutlineView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
        [Export("initWithCoder:")]
        public LayerOutlineView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
            createDisclosureButton();
        }

        private void createDisclosureButton()
        {
            var color = "#" + "444444";
            // Both paths use one colour for fill and stroke; this one is a downward triangle in a
            // 16×8 image, the other a rightward triangle in an 8×16 image.
            groupOpen = SkiaSharpUtil.CreateImageFromPath("M0,0L16,0L8,16Z", color, color, 1, 16, 8, new CGSize(16, 8));
            groupClose = SkiaSharpUtil.CreateImageFromPath("M0,0L16,8L0,16Z", color, color, 1, 8, 16, new CGSize(8, 16));
        }

        public override NSView MakeView(string identifier, NSObject owner)
        {
            var resultView = base.MakeView(identifier, owner);
            // Only AppKit's disclosure button gets the custom images; other views pass through
            // unchanged.
            if (string.Equals(identifier, "NSOutlineViewDisclosureButtonKey"))
            {
                NSButton button = (NSButton)resultView;
                button.BezelColor = NSColor.Blue;
                button.Image = groupClose;
                button.AlternateImage = groupOpen;
            }
            return resultView;
        }

        /// <summary>
        /// Left empty so key-up events are not forwarded to the base class.
        /// </summary>
        public override void KeyUp(NSEvent theEvent)
        {
        }

        /// <summary>
        /// Only key code 51 reaches the base outline view's key handling; every other key is
        /// swallowed apart from F2.
        /// </summary>
        public override void KeyDown(NSEvent theEvent)
        {
            if (theEvent.KeyCode == 51)
            {
                base.KeyDown(theEvent);
            }
            if (theEvent.KeyCode == 120)  // F2
            {
                enableTextEditingForSelectedRow();
            }
        }

        public override void ExpandItem(NSObject item, bool expandChildren)
        {
            // Items must be LayerDisplayObject_Mac; the expanded flag is stored on its original
            // object before the base call changes the view.
            var ItemView = item as LayerDisplayObject_Mac;
            ItemView.OriginalObject.IsExpanded = true;
            base.ExpandItem(item, expandChildren);
        }

        public override void CollapseItem(NSObject item, bool collapseChildren)
        {
            var ItemView = item as LayerDisplayObject_Mac;
            ItemView.OriginalObject.IsExpanded = false;
            base.CollapseItem(item, collapseChildren);
        }

        private void enableTextEditingForSelectedRow()
        {
            // Editing starts only when exactly one row is selected.
            if (SelectedRows.Count != 1) return;
            // Column 0 holds the name field; makeIfNecessary is false, so a row without a loaded
            // view gets nothing and no editing starts.
            var cell = GetView(0, SelectedRow, false) as NSTableCellView;
            cell?.TextField.BecomeFirstResponder();
        }
    }
}
