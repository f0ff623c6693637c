using System;
using System.Linq;
using AppKit;
using RenveLor.Mac.Views.Cell;
using RenveLor.Mac.Services;
using Foundation;
using CoreGraphics;
using TORMENEX.Core.Interface;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Data source for layer collection view.
    /// </summary>
    public class LayerDataSource : NSOutlineViewDataSource
    {
        /// <summary>
        /// Kept from DraggingSessionWillBegin until a drop is accepted; a rejected drop leaves it
        /// until the next drag starts.
        /// </summary>
        NSArray _layerBeingDragged;

        /// <summary>
        /// Gets the child of a given object and index.
        /// </summary>
        /// <returns>Child of given index.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="childIndex">Index of the child.</param>
        /// <param name="item">The object.</param>
        public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
        {
            nuint convertedIndex = (nuint)childIndex;
            // A null item means the invisible root, so top-level rows come from LayerTree.
            return ((item as LayerDisplayObject_Mac) ?? MacTreeKeeper.Instance.LayerTree)
                .Children.GetItem<LayerDisplayObject_Mac>(convertedIndex);
        }

        /// <summary>
        /// Gets the children count.
        /// </summary>
        /// <returns>The children count.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The object.</param>
        public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
        {
            return (nint)((item as LayerDisplayObject_Mac) ?? MacTreeKeeper.Instance.LayerTree)
                .Children.Count;
        }

        /// <summary>
        /// Check whether the given item is expandable.
        /// </summary>
        /// <returns><c>true</c>, if the item is expandable, <c>false</c> otherwise.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The object.</param>
        public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
        {
            // Null and non-layer items are never expandable.
            return (item as LayerDisplayObject_Mac)?.HasChildren ?? false;
        }

        /// <summary>
        /// Converts the given item into writable type.
        /// </summary>
        /// <returns>Converted writable item.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="item">The object.</param>
        public override INSPasteboardWriting PasteboardWriterForItem(NSOutlineView outlineView, NSObject item)
        {
            // The direct cast throws for any item that is not a LayerDisplayObject_Mac.
            return (LayerDisplayObject_Mac)item;
        }

        /// <summary>
        /// When starts drag, set the actual deselect all objects and keep the list of dragged items.
        /// </summary>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="session">drag session object.</param>
        /// <param name="screenPoint">Current screen point.</param>
        /// <param name="draggedItems">Layers that are being dragged.</param>
        public override void DraggingSessionWillBegin(NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSArray draggedItems)
        {
            _layerBeingDragged = draggedItems;
            // The view selection is cleared and the dragged layers are marked selected in the
            // model, so model selection equals the dragged set.
            outlineView.DeselectAll(null);
            for (nuint i = 0; i < _layerBeingDragged.Count; ++i)
            {
                _layerBeingDragged.GetItem<LayerDisplayObject_Mac>(i).IsSelected = true;
            }
        }

        /// <summary>
        /// Validates the drop part.
        /// </summary>
        /// <returns>The operation of drop.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="info">Dragging info.</param>
        /// <param name="item">Target item.</param>
        /// <param name="index">Index of the target.</param>
        public override NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
        {
            // Besides resolving the target, this sets its InsertionPosition even during
            // validation.
            var dest = convertItemToDestObj(item, index);
            if (null == dest)
            {
                return NSDragOperation.None;
            }

            // Only the first dragged layer is considered for validation and drop.
            var dragged = getDraggedObject();
            if (null == dragged)
            {
                return NSDragOperation.None;
            }

            // Validation asks ShouldShowInsertionGuide, while AcceptDrop asks CanDrop; both must
            // agree for a visible guide to lead to a drop.
            if (!dest.OriginalObject.ShouldShowInsertionGuide(dragged.OriginalObject))
            {
                return NSDragOperation.None;
            }
            return NSDragOperation.Move;
        }

        /// <summary>
        /// Accepts the drop.
        /// </summary>
        /// <returns><c>true</c>, if drop was accepted, <c>false</c> otherwise.</returns>
        /// <param name="outlineView">Outline view.</param>
        /// <param name="info">Drag info.</param>
        /// <param name="item">Targeted item.</param>
        /// <param name="index">index of the target.</param>
        public override bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
        {
            var dest = convertItemToDestObj(item, index);
            if (null == dest)
            {
                return false;
            }

            var dragged = getDraggedObject();
            if (null == dragged
                || !dest.OriginalObject.CanDrop(dragged.OriginalObject))
            {
                return false;
            }
            // The target object is passed both as receiver and as second argument.
            dest.OriginalObject.DropAction(dragged.OriginalObject, dest.OriginalObject);
            // Cleared only after a successful drop.
            _layerBeingDragged = null;
            return true;
        }

        /// <summary>
        /// Maps the outline view's drop position (parent item and child index) onto one target
        /// layer plus its InsertionPosition, or null when no target fits.
        /// </summary>
        LayerDisplayObject_Mac convertItemToDestObj(NSObject item, nint index)
        {
            LayerDisplayObject_Mac currentParent = item as LayerDisplayObject_Mac;
            LayerDisplayObject_Mac destObj = null;

            // Index -1 means the drop is onto the item itself; only a group accepts that, and the
            // root gives null.
            if (index == -1)
            {
                destObj = (null != currentParent && currentParent.OriginalObject.LayerType == LayerTypes.Group) ? currentParent : null;
                if (null != destObj)
                {
                    destObj.OriginalObject.InsertionPosition = InsertionPosition.Inside;
                }
            }
            else
            {
                // A null item means the drop lies among top-level layers.
                NSArray list = (item == null) ? MacTreeKeeper.Instance.LayerTree.Children : currentParent.Children;

                if (index < (nint)list.Count)
                {
                    destObj = list.GetItem<LayerDisplayObject_Mac>((nuint)index);
                    if (index == 0)
                    {
                        // Index 0 targets the first child with BeforeFirst.
                        destObj.OriginalObject.InsertionPosition = InsertionPosition.BeforeFirst;
                    }
                    else if (destObj.OriginalObject.LayerType == LayerTypes.Group)
                    {
                        // Dropping before a group at a later index targets the previous sibling
                        // with AfterLast; with list[2] a group, index 2 yields list[1] AfterLast.
                        destObj = list.GetItem<LayerDisplayObject_Mac>((nuint)index - 1);
                        destObj.OriginalObject.InsertionPosition = InsertionPosition.AfterLast;
                    }
                    else
                    {
                        destObj.OriginalObject.InsertionPosition = InsertionPosition.Before;
                    }

                }
                else if (index == (nint)list.Count)
                {
                    // Index equal to the count means after the end; with 3 children, index 3
                    // yields child 2 with AfterLast. Larger indices give null.
                    destObj = list.GetItem<LayerDisplayObject_Mac>((nuint)index - 1);
                    destObj.OriginalObject.InsertionPosition = InsertionPosition.AfterLast;
                }
            }
            return destObj;
        }
        LayerDisplayObject_Mac getDraggedObject()
        {
            // Null when no drag is in progress or it carries no items.
            return (null == _layerBeingDragged || _layerBeingDragged.Count <= 0)
                ? null
                : _layerBeingDragged.GetItem<LayerDisplayObject_Mac>(0);
        }
    }
}
