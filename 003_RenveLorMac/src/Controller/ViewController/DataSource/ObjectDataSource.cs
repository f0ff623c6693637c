using RenveLor.Mac.Views.Cell;
using RenveLor.Mac.Views.CustomTooltip;
using RenveLor.Core.ViewModels;
using AppKit;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Data source for the object mode collection.
    /// </summary>
    public class ObjectDataSource : NSCollectionViewDataSource
    {
        MainViewModel viewModel;


        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.ObjectDataSource"/> class.
        /// </summary>
        /// <param name="vm">View model.</param>
        public ObjectDataSource(MainViewModel vm)
        {
            viewModel = vm;
        }

        /// <summary>
        /// Gets the cell item for the given index path.
        /// </summary>
        /// <returns>Item of the cell.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="indexPath">The index of the item to be displayed.</param>
        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // Only the item index is read; GetNumberofItems returns the same count for any
            // section.
            var dispObj = viewModel.ObjectModeCollection[(int)indexPath.Item];
            var item = collectionView.MakeItem("ControlItem", indexPath) as ControlItemController;
            // Inactive modes keep a hidden item so indices match ObjectModeCollection; they return
            // before image and tooltip are set.
            item.View.Hidden = !dispObj.IsActivated;
            if (!dispObj.IsActivated)
            {
                return item;
            }

            var replaceString = dispObj.Icon;
            // Selection is matched by comparing the object with SelectedObjectMode, not by index;
            // X becomes X_clicked when selected.
            item.Image = NSImage.ImageNamed(dispObj == viewModel.SelectedObjectMode ? replaceString + "_clicked" : replaceString);
            if (dispObj.IsStandardToolTip)
            {
                item.Tooltip = dispObj.ToolTip;
                // Passing null detaches any custom tooltip a reused item may still carry.
                item.SetCustomTooltip(null);
            }
            else
            {
                // The plain tooltip is emptied when the custom tooltip is attached.
                item.Tooltip = "";
                var tooltip = ImageTraceWindowController.Instance;
                tooltip.TooltipTitle = dispObj.ToolTipTitle;
                tooltip.TooltipComment = dispObj.ToolTip;
                item.SetCustomTooltip(tooltip);

            }
            // Items here always look enabled; ObjectModeDelegate decides through IsItemEnabled
            // whether a click is accepted.
            item.IsEnabled = true;
            return item;
        }

        /// <summary>
        /// Gets the number of items to be displayed.
        /// </summary>
        /// <returns>The count of items to be displayed.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="section">The section of items.</param>
        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return viewModel.ObjectModeCollection.Count;
        }
    }
}
