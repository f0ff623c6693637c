using AppKit;
using CoreGraphics;
using System;
using Foundation;
using System.ComponentModel;
using System.Linq;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Custom collection view delegate.
    /// </summary>
    public class CustomCollectionViewDelegate : NSCollectionViewDelegateFlowLayout
    {
        /// <summary>
        /// Each callback takes the item index within the single list the delegate serves.
        /// </summary>
        Func<int, bool> IsActivated;
        Func<int, bool> IsItemEnabled;
        Action<int> SelectionChanged;
        /// <summary>
        /// Starts at 0, so rejecting a click before any accepted selection restores item 0.
        /// </summary>
        int SelectedIndex;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.CustomCollectionViewDelegate"/> class.
        /// </summary>
        /// <param name="isActivated">Function to check whether if the certain cell is activated.</param>
        /// <param name="isItemEnabled">Function to check whether if the certain cell is actually enabled.</param>
        /// <param name="selectionChanged">Action to proceed when the selection is changed.</param>
        public CustomCollectionViewDelegate(Func<int, bool> isActivated, Func<int, bool> isItemEnabled, Action<int> selectionChanged)
        {
            IsActivated = isActivated;
            IsItemEnabled = isItemEnabled;
            SelectionChanged = selectionChanged;
        }

        /// <summary>
        /// Gets the size of item in given delegate type.
        /// </summary>
        /// <returns>The size of each cell.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="collectionViewLayout">The layout.</param>
        /// <param name="indexPath">The index path of the current item.</param>
        public override CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, Foundation.NSIndexPath indexPath)
        {
            // Inactive items get a zero size, so they take no space but keep their index.
            if (!IsActivated((int)indexPath.Item))
            {
                return CGSize.Empty;
            }
            // The cast assumes a flow layout.
            return (collectionViewLayout as NSCollectionViewFlowLayout).ItemSize;
        }

        /// <summary>
        /// Gets the collection view.
        /// </summary>
        /// <value>The collection view.</value>
        protected NSCollectionView CollectionView { get; set; }

        /// <summary>
        /// Applies the selection if the selected item is enabled, otherwise restores the previous selection.
        /// </summary>
        /// <param name="collectionView">Collection view.</param>
        /// <param name="indexPaths">Selected Items.</param>
        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            // Only one index path is used. First throws on an empty set, and NSSet has no order
            // when several items are selected.
            int index = (int)indexPaths.OfType<NSIndexPath>().First().Item;
            if (IsItemEnabled(index))
            {
                SelectedIndex = index;
                SelectionChanged(index);
                // The reload lets data sources redraw which item shows its "_clicked" image.
                collectionView.ReloadData();
            }
            else
            {
                // A disabled item is rejected by putting the last accepted selection back.
                collectionView.SelectionIndexes = new NSIndexSet(SelectedIndex);
            }
        }

        /// <summary>
        /// Proceed when the check for elements, which are shown in the collection view, are changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Arguments.</param>
        protected void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsActivated")
            {
                // Null-conditional because subclasses set CollectionView only after this base
                // constructor has run.
                CollectionView?.ReloadData();
            }
        }
    }
}
