/*
 * Feeds the category picker with one item per category in the view model. Inactive categories are
 * hidden, and the selected category is shown with its highlighted icon.
 */
using System;
using RenveLor.Core.ViewModels;
using RenveLor.Mac.Views.Cell;
using AppKit;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    public class SubCategoryDataSource : NSCollectionViewDataSource
    {
        private ObjectViewModel viewModel;

        public SubCategoryDataSource(ObjectViewModel vm)
        {
            viewModel = vm;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var objectCategory = viewModel.ObjectCategoryCollection[(int)indexPath.Item];
            var subCategoryItem = collectionView.MakeItem("SubCategoryItem", indexPath) as SubCategoryItemController;
            // Inactive categories keep their slot but are hidden, and get no image or tooltip.
            subCategoryItem.View.Hidden = !objectCategory.IsActivated;
            if (!objectCategory.IsActivated)
            {
                return subCategoryItem;
            }

            var icon = objectCategory.Icon;
            // The selected category loads the icon name plus _clicked, so shape becomes
            // shape_clicked; other categories load the plain icon.
            subCategoryItem.Image = NSImage.ImageNamed(objectCategory.Type == viewModel.SelectedCategory.Type ? icon + "_clicked" : icon);
            subCategoryItem.Tooltip = objectCategory.Name;
            return subCategoryItem;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return viewModel.ObjectCategoryCollection.Count;
        }
    }
}
