using AppKit;
using RenveLor.Mac.Views.Cell;
using System;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Delegate for Path Fitting Modes.
    /// </summary>
    public class PathFittingModeDelegate : CustomCollectionViewDelegate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.PathFittingModeDelegate"/> class.
        /// </summary>
        /// <param name="selectionChanged">Selection changed action.</param>
        /// <param name="collectionView">Collection for the mode.</param>
        public PathFittingModeDelegate(Action<int> selectionChanged, NSCollectionView collectionView)
            : base(
            (i) => true,
            (i) => (collectionView.ItemAtIndex(i) as ControlItemController).IsEnabled,
            selectionChanged)
        {
            // Every item counts as activated, so none collapse to zero size. Enabled state is read
            // from the item the data source built, and no PropertyChanged subscription exists, so
            // the view reloads only on selection.
            CollectionView = collectionView;
        }
    }
}
