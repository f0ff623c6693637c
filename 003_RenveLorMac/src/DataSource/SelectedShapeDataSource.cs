/*
 * Supplies one shape category's cells to a collection view. Sections are the category's
 * sub-categories and items are their object data, so each index path points at the same
 * [section][item] entry in the view model and in the ShapeImageDatas thumbnail table. Headers show
 * the sub-category name, and footers are plain views.
 */
using System;
using System.Linq;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;
using AppKit;
using Foundation;
using RenveLor.Mac.Views.Cell;

namespace RenveLor.Mac.DataSource
{
    public class SelectedShapeDataSource : NSCollectionViewDataSource
    {
        private Core.DisplayObjects.ObjectCategory objects;
        public MajorShapeTypes SubCategoryType { get; set; }

        public SelectedShapeDataSource(ObjectViewModel vm, MajorShapeTypes type)
        {
            SubCategoryType = type;
            // First throws if the view model has no category of this type, so the type must come
            // from ObjectCategoryCollection.
            objects = vm.ObjectCategoryCollection.First(x => x.Type == SubCategoryType);
        }

        public override nint GetNumberOfSections(NSCollectionView collectionView)
        {
            return objects?.SubCategories.Count ?? 0;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var item = collectionView.MakeItem("ShapeView", indexPath) as ShapeItemView;
            item.SetObjectInfo((int)indexPath.Section, (int)indexPath.Item);
            if (objects != null)
            {
                // The object at this path must be an ImageTextDisplayObject, and its PressedAction
                // becomes the cell's click handler.
                item.ClickAction = ((Core.DisplayObjects.ImageTextDisplayObject)objects.SubCategories[(int)indexPath.Section].ObjectDatas[(int)indexPath.Item]).PressedAction;
            }

            // Thumbnails come from the static cache, so ShapeImageDatas.CreateAllShapeList must
            // already have run on the same view model. That gives lists shaped like SubCategories
            // and ObjectDatas.
            var imageDatas = ShapeImageDatas.GetShapes(SubCategoryType);
            item.SetImage(imageDatas[(int)indexPath.Section][(int)indexPath.Item]);

            return item;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        { 
            return objects?.SubCategories[(int)section].ObjectDatas.Count ?? 0;
        }

        public override NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath)
        {
            if (kind == NSCollectionElementKind.SectionHeader)
            {
                var item = collectionView.MakeSupplementaryView(kind, "ShapeHeaderView", indexPath) as ShapeHeaderView;
                if (objects != null)
                {
                    item.SetTitle(objects.SubCategories[(int)indexPath.Section].Name);
                }
                return item;
            }
            else if (kind == NSCollectionElementKind.SectionFooter)
            {
                var item = collectionView.MakeSupplementaryView(kind, "ShapeFooterView", indexPath) as ShapeFooterView;
                return item;
            }
            return null;
        }
    }
}
