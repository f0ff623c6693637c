using RenveLor.Mac.Views.Cell;
using RenveLor.Core.ViewModels;
using AppKit;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Data source for control view collection view.
    /// </summary>
    public class ControlDataSource : NSCollectionViewDataSource
    {
        ControlViewModel viewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.ControlDataSource"/> class.
        /// </summary>
        /// <param name="vm">Control view model.</param>
        public ControlDataSource(ControlViewModel vm)
        {
            viewModel = vm;
        }

        /// <summary>
        /// Gets the item for given index path.
        /// </summary>
        /// <returns>Item for the cell.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="indexPath">The item's Index path.</param>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // Only the item index is read; GetNumberofItems returns the same count for any
            // section, so the section is not used.
            var display = viewModel.ControlModeCollection[(int)indexPath.Item];
            var item = collectionView.MakeItem("ControlItem", indexPath) as ControlItemController;
            // Inactive entries still get an item, only hidden, so item indices stay equal to
            // ControlModeCollection indices.
            item.View.Hidden = !display.IsActivated;
            // Hidden items return before image, tooltip and enabled state are set.
            if (!display.IsActivated)
            {
                return item;
            }
            item.IsEnabled = display.IsItemEnabled;
            item.Tooltip = display.ToolTip;
            var replaceString = display.Icon;

            // The selected item loads the icon name with "_clicked" appended; an icon named X
            // becomes X_clicked. Selection is matched by index against SelectedControlModeIndex.
            item.Image = NSImage.ImageNamed(viewModel.SelectedControlModeIndex == indexPath.Item ? replaceString + "_clicked" : replaceString);
            return item;
        }

        /// <summary>
        /// Gets the number of items to be displayed.
        /// </summary>
        /// <returns>The count of items to be displayed.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="section">The section of the collection.</param>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return viewModel.ControlModeCollection.Count;
        }
    }
}
