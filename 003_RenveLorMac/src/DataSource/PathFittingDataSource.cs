using RenveLor.Mac.Views.Cell;
using AppKit;
using Foundation;
using System.Collections.Generic;
using System;
using TORMENEX.Core.DisplayObject;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Collection View Data Source for the Path Fitting.
    /// </summary>
    /// <typeparam name="T">Property's proper property Type.</typeparam>
    public class PathFittingDataSource<T> : NSCollectionViewDataSource
    {
        /// <summary>
        /// Every item shares one enabled state from getEnabled, and selection is matched by
        /// position in the collection.
        /// </summary>
        IList<PropertyDisplayObject<T>> collection;
        Func<PropertyDisplayObject<T>> getSelected;
        Func<bool> getEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.PathFittingDataSource`1"/> class.
        /// </summary>
        /// <param name="collection">Collection to be displayed.</param>
        /// <param name="getSelected">Function to obtain the selected item.</param>
        /// <param name="getEnabled">Function to obtain item's enabled state.</param>
        public PathFittingDataSource(
            IList<PropertyDisplayObject<T>> collection,
            Func<PropertyDisplayObject<T>> getSelected,
            Func<bool> getEnabled)
        {
            this.collection = collection;
            this.getSelected = getSelected;
            this.getEnabled = getEnabled;
        }

        /// <summary>
        /// Gets the item for path fitting control view.
        /// </summary>
        /// <returns>Item for the given index path.</returns>
        /// <param name="collectionView">Collection view.</param>
        /// <param name="indexPath">Index path.</param>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var display = collection[(int)indexPath.Item];
            var item = collectionView.MakeItem("ControlItem", indexPath) as ControlItemController;
            // The same enabled flag applies to every item.
            item.IsEnabled = getEnabled();
            item.Tooltip = display.DisplayName;
            var replaceString = display.ImagePath;

            // IndexOf gives -1 when the selected value is not in the collection, so no item shows
            // "_clicked"; with the second of three selected, item 1 does.
            item.Image = NSImage.ImageNamed(collection.IndexOf(getSelected()) == indexPath.Item ? replaceString + "_clicked" : replaceString);
            return item;
        }

        /// <summary>
        /// The section is ignored; every section reports the full collection count.
        /// </summary>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return collection.Count;
        }
    }
}
